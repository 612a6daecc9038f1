/*
 * A modal dialog that adds up to four buttons to the message window. Clicks are routed by matching
 * the clicked object's name against button names cached in _Init. Each click first reports a
 * DialogResult to the onTouched callback and then closes with the fade-down animation. Open builds
 * a dialog from a prefab chosen by DialogType, sets its text and callback, and starts the fade-up
 * before Start has run.
 */
using UnityEngine;

namespace Framework.Objects
{
    public class CommonDialog : MessageWindow
    {
        public delegate void DialogActionResult(DialogResult result);

        public const string TYPE_NAME_SIZE_S_YN = "DialogS_YN";
        public const string TYPE_NAME_SIZE_S_OK = "DialogS_OK";
        public const string TYPE_NAME_SIZE_L_YE = "DialogL_YN";
        public const string TYPE_NAME_SIZE_L_OK = "DialogL_OK";

		/// <summary>
		/// Each of these button fields is optional; an unassigned one leaves its cached name null,
		/// so no click can match it.
		/// </summary>
		[SerializeField]protected GameObject _selectButton;
		[SerializeField]protected GameObject _cancelButton;
		[SerializeField]protected GameObject _okButton;
		[SerializeField]protected GameObject _closeButton;
		protected string _nameSelectBtn;
		protected string _nameCancelBtn;
		protected string _nameOkBtn;
		protected string _closeOkBtn;
		/// <summary>
		/// Static, so it is shared by every dialog instance; each close handler resets it to false.
		/// </summary>
		public  static bool _isHidden = false;
		protected DialogActionResult _touchedCallback;

		public override void Start()
		{
			base.Start();
		}

		public virtual void OnClickEvent(GameObject obj)
		{
			if (obj != null)
			{
				string name = obj.gameObject.name;
				// Names are compared in this order, so if two buttons share a name, the earlier
				// branch handles the click.
				if (name == _nameSelectBtn)
				{
					// The callback runs before the close animation starts, so it sees the dialog
					// still open.
					if (_touchedCallback != null) _touchedCallback(DialogResult.SELECT);
					_OnClickSelect();
				}
				else if (name == _nameCancelBtn)
				{
					if (_touchedCallback != null) _touchedCallback(DialogResult.CANCEL);
					_OnClickCancel();
				}
				else if (name == _nameOkBtn)
				{
					if (_touchedCallback != null) _touchedCallback(DialogResult.OK);
					_OnClickOk();
				}
				else if (name == _closeOkBtn)
				{
					if (_touchedCallback != null) _touchedCallback(DialogResult.CLOSE);
					_OnCloseOk();
				}
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		protected override void _Init()
		{
			base._Init();
			// Runs from MessageWindow.Start, so OnClickEvent matches nothing until the first frame
			// after instantiation.
			if (_selectButton) _nameSelectBtn = _selectButton.name;
			if (_cancelButton) _nameCancelBtn = _cancelButton.name;
			if (_okButton) _nameOkBtn = _okButton.name;
			if (_closeButton) _closeOkBtn = _closeButton.name;
		}

		/// <summary>
		/// Yesボタンが押されたときの処理
		/// </summary>
		protected virtual void _OnClickSelect()
		{
			// Passing null also clears any callback set earlier through onClosed, because
			// CloseWithFadeDown stores its argument unconditionally.
			CloseWithFadeDown(null);
			_isHidden = false;
		}

		/// <summary>
		/// Noボタンが押されたときの処理
		/// </summary>
		protected virtual void _OnClickCancel()
		{
			CloseWithFadeDown(null);
			_isHidden = false;
		}

		/// <summary>
		/// OKボタンが押されたときの処理
		/// </summary>
		protected virtual void _OnClickOk()
		{
			CloseWithFadeDown(null);
			_isHidden = false;
		}

		/// <summary>
		/// 閉じるボタンが押されたときの処理
		/// </summary>
		protected virtual void _OnCloseOk()
		{
			CloseWithFadeDown(null);
			_isHidden = false;
		}

		/// <summary>
		/// 押下判定のコールバック設定
		/// </summary>
		public DialogActionResult onTouched
		{
			// Only one callback is kept; assigning again replaces the previous one.
			set { _touchedCallback = value; }
		}

		public static GameObject Open(DialogType type, string bodyText, DialogActionResult callback = null)
		{
			string tmp = string.Empty;
			if (type == DialogType.SIZE_S_YN) tmp = TYPE_NAME_SIZE_S_YN;
			else if (type == DialogType.SIZE_S_OK) tmp = TYPE_NAME_SIZE_S_OK;
			else if (type == DialogType.SIZE_S_OC) tmp = "DialogS_OC";
			else if (type == DialogType.SIZE_L_YN) tmp = TYPE_NAME_SIZE_L_YE;
			else if (type == DialogType.SIZE_L_OK) tmp = TYPE_NAME_SIZE_L_OK;
			else if (type == DialogType.SIZE_L_OC) tmp = "DialogL_OC";

			// Prefabs are loaded from the LoadAssets resource folder by the name picked above, for
			// example SIZE_S_OK gives "LoadAssets/DialogS_OK".
			GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("LoadAssets/" + tmp));
			CommonDialog dialog = obj.GetComponent<CommonDialog>();
			dialog.SetBodyText(bodyText);
			dialog.onTouched = callback;
			dialog.ShowWithFadeUp();
			return obj;
		}
	}
}
