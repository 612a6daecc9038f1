/*
 * Serves as the base for game scenes. On start it registers itself as AppDirector's running scene
 * and shows or hides the shared header/footer by loaded scene name; on destroy it clears that
 * registration and removes all voices before the base teardown. The SN_ constants are the scene
 * names that this class and AppDirector both switch on.
 */
using UnityEngine;
using Framework.Base;
using Framework.Utils;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;

namespace Game.Scripts.Common.Base
{
	/// <summary>
	/// すべてのBaseシーンはこのクラスを継承して作成されます。
	/// </summary>
	public class MtSceneBase:SceneBase
	{
        public const string SN_LOGIN = "Login";
		public const string SN_TITLE = "Title";
		public const string SN_NICKNAME = "Nickname";
		public const string SN_LOGINBONUS = "LoginBonus";
		public const string SN_MAIN = "Main";
		public const string SN_OSOMATSU = "Oshimatsu";
		public const string SN_GACHA = "Gacha";
		public const string SN_SHOP = "Shop";
		public const string SN_MENU = "Menu";
		public const string SN_PUZZLE = "Pazzle";
		public const string SN_TICKETCHARA = "TicketCharacter";
		public const string SN_WORK = "Work";
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		public override void Start()
		{
            base.Start();
			SingletonMonoBehaviour<AppDirector>.Instance.runningScene = this;

			_SetHeaderFooterDisplayed();
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		public override void OnDestroy()
		{
			SingletonMonoBehaviour<AppDirector>.Instance.runningScene = null;
			AppSound.RemoveVoiceAll();

			base.OnDestroy();
		}

		/// <summary>
		/// Raises the enter event.フレーム化はシーンの初期化よりもあとに呼ばれます
		/// </summary>
		public virtual void OnEnter()
		{
		}

		/// <summary>
		/// Sets the header footer displayed.
		/// </summary>
		private void _SetHeaderFooterDisplayed()
		{
			// Title, nickname and login bonus hide the header/footer, login and work leave it as
			// it is, and every other scene shows it.
			switch (Application.loadedLevelName)
			{
			case SN_TITLE:
			case SN_NICKNAME:
			case SN_LOGINBONUS:
				HeaderFooterManager.Instance.HideHeaderFooter();
				break;

            case SN_LOGIN:
			case SN_WORK:
				break;

			default:
				HeaderFooterManager.Instance.ShowHeaderFooter();
				break;
			}
		} // _SetHeaderFooterDisplayed


	} // Class MtSceneBase

}
