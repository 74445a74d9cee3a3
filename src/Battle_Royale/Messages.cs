/*
 * Serializable list of entries, each pairing a key with a localization key.
 */
using System;
using UnityEngine;

namespace Battle_Royale
{
	[Serializable]
	public class Messages
	{
		[SerializeField] public MessagesTopsItem[] messagesTops;
	}

	[Serializable]
	public class MessagesTopsItem
	{
		[SerializeField] public string Key;
		[SerializeField] public string LocKey;
	}
}
