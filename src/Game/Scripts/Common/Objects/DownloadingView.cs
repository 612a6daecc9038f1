/*
 * Manages one downloading or loading view at a time through the static showingObject. Every static
 * call reaches the live instance through self. Show and LoadingShow first destroy any earlier
 * view, then create a fresh one from the same prefab. Show sets the download counts, while
 * LoadingShow only fades the view in. The remaining setters quietly do nothing when no view is
 * shown or when the child object they need is absent.
 */
using LitJson;
using UnityEngine;
using Framework.Base;
using Framework.Objects;
using Framework.Objects.Controls;
using Framework.Localize;
using Game.Scripts.Common.Global;

namespace Game.Scripts.Common.Objects
{
	public class DownloadingView : CommonDialog
	{
        [SerializeField]
        private GameObject _progressBarObject;
        [SerializeField]
        private GameObject _animationObject;
        /// <summary>
        /// 表示中の DownloadingView 。ゲームオブジェクト
        /// </summary>
        public static GameObject showingObject;
        /// <summary>
        /// アニメーションオブジェクト
        /// </summary>
        public GameObject animationObject{get{return _animationObject;}}

        /// <summary>
        /// プログレスバーオブジェクト
        /// </summary>
        public GameObject progressBarObject{get{return _progressBarObject;}}

        /// <summary>
        /// 表示中の DownloadingView 。クラスオブジェクト
        /// </summary>
        public static DownloadingView self{
            // Unity's overloaded bool check makes a destroyed view count as absent, so after Hide
            // this property returns null once the destroy has been carried out.
            get{
                if (showingObject) {
                    return showingObject.GetComponent<DownloadingView>();
                }
                return null;
            }
        }

        /// <summary>
        /// プログレスバーオブジェクトのクラスを返却
        /// </summary>
        /// <value>The progress bar.</value>
        public ProgressBar progressBar{
            // Reads through the static self rather than this, so it always describes the current
            // view and throws if no view is shown. The static callers test self first.
            get{
                if (self.progressBarObject) {
                    return self.progressBarObject.GetComponent<ProgressBar>();
                }
                return null;
            }
        }

        /// <summary>
        /// ダウンロード済バージョンデータの数を設定
        /// </summary>
        /// <param name="current">Current.</param>
        /// <param name="total">Total.</param>
        public static void SetDownloadCount(int current, int total = -1){
            if (self && self.progressBar) {
                self.progressBar.curerntDownloadCount = current;
                // A total of -1, the default, keeps the existing total, so SetDownloadCount(3)
                // only moves the current count.
                if (total != -1) {
                    self.progressBar.totalDownloadCount = total;
                }
            }
        }

        /// <summary>
        /// アニメーションの表示/非表示を切り替えます
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public static void SetAnimationVisible(bool value) {
            if (self && self.animationObject) {
                self.animationObject.SetActive(value);
            }
        }

        /// <summary>
        /// プログレスバーの表示/非表示を切り替えます
        /// </summary>
        /// <param name="value">If set to <c>true</c> value.</param>
        public static void SetProgressBarVisible(bool value) {
            if (self && self.progressBarObject) {
                self.progressBarObject.SetActive(value);
            }
        }

        /// <summary>
        /// ローディング表示をフェードアップで表示します
        /// </summary>
        public static void SetLoading(){
            // The view fades in only when a ProgressBar component is found.
            if (self && self.progressBar) {
                self.ShowWithFadeUp(0.4f, 0.5f);
            }
        }

        /// <summary>
        /// ダウンロード中に表示するViewを表示します
        /// </summary>
        /// <param name="current">Current.</param>
        /// <param name="total">Total.</param>
        public static GameObject Show(int current, int total, bool flag = true) {
            Hide();
            showingObject = (GameObject)Instantiate(Resources.Load("LoadAssets/DownloadingView"));
            SetDownloadCount(current, total);
            // Reads self again, so it works on the instance created just above. The flag is stored
            // into the dialog's _autoDestroy.
            self._autoDestroy = flag;
            return showingObject;
        }

		/// <summary>
		/// 表示しているViewを閉じます
		/// </summary>
		public static void Hide()
		{
			if(showingObject != null)
			{
                // Destroy is carried out at the end of the frame, and showingObject is not cleared
                // here. Show and LoadingShow overwrite it right away.
                Destroy(showingObject);
			}
        }
		
		/// <summary>
		/// ローディング用Viewを表示する.
		/// </summary>
		public static GameObject LoadingShow()
		{
			Hide();
			showingObject = (GameObject)Instantiate(Resources.Load("LoadAssets/DownloadingView"));
            // The prefab is the same one Show uses, but no counts are set, so the progress bar
            // keeps whatever values it has.
            SetLoading();
			return showingObject;
		}
	}
}
