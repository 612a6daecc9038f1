/*
 * A window that shows a body text label and plays WindowBase's fade animations. Open instantiates
 * the small or large prefab from LoadAssets, sets the text and starts the fade-up. Subclasses hook
 * their setup into _Init, which runs from Start after the base start.
 */
using UnityEngine;

namespace Framework.Objects
{
    public class MessageWindow : WindowBase
    {
        public enum WindowType
        {
            SIZE_S,
            SIZE_L,
        }

        [SerializeField]protected GameObject _labelTitle;
		[SerializeField]protected GameObject _labelBody;

		public override void Start()
		{
			base.Start();
			_Init();
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		protected virtual void _Init()
		{
		}

		/// <summary>
		/// インフォテキストを設定する
		/// </summary>
		/// <param name="text"></param>
		public void SetBodyText(string text)
		{
			// Does nothing if no body object is assigned; an assigned one must carry a UILabel.
			if (_labelBody) _labelBody.GetComponent<UILabel>().text = text;
		}

        public static GameObject Open(WindowType type , string bodyText)
        {
            string tmp = string.Empty;
            if (type == WindowType.SIZE_S) tmp = "MessageWindowS";
            else if (type == WindowType.SIZE_L) tmp = "MessageWindowL";

            GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("LoadAssets/" + tmp));
            MessageWindow window = obj.GetComponent<MessageWindow>();
            window.SetBodyText(bodyText);
            window.ShowWithFadeUp();
            return obj;
        }
    }
}
