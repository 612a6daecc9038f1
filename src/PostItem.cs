/*
 * Wires one row of the post list to its owning dialog. With post data, the row shows sender and
 * text in its label, and its confirm button calls the dialog's OnClickEvent. Without data, the row
 * acts as the accept-all entry, and its button calls OnClickEventAll. Both paths pass the row's
 * GameObject as the handler argument, clip the button to the dialog's ClipRect and tie its alpha
 * to the shared ContentRoot.
 */
using Framework.Base;
using Framework.Objects;
using Framework.Utils;
using Game.Scripts.Animation.UI;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using LibUniSWF;
using LitJson;
using System.Linq;
using UnityEngine;
using Game.Scripts.Common.Helpers;

public class PostItem : MonoBehaviourBase {

	#region MemberVariablies

	Game.Scripts.Common.Data.PostData postData;

	#endregion MemberVariablies

	#region SerializeParams

	#endregion SerializeParams

	#region UnityMethods
	#endregion

	#region Public Methods
	public void SetUp(PostDialog post, PostData data = null) {
        if(data != null) {
            postData = data;
            // Sender and text are joined by a newline, and MakePixelPerfect then sizes the label
            // for the new text.
            transform.Find("Label").GetComponent<UILabel>().text = postData.from + "\n" + postData.text;
            transform.Find("Label").GetComponent<UILabel>().MakePixelPerfect();
            var eventTrigger = new EventDelegate(post, "OnClickEvent");
            // EventDelegate resolves the method on the dialog by name; its first parameter is set
            // to this row, so the handler receives the tapped row.
            var parameter = eventTrigger.parameters[0];
            parameter.obj = this.gameObject;

            GameObject contentRoot = GameObject.Find("DialogRoot/WindowBase/Camera/ContentRoot");
            transform.Find("ConfirmationBtn").GetComponent<MovieClipBehaviourBase>().SetCrippingObject(post.transform.Find("ClipRect").gameObject);
            transform.Find("ConfirmationBtn").GetComponent<MovieClipBehaviourBase>().SetAlphaSyncObject(contentRoot);

            // onClick.Add appends, so each SetUp call on the same row registers the delegate once
            // more.
            transform.Find("ConfirmationBtn").GetComponent<UIEventTrigger>().onClick.Add(eventTrigger);
        } else {
            var eventTrigger = new EventDelegate(post, "OnClickEventAll");
            var parameter = eventTrigger.parameters[0];
            parameter.obj = this.gameObject;

            GameObject contentRoot = GameObject.Find("DialogRoot/WindowBase/Camera/ContentRoot");
            transform.Find("ConfirmationAllBtn").GetComponent<MovieClipBehaviourBase>().SetCrippingObject(post.transform.Find("ClipRect").gameObject);
            transform.Find("ConfirmationAllBtn").GetComponent<MovieClipBehaviourBase>().SetAlphaSyncObject(contentRoot);

            transform.Find("ConfirmationAllBtn").GetComponent<UIEventTrigger>().onClick.Add(eventTrigger);
        }
    }

	#endregion

	#region ProtectedMethods
	#endregion

	#region Privates
	#endregion
}
