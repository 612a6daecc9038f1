/*
 * Shows a character's detail popup. Open clones a hidden template that is loaded once, and Setup
 * fills the clone and builds the character animation. The animation's event callback picks the
 * variant through ChangeImage, which loads that variant's voice before it updates the buttons and,
 * through _SetContent, the labels. Touch input stays locked from Open until the animation callback
 * fires, and again during each variant switch. Choosing Select closes the popup and asks for
 * confirmation; on yes, the player's character is saved through the API and the manager's detail
 * panel is refreshed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Framework.Base;
using Framework.Objects;
using Framework.Utils;

using Game.Scripts.Common.Objects;
using Game.Scripts.Common.Data;
using Game.Scripts.Common;
using Game.Scripts.Common.Global;
using LitJson;

namespace Game.Scripts.Oshimatsu
{
	public class OshimatsuDetailDialog : WindowBase
	{
		/// <summary>
		/// Shared inactive template built once by PreloadOriginalData; every Open clones it instead
		/// of loading the resource again.
		/// </summary>
		[SerializeField] public static GameObject originalData;
		[SerializeField] private GameObject _charaAnimationContainer;

		[SerializeField] private GameObject _labelName;
		[SerializeField] private GameObject _labelLevel;
		[SerializeField] private GameObject _labelSkill;
		[SerializeField] private GameObject _labelSkill2;
		[SerializeField] private GameObject _btnCheckBef;
		[SerializeField] private GameObject _btnCheckAft;

		[SerializeField] private List<GameObject> _stars;

		[SerializeField] private GameObject _btnSelectDisabled;
		[SerializeField] private GameObject _btnCheckAftDisabled;

		[SerializeField] private GameObject _btnSelect;
		[SerializeField] private GameObject _btnCancel;

		private UILabel _txtName;
		private UILabel _txtLevel;
		private UILabel _txtSkill;
		private UILabel _txtSkill2;

		private GameObject _charaAnimation;
		private OsomatsuInfo _osomatsuInfo;
		/// <summary>
		/// The variant currently on screen. It differs from _osomatsuInfo.characterId after the
		/// player flips between the check buttons, and it decides which voice a tap plays.
		/// </summary>
		private	int _displayingCharacterId;

		#region UIイベントハンドラ
		/// <summary>
		/// Dispatches by the clicked object's name, so a prefab button must keep its exact name to
		/// be handled. The idle-voice timer is reset even when obj is null.
		/// </summary>
		public void OnClickEvent( GameObject obj )
		{
			// userActionLogのリセット
			AppDirector.Instance.ResetTimeForLeaveVoice();
			
			if( obj != null )
			{
				string name = obj.gameObject.name;
				Debug.Log( name );

				switch( name )
                {
                    case "BtnCheckBef":
                        ChangeImage(0);
                        break;
                    case "BtnCheckAft":
                        ChangeImage(1);
                        break;
                    case "BtnSelect":
                        // The popup closes before the confirmation opens; the confirmation still
                        // reads _osomatsuInfo, which stays set on this component.
                        CloseWithFadeDown();
                        _ConfirmUpdateOshimatsu();
                        break;
                    case "BtnCancel":
                        CloseWithFadeDown();
                        break;
					case "TapVoiceArea":
					AppSound.PlayVoiceForTapCharacter(_displayingCharacterId);
						break;
                    default:
                        break;
				}
			}
		}
		#endregion

		protected override void _OnClosed()
		{
			// Hides the clone instead of destroying it, before the base close handling runs.
			gameObject.SetActive( false );
			base._OnClosed();
		}
		#region おしマツ選択確認ダイアログ表示
		private void _ConfirmUpdateOshimatsu()
		{
			CommonDialog.Open( DialogType.SIZE_S_YN,
							   _osomatsuInfo.masterData.name + "を\n推し松に選択しますか？",
							   (DialogResult actResult) => {
				// Only YES acts; any other result leaves the player data untouched.
				if( actResult == DialogResult.YES )
				{
					AppSound.PlayVoiceForSelectCharacter(_osomatsuInfo.characterId);
					PlayerInfo playerInfo = Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo();

					// The local player info is changed before the request is sent, so it already
					// holds the new character while the call is in flight.
					playerInfo.characterId = _osomatsuInfo.characterId;
					API.UpdateUserData( (API.Result result, JsonData data) =>{
						// 更新
						OshimatsuManager manager = GameObject.Find("OshimatsuManager").GetComponent<OshimatsuManager>();
						manager.UpdateOshimatsuDetail();
					}, 1, playerInfo );
				}
			} );
		}
		#endregion

		#region 初期化処理
		/// <summary>
		/// Resolves the labels only when they are unset, so repeated calls reuse them. It then
		/// loads the character record and builds its animation under the container.
		/// </summary>
		public void Setup( int characterId, System.Action callback = null )
		{
			// 初期化する

			if (!_charaAnimationContainer)
			{
				_charaAnimationContainer = _contentRoot.transform.Find("MovieClipContainer").gameObject;
			}
			if (!_txtName)
			{

				_txtName = _labelName.GetComponent<UILabel> ();
			}
			if (!_txtLevel)
			{
				_txtLevel = _labelLevel.GetComponent<UILabel> ();
			}
			if (!_txtSkill)
			{
				_txtSkill = _labelSkill.GetComponent<UILabel> ();
			}
			if (!_txtSkill2)
			{
				_txtSkill2 = _labelSkill2.GetComponent<UILabel> ();
			}

			_osomatsuInfo = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId ( characterId );
			
			// The callback passed here finishes setup. It selects the variant from the id's last
			// digit and then runs the caller's callback, which for Open shows the popup and
			// unlocks touch.
			_charaAnimation = CharaAnimation.CreateWithExternalSwf( _osomatsuInfo.characterId, 
			                                                       _charaAnimationContainer.transform,
			                                                       (MovieClipBehaviourBase.MCBBEvent e, MovieClipBehaviourBase target)=>{

				// Example: id 1101 gives ChangeImage(1), which shows the second variant; 1100
				// gives ChangeImage(0).
				ChangeImage (_osomatsuInfo.characterId % 10);

				if( callback != null )
				{
					callback();
				}
			});

			_charaAnimation.layer = _charaAnimationContainer.layer;

			//自身のレイヤー下に中身が生成されるため、先にレイヤーを設定しなくてはならない。
			_charaAnimation.GetComponent<CharaAnimation> ().alphaSyncObject = _contentRoot;
		}
		#endregion

		/// <summary>
		/// Builds the variant id by replacing the last decimal digit of the base id with value:
		/// base 1101 and value 0 give "110" + "0" = 1100. Every UI change waits for that variant's
		/// voice set to finish loading.
		/// </summary>
		private void ChangeImage(int value)
		{
			//ボタンを押した時に連打を防ぐ
			string characterString = (_osomatsuInfo.characterId / 10).ToString();


			int characterId = int.Parse( characterString + value );

			TouchInterceptor.Lock();
			AppSound.SetupOshimatsuIndividualVoices(new int[] {characterId}, (string name2) => {
				// A base id ending in 0 has no alternate variant, so both check buttons are off
				// and only the disabled after-button shows.
				if( _osomatsuInfo.characterId % 10 == 0 ) {
					_btnCheckBef.GetComponent<UniBtn>().SetActive( false );
					_btnCheckAft.GetComponent<UniBtn>().SetActive( false );
					_btnCheckAftDisabled.SetActive( true );
				} else {
					_btnCheckAftDisabled.SetActive( false );
					// The button for the variant already shown is turned off, so only the other
					// one can be pressed; values other than 0 or 1 change neither button.
					if( value == 0 ) {
						_btnCheckBef.GetComponent<UniBtn>().SetActive( false );
						_btnCheckAft.GetComponent<UniBtn>().SetActive( true );
					} else if( value == 1 ) {
						_btnCheckBef.GetComponent<UniBtn>().SetActive( true );
						_btnCheckAft.GetComponent<UniBtn>().SetActive( false );
					}
				}

				// Only the variant that matches the dialog's own record can be chosen. For
				// example, base 1101 viewing 1100 shows the disabled select button.
				bool isSelectable = _osomatsuInfo.characterId == characterId;

				_btnSelectDisabled.SetActive(!isSelectable);
				_btnSelect.GetComponent<UniBtn>().SetActive(isSelectable);

				// 画像チェンジ
				string animNo = value == 0 ? "Stop1" : "Stop2";
				_charaAnimation.GetComponent<CharaAnimation> ().ChangeAnimation( animNo );
				_SetContent (characterId);
				TouchInterceptor.Unlock();
			});

		}

		#region ウィンドウ表示
		/// <summary>
		/// Fills the labels for the shown variant and records it as _displayingCharacterId. Level
		/// comes from the dialog's base record, while name, skill and stars come from the variant's
		/// record.
		/// </summary>
		private void _SetContent( int characterId )
		{
			_displayingCharacterId = characterId;
			// コンテンツ生成
			OsomatsuInfo osomatsuInfo = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId( characterId );

			_txtLevel.text 	= _osomatsuInfo.level.ToString();
			_txtName.text 	= osomatsuInfo.masterData.name;
			_txtSkill.text 	= osomatsuInfo.skillMaster.description;

			//SP専用おそ松くん関連
			EventCharacterMst eventCharacterMst = Singleton<EventRepositories>.Instance.GetEventCharacterMstId(_displayingCharacterId);
			// Only the first special event returned is checked. The second skill shows the event
			// character's description only when now lies between that event's start and end,
			// inclusive, and an event entry exists for the shown variant; otherwise it shows なし.
			List<EventData> eventDatas = Singleton <EventRepositories>.Instance.GetEventDataWithinPeriod (EventData.Kind.SPECIAL_EVENT);
			//Specialイベントが開催されていない場合
			if (eventDatas.Count == 0) {
				_txtSkill2.text = "なし";
			}else{
			DateTime now = SingletonMonoBehaviour<AppDirector>.Instance.GetCurrentDateTime (); 
				//Specialイベント開催中 かつ 　表示中のキャラクターが該当おそ松もしくはそれ以外
				if (DateUtil.DateStringToDateTime (eventDatas [0].startDate) <= now && DateUtil.DateStringToDateTime (eventDatas [0].endDate) >= now) {
					_txtSkill2.text = eventCharacterMst != null ? eventCharacterMst.description : "なし";
				}else{
					_txtSkill2.text = "なし";
				}
			}
			// 星の数
			for( int i = _stars.Count, l = 0; l < i; l++ )
			{
				// Turns on the first rare stars and hides the rest; a rarity above the star count
				// shows all of them.
				_stars[l].SetActive( l < osomatsuInfo.masterData.rare );
			}
		}

		/// <summary>
		/// Loads and clones the prefab only while originalData is null, and keeps the clone
		/// inactive so the template itself never appears.
		/// </summary>
		public static void PreloadOriginalData()
		{
			if( originalData == null )
			{
				originalData = (GameObject)Instantiate( Resources.Load( "LoadAssets/OsomatsuDetailDialog" ) );				
				originalData.SetActive( false );
			}
		}

		/// <summary>
		/// Returns the clone before it is visible; touch stays locked until Setup's animation
		/// callback fades it in and unlocks.
		/// </summary>
		public static GameObject Open( int characterId )
		{
			TouchInterceptor.Lock();

			PreloadOriginalData();

			GameObject obj = (GameObject)Instantiate( originalData );
			OshimatsuDetailDialog script = obj.GetComponent<OshimatsuDetailDialog>();
			
			script.Setup( characterId, () => {
				script.ShowWithFadeUp( 0.4f, 1.0f );

				TouchInterceptor.Unlock();
			});
			
			return obj;
		}
		#endregion 

	}

}
