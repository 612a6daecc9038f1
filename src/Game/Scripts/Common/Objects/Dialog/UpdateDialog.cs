/*
 * Shows the update notice dialog. On init it puts the text "Google Play" into the body label's
 * format string, and OK opens the store URL held in Global.URL.
 */
using UnityEngine;
using Framework.Objects;
using Game.Scripts.Gacha;
using Game.Scripts.Common.Data;

namespace Game.Scripts.Common.Objects.Dialog
{
    /// <summary>
    /// アップデート案内の表示ダイアログです。
    /// </summary>
    public class UpdateDialog : CommonDialog
    {
        /// <summary>
        /// 各初期化処理を行います。
        /// </summary>
        protected override void _Init()
        {
            // The base init runs first so that the body label already holds its text when it is
            // read here.
            base._Init();
            if (_labelBody)
            {
                string body = _labelBody.GetComponent<UILabel>().text;
                // The body text is used as a composite format string. "{0}" becomes "Google Play",
                // text with no placeholder stays unchanged, and stray braces make string.Format
                // throw.
                _labelBody.GetComponent<UILabel>().text = string.Format(body, "Google Play");
            }
        }

        /// <summary>
        /// 「OK」クリック時処理
        /// CommonDialogも参照
        /// </summary>
        protected override void _OnClickOk()
        {
            Application.OpenURL(Global.URL.GOOGLE_PLAY_URL);
        }

        /// <summary>
        /// ダイアログを開きます。使い方は下記サンプルを参考にしてください。<br/>
        /// public static void Test() <br/>
        /// { <br/>
        /// 	UpdateDialog.Open(); <br/>
        /// }
        /// </summary>
        /// <returns>生成されたオブジェクト</returns>
        public static GameObject Open()
        {
            // Loads the dialog prefab from Resources and fades it in. It then releases the touch
            // interceptor, so input held by an earlier lock can reach the dialog.
            var obj = (GameObject)Instantiate(Resources.Load("LoadAssets/Dialog_Update"));
            var dialog = obj.GetComponent<UpdateDialog>();
            dialog.ShowWithFadeUp(0.4f, 1f);
            Framework.Utils.TouchInterceptor.Release();
            return obj;
        }
    }
}
