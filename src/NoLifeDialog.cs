/*
 * Dialog for the out-of-lives case: MainManager toggles its cancel button, and a click on an
 * object named BtnClose closes it with a fade.
 */
using UnityEngine;
using Framework.Base;
using Framework.Objects;
using Game.Scripts.Common.Data;

public class NoLifeDialog : WindowBase {

	[SerializeField]
	private GameObject btnCancel	= null;
	[SerializeField]
	private GameObject btnClose	= null;

	public void Init()
	{
	}

	/// <summary>
	/// True shows the button; a null reference is skipped.
	/// </summary>
	public void BtnCancelHidden(bool flag){
		if(btnCancel != null)
			btnCancel.SetActive(flag);
	}

	private void Start () {
	}
    
	private void Update () {
	}

	/// <summary>
	/// OnClickにて発行
	/// ボタンオブジェクトを引数として処理されます。
	/// </summary>
	public void OnClickEvent(GameObject obj)
	{
		switch(obj.name){
		case "BtnClose":
			CloseWithFadeDown(null);
			break;
		default:
			break;
		}
	}
}
