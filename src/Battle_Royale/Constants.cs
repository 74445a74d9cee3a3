/*
 * Holds fixed names and paths for the start scene, the network app, map and resource naming, and
 * the profile save file, with two string checks built on them. StartSceneName can safely read
 * StartScenePath because a const is a compile-time value.
 */
using System.IO;
using UnityEngine;

namespace Battle_Royale
{
	/// <summary>
	/// Common application constants.
	/// </summary>
	public static class Constants
	{
		public static readonly string StartSceneName = Path.GetFileNameWithoutExtension(StartScenePath);
		public const string StartScenePath = "Assets/Battle_Royale/Content/Maps/Start.unity";
		public const string NetAppName = "battle_royale";
		public const string MapPrefix = "Map_";
		/// <summary>
		/// The slashes on both sides make the match depend on the whole directory name "Resources".
		/// </summary>
		private const string ResourcesDirName = "/" +
		                                        "Resources" + "/";
		public const string ProfileFileExtension = ".save";
		public const string profileFilename = "profile";
		/// <summary>
		/// The save path sits under Unity's persistent data folder, with the profile name and the
		/// ".save" extension added.
		/// </summary>
		public static readonly string ProfileFilename = Path.Combine(Application.persistentDataPath, profileFilename + ProfileFileExtension);

		public static bool IsMapName(string name)
		{
			return name.StartsWith(MapPrefix);
		}

		/// <summary>
		/// True only when the file's immediate parent folder is "Resources", using forward slashes:
		/// "Assets/Resources/a.png" ends with "/Resources/a.png" and passes, while
		/// "Assets/Resources/Sub/a.png" does not.
		/// </summary>
		public static bool IsResourceFilePath(string path)
		{
			return path.EndsWith(ResourcesDirName + Path.GetFileName(path));
		}
	}
}
