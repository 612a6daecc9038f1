/*
 * Shows a ticket-acquired cut-in window and runs a callback when the player dismisses it. Open
 * locks touch input, instantiates the TicketItemGet prefab, calls Setup and stores the callback.
 * Setup unlocks touch, finds the scene objects and starts the _Play coroutine. _Play follows the
 * movie-clip labels, allows a tap once the slide-in is done, invokes the callback when the clip
 * reaches Out, then fades the window and closes it.
 */
using Framework.Base;
using Framework.Utils;
using Framework.Action;
using Framework.Objects;
using UnityEngine;
using System.Collections;
using Game.Scripts.Common;
using Game.Scripts.Common.Objects;
using System;

namespace Game.Scripts.Gacha
{
	public class GachaTicketGet : WindowBase
	{
		private const string FR_NAME_DISPLAY = "Display";
		private const string FR_NAME_DISPLAYEND = "Display_end";
		private const string FR_NAME_OUT = "Out";
		private const string FR_NAME_OUTEND = "Out_end";

		public delegate void TicketGetDelege();

		/// <summary>
		/// Invoked at most once by _Play when the clip reaches Out; a null delegate is skipped.
		/// </summary>
		public TicketGetDelege tikectGetDelege;

		/// キャッシュデータをロード
		/// @return ロードしたゲームオブジェクト
		[SerializeField] public static GameObject originalData;

		
		[SerializeField] MovieClipBehaviourBase _skillEff = null;

        /// <summary>
        /// Gates OnClickEvent: it is true only from the end of the slide-in until the first
        /// accepted tap.
        /// </summary>
        private bool _isPlaying = false;

		// 追加用オブジェクト
        private GameObject _whiteObject;
        private GameObject _sklillCutInObject;
		private GameObject _backgroundObject;

		public override void Awake()
		{
			base.Awake();
			//コンテンツサイズが実装する機能によって変動する可能性がある.
			Singleton<Framework.Action.CustomAction>.Instance.MoveTo(_contentRoot, 0.0f, _contentRoot.transform.localPosition, new Vector3(0f, 0f), 0f);
		}

		/// セットアップ
		/// @return なし
		public void Setup()
		{
			TouchInterceptor.Unlock();
			
			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(13, true);

			// Effectオブジェクト取得
            _whiteObject = GameObject.Find("whiteObject");
            // 背景取得
            _backgroundObject = GameObject.Find("backgroundObject");
            // スキル演出用カットイン追加
			_sklillCutInObject = GameObject.Find("SkillCutin");
			
			//コンテンツが生成できたら表示する
			_colorSheet.SetActive(true);
			Singleton<Framework.Action.CustomAction>.Instance.FadeTo(_whiteObject, 0.2f, 1f, 0f, 0f);
            // The white fade is started before the coroutine so both begin on the same frame.
            StartCoroutine(_Play());
		}

        /// <summary>
        /// スキルカットイン演出再生メソッド
        /// </summary>
        /// <returns></returns>
       private IEnumerator _Play()
        {
			float delayTime = 0.2f;
			yield return new WaitForSeconds(delayTime);

			// The background is hidden 0.2 s after Setup, just before the Display animation
			// starts.
			_backgroundObject.SetActive(false);

            //カットインの動き壱
            _skillEff.GotoAndPlay(FR_NAME_DISPLAY);
            while (_skillEff.movieClip.currentLabel != FR_NAME_DISPLAYEND) yield return null;
			
			Singleton<Framework.Action.CustomAction>.Instance.FadeTo(_whiteObject, 0.3f, 0f, 1f, 0f);
			
			yield return new WaitForSeconds(0.3f);
            
			// スライドイン完了
            _sklillCutInObject.transform.localPosition = new Vector3(0, 0, 0);

			// タッチ許可
            _isPlaying = true;

            // フキダシ演出終了まで待機
            while (_skillEff.movieClip.currentLabel != FR_NAME_OUT) yield return null;

			// Runs once the clip reaches the Out label, before the wait for Out_end and the
			// fade-out.
			if (tikectGetDelege != null)
			{
				tikectGetDelege();
			}

            // スライドアウト完了
            while (_skillEff.movieClip.currentLabel != FR_NAME_OUTEND) yield return null;


			yield return null;
			
			Singleton<Framework.Action.CustomAction>.Instance.FadeTo(_contentRoot, 0.2f, 0f, 1f, 0f);
			Singleton<Framework.Action.CustomAction>.Instance.FadeTo(_colorSheet, 0.2f, 0f, 1f, 0f);
			yield return new WaitForSeconds(0.2f);
			
            _OnClosed();

            yield return null;
        }

		public static void PreloadOriginalData()
		{
			// Loads only once. Later calls keep the cached, inactive instance.
			if(null == originalData)
			{
			    originalData = (GameObject)Instantiate(Resources.Load("LoadAssets/TicketItemGet"));
				originalData.SetActive(false);
			}
		}

		public void OnClickEvent(GameObject obj)
		{
			// タッチ出来ない場合は処理しない
            if (!this._isPlaying)
            {
                return;
            }
			
            // The flag is cleared before Out plays, so repeated taps start the Out animation only
            // once.
            this._isPlaying = false;
            //演出消滅MOVIE再生開始
            this._skillEff.GotoAndPlay(FR_NAME_OUT);
		}

		// 生成
		public static GameObject Open(TicketGetDelege callback)
		{
			TouchInterceptor.Lock();
			
			GameObject Obj = (GameObject)Instantiate(Resources.Load("LoadAssets/TicketItemGet"));
			GachaTicketGet window = Obj.GetComponent<GachaTicketGet>();
			window.Setup();
			// The callback is assigned after Setup. This still works because _Play yields a 0.2 s
			// wait before it ever reads the delegate.
			window.tikectGetDelege = callback;
			return Obj;
		}
	}
}
