namespace Game.Scripts.Common.Data
{
	/// <summary>
	/// Card rarity; the value is the rarity digit of a character id (OsomatsuData.rarity).
	/// </summary>
	public enum OsomatsuRarity
	{
		NORMAL = 1,
		RARE = 2,
		GEKI_RARE = 3,
		CHOU_GEKI_RARE = 4,
	}
}
