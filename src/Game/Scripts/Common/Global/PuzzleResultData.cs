using Game.Scripts.Common.Data;

namespace Game.Scripts.Common.Global
{
	/// <summary>
	/// パズル結果情報を保持するクラス.
	/// </summary>
	public class PuzzleResultData
	{
		/// <summary>
		/// プレイヤー情報.
		/// </summary>
		public PlayerInfo playerInfo = Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo (true);
			
		/// <summary>
		/// 体力回復フラグ.
		/// </summary>
		public bool isRecoverLife;

		/// <summary>
		/// 結果更新タイミングを格納（使う箇所によって変動）
		/// </summary>
		public int updateType;
	}
}
