/*
 * Runs a gacha screen. Initialization finds the top view, the production view and the list,
 * preloads two list-page prefabs and finishes once the gacha voices are set up. StartGacha runs a
 * coroutine: it shows the loading overlay, waits, sends a draw request for the chosen type, hides
 * the top view and starts the production. One callback per type then either passes the response to
 * the production or cancels it and shows the top view again. A response whose reason is 10000
 * opens an update dialog that runs the downloader. The static GachaDataRepositories.isUpdate flag
 * is set when that download starts and cleared on COMPLETE, and Update polls it to show the
 * completion dialog.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Game.Scripts.Common;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Framework.Objects;
using Framework.Utils;
using LitJson;

namespace Game.Scripts.Gacha
{
	public class GachaManager : Game.Scripts.Common.Base.MtSceneBase
	{
		/// <summary>
		/// Chooses the request type, the amount consumed and the callback in _StartGachaInner; the
		/// values are 0, 1 and 2.
		/// </summary>
		public enum GachaType
		{
			Single=0,			//ガチャ SINGLE
			Multiple,			//ガチャ　MULTI
			Ticket,				//ガチャ　TICKET

		}

		GachaList _gachaList;

		GameObject _topObj;
		GachaProdution prodution;
		LoadingAnim loading;
		

		/// <summary>
		/// Records whether an update download was running when this manager initialized, so Update
		/// can react once, when the static flag falls back to false.
		/// </summary>
		bool _isUpdate = false;

		GachaType _gachaType;

		#region setupimages

		private bool _autoScrollTimerEnabled = false;
		private float _timerStartedTime = 00f;

		/// <summary>
		/// Blocks a second close while TopBack runs; it is reset to false only by a successful
		/// draw.
		/// </summary>
		private bool isGachaEnd = false;

		#endregion
		#region Update


		public override void Start()
		{
			base.Start();
			Initialize();
		}

		public override bool Initialize()
		{
			if ( ! base.Initialize() )
			{
				return false;
			}

			_topObj = GameObject.Find( "TopRoot" );
			prodution = GameObject.Find( "ProdutionRoot" ).GetComponent<GachaProdution > ();
			prodution.Init ();
	
			GameObject obj = GameObject.Find( "GachaList" );
			if ( obj ) {
				_gachaList = obj.GetComponent<GachaList>();
				_gachaList.Setup( this );
			}
	
			
		
			// finishInitialize runs inside this callback, so Initialize returns true before
			// initialization is actually complete.
			AppSound.SetupGachaVoices ( name => 
			            {
				
							finishInitialize();
						} );


			// The loader is cleared before the two list pages are preloaded, so objects loaded
			// earlier do not stay cached here.
			ResourcseLoader.ClearObject();

			ResourcseLoader.LoadObject("Gacha/GachaListPage",typeof(GameObject));
			ResourcseLoader.LoadObject("Gacha/GachaListPage_Ticket",typeof(GameObject));

			if (GachaDataRepositories.isUpdate == true)
				_isUpdate = true;

			return true;
		}

		public	override void Update()
		{
			base.Update();
		
			// Fires once on the true-to-false edge; the touch lock set here is released in
			// CompleteDialog.
			if (_isUpdate && !GachaDataRepositories.isUpdate) {
				_isUpdate = false;
				TouchInterceptor.Lock ();
				CompleteDialog ();
			}

		}



		#endregion

		#region MyMethods

		private void _SetupAutoScrollTimer()
		{
			_autoScrollTimerEnabled = true;
			_timerStartedTime = Time.realtimeSinceStartup;
		}

	
		public void ChangePageByDrag()
		{
			_autoScrollTimerEnabled = false;
		}
	
		public override void OnEnter ()
		{
			base.OnEnter ();

			_SetupAutoScrollTimer();
		}

		public void OnClickEvent(GameObject obj)
		{
			// TouchEnd and EndBtn both close the result. The clicked collider is disabled as well,
			// so the same object cannot send a second click.
			switch (obj.name) {
				case "TouchEnd":
				case "EndBtn":

					if (isGachaEnd == true)
						return;

					isGachaEnd = true;

					obj.collider.enabled = false;
					StartCoroutine(TopBack());
					break;
			}
		}

		public void OnChangedPage(int index)
		{
				
		}

		public void StartGacha(GachaType type,int gachaId)
		{
			_gachaType = type;
			StartCoroutine(_StartGachaInner(gachaId));
		}
		
		/// <summary>
		/// The player's step count before this draw and the list's maximum; _PlayTicketGet compares
		/// them to decide whether a character ticket is awarded.
		/// </summary>
		int _befStepInfoCount;
		int _stepCountMax;
		private int _gachaListId; //選んだガチャのid
		private IEnumerator _StartGachaInner(int gachaId)
		{
			//ガチャ開始
			//プロデュース開始

			_gachaListId = gachaId;

			GachaStepInfo stepInfo = GachaDataRepositories.Instance.GetGachaStepInfo(_gachaListId);
			GachaListMst gachaListMst = GachaDataRepositories.Instance.GetGachaListMasterId(_gachaListId);


			// No step info counts as step 1. If the master stepUpCount is 1, a multiple draw with
			// no step info awards the ticket.
			_befStepInfoCount = stepInfo == null ? 1 : stepInfo.stepUpCount;
			_stepCountMax = gachaListMst.stepUpCount;

			SingletonMonoBehaviour<SceneLoadManager>.Instance.SetLoading (LoadingAnim.Type.Load);
			SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(true);

			// The overlay and its blocking collider stay up for five seconds before the request is
			// sent.
			yield return new WaitForSeconds(5f);

	
			// Single and Ticket both send consume1 and Multiple sends consume10. Each type uses
			// its own callback.
			if ( _gachaType == GachaType.Single)
			{
				API.ExecGacha (new API.ResponseCallback (CallBackSingle),API.ExecGachaType.USE_MATSU,gachaListMst.consume1,gachaId);
			
			}
			else if (_gachaType == GachaType.Multiple)
			{
				API.ExecGacha (new API.ResponseCallback (CallBackMultiple),API.ExecGachaType.USE_MATSU_10,gachaListMst.consume10,gachaId);
			}
			else if (_gachaType == GachaType.Ticket)
			{
				API.ExecGacha (new API.ResponseCallback (CallBackTicket),API.ExecGachaType.USE_TICKET_1,gachaListMst.consume1,gachaId);

			}

		
			// The top view is hidden and the production started without waiting for the response;
			// the failure branches of the callbacks undo this.
			_topObj.SetActive(false);

			prodution.SetProdution ();

			yield return null;
		}

		/// <summary>
		/// On success, refreshes the matsu label, closes the overlay and gives the drawn data to
		/// the production.
		/// </summary>
		private void CallBackSingle(API.Result result, JsonData data)
		{
			if (result == API.Result.Success)
			{
		
				HeaderFooterManager.Instance.SetMatsuLabelText(PlayerRepositories.Instance.matsuAllCountForView);
				SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading (LoadingAnim.Type.Load);
				SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);

				prodution.GetChara (data);

				isGachaEnd = false;

			}
			else
			{
				//プロデュースのキャンセル
				prodution.EndGacha();
				_topObj.SetActive(true);

				SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading (LoadingAnim.Type.Load);
				SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
			}

			// This check runs whether or not the call succeeded. UpdateDialog is called by name
			// through Invoke one second later, so renaming that method would silently stop it.
			if(data != null)
				if((int)data["reason"] == 10000)
			{
				TouchInterceptor.Lock();
				Invoke("UpdateDialog",1f);
			}
		}

		/// <summary>
		/// Differs from the single callback only in that the production starts after
		/// _PlayTicketGet, which may first show the ticket popup.
		/// </summary>
		private void CallBackMultiple(API.Result result, JsonData data)
		{
			if (result == API.Result.Success)
			{
				
				HeaderFooterManager.Instance.SetMatsuLabelText(PlayerRepositories.Instance.matsuAllCountForView);
				SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading (LoadingAnim.Type.Load);
				SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
				
				_PlayTicketGet(() => 
				              {
									prodution.GetCharas (data);			              	
									isGachaEnd = false;
				              });
	
			}
			else
			{
				//プロデュースのキャンセル
				prodution.EndGacha();
				_topObj.SetActive(true);

				SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading (LoadingAnim.Type.Load);
				SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
			}

			if(data != null)
				if((int)data["reason"] == 10000)
			{
				TouchInterceptor.Lock();
				Invoke("UpdateDialog",1f);
			}
		}

		private void CallBackTicket(API.Result result, JsonData data)
		{
			if (result == API.Result.Success)
			{
				// Ticket draws lower the local ticket count by the list's consume1 instead of
				// refreshing the matsu label.
				PlayerRepositories.Instance.itemTicketCount -= GachaDataRepositories.Instance.GetGachaListMasterId(_gachaListId).consume1;
				
				SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading (LoadingAnim.Type.Load);
				SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);

				prodution.GetChara (data);
				
				isGachaEnd = false;
				
			}
			else
			{
				//プロデュースのキャンセル
				prodution.EndGacha();
				_topObj.SetActive(true);
				
				SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading (LoadingAnim.Type.Load);
				SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
			}
			
			if(data != null)
				if((int)data["reason"] == 10000)
			{
				TouchInterceptor.Lock();
				Invoke("UpdateDialog",1f);
			}
		}

		/// <summary>
		/// Order: overlay for three seconds, then show the top view, end the production and redraw
		/// consume labels, then one more second before the overlay closes and the matsu label
		/// refreshes.
		/// </summary>
		private IEnumerator TopBack()
		{	
			//アニメーションはさむ
			SingletonMonoBehaviour<SceneLoadManager>.Instance.SetLoading (LoadingAnim.Type.Load);
			SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(true);
			yield return new WaitForSeconds(3f);
			
			//画面遷移演出
			//top
			_topObj.SetActive(true);
			prodution.EndGacha();

			//消費アイテムの数更新
			_gachaList.RedrawConsumeItemLabel();

			yield return new WaitForSeconds(1f);
			SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading (LoadingAnim.Type.Load);
			SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
			HeaderFooterManager.Instance.SetMatsuLabelText(PlayerRepositories.Instance.matsuAllCountForView);
		}

		/// <summary>
		/// Calls callBack directly when the list has no step-up (max 0) or the pre-draw step
		/// differs from the max. For example, step 3 of a max of 3 opens GachaTicketGet and adds
		/// one character ticket before callBack.
		/// </summary>
		private void _PlayTicketGet(System.Action callBack)
		{
			//チケットもらえないとき
			if( _stepCountMax == 0 ){
				callBack.Invoke();
				return;
			}

			//もらえないとき
			if( _befStepInfoCount != _stepCountMax ){
				callBack.Invoke();
				return;
			}

			GachaTicketGet.Open(() => {
				
				PlayerRepositories.Instance.charaTicketCount++;
				callBack.Invoke();
			});
		}

		private void UpdateDialog()
		{
			// Touch is unlocked as soon as the dialog opens; the flag, the download and keeping
			// downObj across scene loads all wait for the OK callback.
			CommonDialog.Open(DialogType.SIZE_S_OK,"最新ファイルが見つかりました。\nデータの更新を行います。",result=>{
				GachaDataRepositories.isUpdate = true;
				PMDownloader.Instance.Begin(_onDownloaded);
				DontDestroyOnLoad(GachaDataRepositories.downObj);
			});
			TouchInterceptor.Unlock();
		}
		
		/// <summary>
		/// Returns false on each failure and while the AddUsedMatsuLog request is pending; that
		/// request's callback calls PMDownloader.Instance.Next itself on success.
		/// </summary>
		private bool _onDownloaded(PMDownloader.TargetType target, int result)
		{
			if (target == PMDownloader.TargetType.GAME_DATA) {
				if (result == 0) {
					// The gacha scene reload is started before the matsu log request is made, when
					// matsuStatus is 0.
					Application.LoadLevelAsync(SN_GACHA);
					if (PlayerRepositories.Instance.matsuStatus == 0) {
						API.AddUsedMatsuLog (
							(Game.Scripts.Common.Global.API.Result result2, LitJson.JsonData data2) => {
								if (result2 == Game.Scripts.Common.Global.API.Result.Success) {
									PMDownloader.Instance.Next();
								} else {
									Alert.ErrorDownloadAssets();
								}
							},
							API.MatsuLogType.INIT_MATSU_ON_SERVER,	0, true
							);
						return false;
					}
					return true;
				} else {
					Alert.ErrorDownloadAssets();
					return false;
				}
			} else if (result != (int)API.Result.Success) {
				// その他の失敗
				Alert.ErrorDownloadAssets();
				// For targets other than GAME_DATA, any result that differs from
				// API.Result.Success stops with the download error alert.
				return false;
			} else if (target == PMDownloader.TargetType.MY_USER_DATA) {
				// Do nothing.
			} else if (target == PMDownloader.TargetType.SHOP_ITEM) {
				// Do nothing.
			} else if (target == PMDownloader.TargetType.CHANGE_ITEM) {
				// Do nothing.
			} else if (target == PMDownloader.TargetType.SERVER_ASSETS) {
				// Do nothing.
			} else if (target == PMDownloader.TargetType.COMPLETE) {
				// Clearing the flag here is what lets Update, in the manager loaded with the flag
				// set, show the completion dialog.
				GachaDataRepositories.isUpdate = false;

			}
			return true;
		}

		public void CompleteDialog()
		{
			// Frees the download object that UpdateDialog kept alive across the scene load, and
			// releases the touch lock taken in Update; the dialog's OK handler does nothing.
			Destroy(GachaDataRepositories.downObj);
			TouchInterceptor.Unlock();
			
			CommonDialog.Open(DialogType.SIZE_S_OK,"アップデートが完了しました。\v",result=>{
				
			});
		}
		#endregion
	}
}
