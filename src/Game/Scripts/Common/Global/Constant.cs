namespace Game.Scripts.Common.Global
{
	public static class Constant
	{
		/// <summary>
		/// Rows of a score-attack ranking fetched at a time, as many as today's ranking shows.
		/// </summary>
		public const int SCOREATTACK_RANKINGLIMIT_RANKING = 100;
	}
}
