/*
 * A promotional dialog for matsu. Open loads it, stores the caller's callback and fades it in.
 * Clicks are routed by object name: the banner text opens a campaign page in the external browser,
 * the close button fades the dialog out, and other names do nothing.
 */
using UnityEngine;
using Framework.Common;
using Framework.Objects;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using System;
using Framework.Utils;
 
namespace Game.Scripts.Common.Objects.Dialog
{
    public class MatsuPublicityDialog : CommonDialog
    {
        

        public static void Open(DialogActionResult callback)
        {
            GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LoadAssets/MatsuPublicityDialog"));
            MatsuPublicityDialog dialog = obj.GetComponent<MatsuPublicityDialog>();
            dialog.onTouched = callback;
            dialog.ShowWithFadeUp(0.4f, 1.0f);
        }

        public override void OnClickEvent(GameObject obj)
        {
            switch( obj.name ) {
            case "TxtBanner":

                string url = string.Empty;
                url = "http://app.example/sp/campaign/pazumatsu/201707/index_android.html";
                
                Application.OpenURL( url );
                break;
            case "BtnMatsuClose":
                CloseWithFadeDown( null );
                break;
            }
        }
    }
}
