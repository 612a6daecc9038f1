namespace Game.Scripts.Common.Global
{
	/// <summary>
	/// 交換周りで選択した情報を格納するクラス.
	/// </summary>
	public class ExchangeSelectData
	{
		/// <summary>
		/// 選択商品のショップアイテムID.
		/// </summary>
		public int shopItemId;

		/// <summary>
		/// 選択数量.
		/// </summary>
		public int count;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="aShopItemId">アイテムId</param>
		/// <param name="aCount">選択数量</param>
		public ExchangeSelectData(int aShopItemId, int aCount)
		{
			// Values are stored as given; a zero or negative count is not rejected.
			shopItemId = aShopItemId;
			count = aCount;
		}
	}
}
