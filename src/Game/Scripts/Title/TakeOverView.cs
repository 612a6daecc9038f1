/*
 * Drives a paged dialog for moving save data between devices, where each ViewType value selects
 * one page from the serialized _views list and _SetViewType hides the previous page before showing
 * the next. Open finds the scene's TakeOverView, SetFirstView picks the starting page from
 * AppDirector's take-over state and a server check, and then the dialog fades up. Button clicks
 * arrive through OnClickTakeOverBtnEvent, which sends API.TakeOver requests of different types,
 * chains dependent requests inside success callbacks and moves between pages with ChangeDialog.
 * The user id and secret code typed on the send page are kept in fields so later take-over
 * requests reuse them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Framework;
using Framework.Objects;
using Framework.Scenes;
using Framework.Utils;
using Framework.Data;
using Framework.Action;

using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects.Dialog;
using Game.Scripts.Common.Data;
using JsonData = LitJson.JsonData;

namespace Game.Scripts.Title
{
	/// <summary>
	/// 引き継ぎに関するダイアログクラス
	/// </summary>
	public class TakeOverView : CommonDialog
	{
		#region Inner Classes

		/// <summary>
		/// Each value is cast straight to an index into _views, so the page order in the inspector
		/// must match these numbers; NONE1, NONE2 and CLOSE are the pages shown after a reset, a
		/// finished take-over and a cancel.
		/// </summary>
		public enum ViewType
		{
			SECRET_CODE   = 0,
			BACK_RESET    = 1,
			CANCEL_OK     = 2,
			CANCEL_RESET  = 3,
			CANCEL_SEND   = 4,
			CANCEL_TAKEOVER= 5,
			NO_YES        = 6,

			CLOSE         = 7,
			NONE1         = 8,
			NONE2         = 9,
		}

		#endregion

		#region Unity field

		/// <summary>
		/// Pages of the dialog, indexed by ViewType; Initialize and the text helpers also reach
		/// entries 3, 4 and 5 by fixed index, which are the CANCEL_RESET, CANCEL_SEND and
		/// CANCEL_TAKEOVER pages.
		/// </summary>
		[SerializeField]
		List<GameObject> _views;

		#endregion

		#region Private variables

		/// <summary>
		/// Page last activated by _SetViewType; it is null until the first switch, so nothing is
		/// hidden then.
		/// </summary>
		GameObject _currentView;
		GameObject _idInputObject;
		GameObject _codeInputObject;

		/// <summary>
		/// Captured from the input fields when Send is pressed and reused by the later TAKE_OVER
		/// and FINISH requests, so they must be set before the take-over button on the
		/// CANCEL_TAKEOVER page is used.
		/// </summary>
		string _inputUserId;
		string _inputSecretCode;

		#endregion

		#region Instances

		#endregion

		#region Unity event methods

		public override void Start()
		{
			base.Start();

			Initialize();
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Looks up the id and code inputs under the CANCEL_SEND page; Find returns null for a
		/// missing child and .gameObject then throws, so that page needs children named IdInput and
		/// CodeInput.
		/// </summary>
		public override bool Initialize()
		{
			if( !base.Initialize() ) return false;

			_idInputObject   = _views[ 4 ].transform.Find( "IdInput" ).gameObject;
			_codeInputObject = _views[ 4 ].transform.Find( "CodeInput" ).gameObject;

		    return true;
		}

		/// <summary>
		/// With no take-over in progress, the secret-code page and the caution dialog open and the
		/// callback runs at once. Otherwise a CHECK request decides: is_takeover 0 leads to the
		/// cancel/reset page with the saved id and code filled in, and 1 leads to the back/reset
		/// page. The callback runs only after a successful reply, so on failure the caller's show
		/// step never happens; any other is_takeover value keeps the page but still runs the
		/// callback.
		/// </summary>
		public void SetFirstView( Action callback )
		{
			if( !AppDirector.Instance.IsDuringTakeOver() )
			{
				_SetViewType( ViewType.SECRET_CODE );

				_SetWindowCaution();

				if( callback != null ) callback();

				return;
			}

			API.TakeOver(
				( API.Result result, JsonData data ) =>
				{
					if( result == API.Result.SUCCESS )
					{
						if( (int)data[ "is_takeover" ] == 0 )
						{
							_SetViewType( ViewType.CANCEL_RESET );
							_SetWindowCaution();
							_SetWindowTextOfCancelReset();
						}
						else
						if( (int)data[ "is_takeover" ] == 1 )
						{
							_SetViewType( ViewType.BACK_RESET );
						}

						if( callback != null ) callback();
					}
				},
				API.TakeOverType.CHECK
			);
		}

		/// <summary>
		/// By default the switch is animated. After 0.2 s the content root fades and slides to y =
		/// -100 over 0.2 s, and once both tweens report back (counter reaches 2) the page is
		/// swapped and closedCallback runs while the content is hidden. The root then fades and
		/// slides back to the origin over 0.3 s. Touch stays locked and new calls are ignored until
		/// both return tweens finish, after which changedCallback runs.
		/// </summary>
		public void ChangeDialog( ViewType type, bool useAnimation = true, Action closedCallback = null, Action changedCallback = null )
		{
			// Calls are ignored while the object is gone, another change is animating or the
			// dialog is closing, so rapid clicks cannot stack transitions.
			if( !_ExistGameObject() || isRunningAction || _isClosing ) return;

			if( !useAnimation )
			{
				_SetViewType( type );
				return;
			}

			TouchInterceptor.Lock();
			_isRunningAction = true;

			_ResetTweenCount();

			Action< GameObject > changeCallback1 = delegate( GameObject target1 )
			{
				// A tween callback for a destroyed target is dropped without counting, so the
				// counter then stays short of 2.
				if( !target1 ) return;

				_finishedContentTweenCount++;
				if( _finishedContentTweenCount == 2 )
				{
					_SetViewType( type );

					if( closedCallback != null ) closedCallback();

					Action< GameObject > callback = delegate( GameObject target2 )
					{
						if( !target2 ) return;

						_finishedContentTweenCount++;
						if( _finishedContentTweenCount == 2 )
						{
							_isRunningAction = false;
							TouchInterceptor.Unlock();

							if( changedCallback != null ) changedCallback();
						}
					};

					// Both phases share the counter, so it is cleared before the return tweens
					// start counting.
					_ResetTweenCount();

					CustomAction.Instance.FadeTo( this._contentRoot, 0.3f, 1f, 0f, 0f, callback );
					CustomAction.Instance.MoveTo( this._contentRoot, 0.3f, new Vector3( 0, -100, 0 ), new Vector3( 0, 0 ), 0f, callback );
				}
			};

			CustomAction.Instance.CallWaitForSeconds( 0.2f, () =>
			{
				CustomAction.Instance.FadeTo( this._contentRoot, 0.2f, 0f, 1f, 0f, changeCallback1 );
				CustomAction.Instance.MoveTo( this._contentRoot, 0.2f, this._contentRoot.transform.localPosition, new Vector3( 0, -100 ), 0f, changeCallback1 );
			} );
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Hides the current page, then shows the one at the enum's index. If the index is past the
		/// list end (for example NONE2 = 9 with only 9 pages), nothing is shown and _currentView
		/// still points at the hidden page.
		/// </summary>
		void _SetViewType( ViewType type )
		{
			if( this._currentView != null ) this._currentView.SetActive( false );

			int index = ( int )type;

			if( index < this._views.Count )
			{
				this._currentView = this._views[ index ];
				this._currentView.SetActive( true );
			}
		}

		#endregion

		#region Event handler

		/// <summary>
		/// Routes every button of every page by its GameObject name, so renaming a button in the
		/// scene disconnects it. Server calls change the page only on SUCCESS; on any other result
		/// the current page stays.
		/// </summary>
		public void OnClickTakeOverBtnEvent( GameObject target )
		{
			switch( target.name )
			{
			case "SecletCode_BtnIssue":
				ChangeDialog( ViewType.CANCEL_OK );
				break;
			case "SecletCode_BtnInput":
				ChangeDialog( ViewType.CANCEL_SEND, true, _SetWIndowTextOfCancelSend );
				break;
			case "SecletCode_BtnClose":
				CloseWithFadeDown();
				break;

			case "BackReset_BtnBack":
				CloseWithFadeDown();
				break;
			// PlayerPrefs is wiped before the NONE1 page is shown.
			case "BackReset_BtnReset":
				_ExecReset();
				ChangeDialog( ViewType.NONE1 );
				break;

			case "CancelOK_BtnCancel":
				ChangeDialog( ViewType.SECRET_CODE );
				break;
			case "CancelOK_BtnOk":
				// Issues a code with ISSUES, then uploads with DATA_UPLOAD; only when both succeed
				// is the app marked DURING and the cancel/reset page shown with the id and code.
				API.TakeOver(
					( API.Result result, JsonData data ) =>
					{
						if( result == API.Result.SUCCESS )
						{
							API.TakeOver(
								( API.Result result2, JsonData data2 ) =>
								{
									if( result2 == API.Result.SUCCESS )
									{
										AppDirector.Instance.takeOverState = AppDirector.TakeOverState.DURING;
										ChangeDialog( ViewType.CANCEL_RESET, true, _SetWindowTextOfCancelReset );
									}
								},
								API.TakeOverType.DATA_UPLOAD
							);
						}
					},
					API.TakeOverType.ISSUES
				);
				break;

			case "CancelReset_BtnCancel":
				ChangeDialog( ViewType.NO_YES );
				break;
			case "CancelReset_BtnReset":
				_ExecReset();
				ChangeDialog( ViewType.NONE1 );
				break;

			case "CancelSend_BtnCancel":
				ChangeDialog( ViewType.SECRET_CODE );
				break;
			case "CancelSend_BtnSend":
				// This return leaves the whole handler, not just the case.
				if( this._idInputObject == null ) return;
				if( this._codeInputObject == null ) return;

				UIInput idInput = this._idInputObject.GetComponent< UIInput >();
				_inputUserId = idInput.value;

				UIInput codeInput = this._codeInputObject.GetComponent< UIInput >();
				_inputSecretCode = codeInput.value;

				// Sends the typed code and id as a DATA_SEARCH request; on success the confirm
				// page is filled from API.takeOverInfo while it is hidden.
				API.TakeOver(
					( API.Result result, JsonData data ) =>
					{
						if( result == API.Result.SUCCESS )
						{
							ChangeDialog( ViewType.CANCEL_TAKEOVER, true, _SetWindowTextOfCancelTakeOver );
						}
					},
					API.TakeOverType.DATA_SEARCH,
					_inputSecretCode,
					_inputUserId
				);
				break;

			case "CancelTakeOver_BtnCancel":
				ChangeDialog( ViewType.CANCEL_SEND );
				break;
			case "CancelTakeOver_BtnTakeOver":
				// TAKE_OVER with code and id, then FINISH with the code; the NONE2 page appears
				// only if both succeed.
				API.TakeOver(
					( API.Result result1, JsonData data1 ) =>
					{
						if( result1 == API.Result.SUCCESS )
						{
							API.TakeOver(
								( API.Result result2, JsonData data2 ) =>
								{
									if( result2 == API.Result.SUCCESS )
									{
										ChangeDialog( ViewType.NONE2 );
									}
								},
								API.TakeOverType.FINISH,
								_inputSecretCode
							);
						}
					},
					API.TakeOverType.TAKE_OVER,
					_inputSecretCode,
					_inputUserId
				);
				break;

			case "NoYes_BtnNo":
				ChangeDialog( ViewType.CANCEL_RESET, true, _SetWindowTextOfCancelReset );
				break;
			case "NoYes_BtnYes":
				// CANCEL request; on success the local state returns to DEFAULT and the CLOSE page
				// is shown.
				API.TakeOver(
					( API.Result result, JsonData data ) =>
					{
						if( result == API.Result.SUCCESS )
						{
							AppDirector.Instance.takeOverState = AppDirector.TakeOverState.DEFAULT;
							ChangeDialog( ViewType.CLOSE );
						}
					},
					API.TakeOverType.CANCEL
				);
				break;

			case "Close_BtnClose":
				CloseWithFadeDown();
				break;
			}
		}

		public void OnChange( GameObject obj )
		{
		}

		#endregion

		#region Private methods

		void _ExecReset()
		{
			// すべて初期値になるので注意
			PlayerPrefs.DeleteAll();
		}

		/// <summary>
		/// Puts prompts into the input labels only when they are empty, so text already typed is
		/// kept; it runs as closedCallback, while the page is hidden.
		/// </summary>
		void _SetWIndowTextOfCancelSend()
		{
			UIInput idInput = this._idInputObject.GetComponent< UIInput >();
			if( idInput != null && idInput.label.text == string.Empty )
			{
				idInput.label.text = "ID入力";
			}

			UIInput codeInput = this._codeInputObject.GetComponent< UIInput >();
			if( codeInput != null && codeInput.label.text == string.Empty )
			{
				codeInput.label.text = "コード入力";
			}
		}

		/// <summary>
		/// Fills the CANCEL_RESET page from the stored user id (empty if never saved) and
		/// AppDirector's current secret code; for example, id 123 and code ABC give ユーザーID『123』 and
		/// 引継ぎコード『ABC』 on two lines.
		/// </summary>
		void _SetWindowTextOfCancelReset()
		{
			Transform textRoot = this._views[ 3 ].transform.Find( "Text1" );
			if( textRoot == null ) return;

			UILabel label = textRoot.GetComponent< UILabel >();
			if( label == null ) return;

			string uid = PlayerPrefs.GetString( "__User_ID__", string.Empty );
			label.text = "ユーザーID『{0}』\n引継ぎコード『{1}』";

			string code = AppDirector.Instance.secretCode;

			label.text = string.Format( label.text, uid, code );
		}

		/// <summary>
		/// Shows the searched account's nickname, rank and the sum of matsu and matsuFree; for
		/// example, 10 and 5 are shown as 15.
		/// </summary>
		void _SetWindowTextOfCancelTakeOver()
		{
			Transform textRoot = this._views[ 5 ].transform.Find( "Text2" );
			if( textRoot == null ) return;

			UILabel label = textRoot.GetComponent< UILabel >();
			if( label == null ) return;

			TakeOverInfo info = API.takeOverInfo;
			label.text = string.Format( "＊ニックネーム：{0}\n＊ランク：{1}\n＊松：{2}", info.nickname, info.level, info.matsu + info.matsuFree );
		}

		void _SetWindowCaution()
		{
			TakeOverCautionDialog.Open();
		}

		#endregion

		#region Static method

		/// <summary>
		/// 引き継ぎ画面を開く
		/// </summary>
		public static GameObject Open()
		{
			// Only a TakeOverView already in the scene is used; when none is found, nothing opens
			// and null is returned. The dialog fades up only from SetFirstView's callback.
			GameObject obj = GameObject.Find( "TakeOverView" );
			if( obj != null )
			{
				TakeOverView script = obj.GetComponent< TakeOverView >();
				script.SetFirstView( delegate()
				{
					script.ShowWithFadeUp( 0.4f, 1f );
				} );
			}

			return obj;
		}

		#endregion
	}
}
