namespace Game.Scripts.Common.Data
{
	/// <summary>
	/// The six brothers; the value is the type digit that leads a character id (OsomatsuData.GetType).
	/// </summary>
	public enum OsomatsuType
	{
		OSOMATSU = 1,
		KARAMATSU = 2,
		CHOROMATSU = 3,
		ICHIMATSU = 4,
		JUSHIMATSU = 5,
		TODOMATSU = 6,
	}
}
