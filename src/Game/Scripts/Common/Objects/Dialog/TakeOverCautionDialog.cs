/*
 * Loads the TakeOverCautionDialog prefab from Resources, shows it with a fade-up, then releases
 * TouchInterceptor before returning the new object to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Framework.Objects;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Framework.Utils;

namespace Game.Scripts.Common.Objects.Dialog
{
    /// <summary>
    /// Caution dialog shown before handing an account over to another device.
    /// </summary>
    public class TakeOverCautionDialog : CommonDialog
    {

        /// <summary>
        /// Takes no callback, so nothing is assigned to onTouched here.
        /// </summary>
        public static GameObject Open()
        {
            GameObject gameObject = (GameObject)Instantiate(Resources.Load("LoadAssets/TakeOverCautionDialog"));
            // The prefab's root must carry a TakeOverCautionDialog component, or the next line
            // fails.
            TakeOverCautionDialog component = gameObject.GetComponent<TakeOverCautionDialog>();
            component.ShowWithFadeUp(0.4f, 1f);

            // Hack：ネイティブのデフォルトのタッチ通知を解除
            TouchInterceptor.Release();

            return gameObject;
        }
    }
}
