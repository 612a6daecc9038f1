namespace Game.Scripts.Common.Global
{
	/// <summary>
	/// ゲーム間での引き継ぎ情報を管理するクラス.
	/// </summary>
	public class TakeOverInfo {

		/// <summary>
		/// ゲーム開催者.
		/// </summary>
		public string userId;

		/// <summary>
		/// ゲーム開催者さん.
		/// </summary>
		public string nickname;

		/// <summary>
		/// ゲーム開催者さんのレベル.
		/// </summary>
		public int level;

		/// <summary>
		/// ゲーム開催者へ送る際に使った松の花.
		/// </summary>
		public int matsu;

		/// <summary>
		/// ゲーム開催者へ送る際に使った松の花.
		/// </summary>
		public int matsuFree;
	}
}
