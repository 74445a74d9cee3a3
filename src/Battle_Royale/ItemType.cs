namespace Battle_Royale
{
	/// <summary>
	/// Sent over the network as int.
	/// </summary>
	public enum ItemType
	{
		Weapon,
		Medkit,
		Jacket
	}
}
