using UnityEngine;

/// <summary>
/// ＵＩ解像度自動調整スクリプト
/// </summary>
public class UIRootAdjustScript : MonoBehaviour {



	//
	// Constants
	//

	// 基準横解像度
	private const int FIXED_WIDTH = 640;





	//
	// Methods
	//

	// 初期化
	void Awake ()
	{
		// Height is derived from the screen aspect so the width stays fixed at 640 units; at
		// 1080x1920 this gives 1920*640/1080 = 1137.
		UIRoot	uiRoot	= GetComponent<UIRoot>();

		//
		// スケーリングタイプの変更
		//
		uiRoot.scalingStyle	= UIRoot.Scaling.ConstrainedOnMobiles;

		// 解像度の設定 （固定幅：640 , 固定高さ：比率で自動で計算）
		uiRoot.manualHeight = Mathf.FloorToInt(Screen.height * FIXED_WIDTH / Screen.width);

	}


}
