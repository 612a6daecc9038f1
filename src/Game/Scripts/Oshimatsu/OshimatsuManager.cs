/*
 * Drives the character selection scene. Initialize preloads the animations, the detail dialog
 * template, the list item prefab and the voices. It also refreshes the detail panel and builds the
 * list, and it calls finishInitialize only after both voice loads complete. OnClickEvent receives
 * clicks from the banner buttons and the list items, and either pages the list or opens the detail
 * dialog.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Framework.Objects;

using Game.Scripts.Common.Global;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common;
using Game.Scripts.Common.Objects;
using Framework.Utils;
using Framework.Base;


namespace Game.Scripts.Oshimatsu
{
	public class OshimatsuManager : MtSceneBase
	{
		[SerializeField]
		protected 	GameObject _oshimatsuDetail;
		[SerializeField]
		protected 	GameObject _osomatsuList;
		[SerializeField]
		protected 	GameObject	_osomatsuDetailDialog;

	#region / UnityのCallback .

		public override void Start()
		{
			base.Start();

			// The returned bool is ignored here; a false from the base only skips this scene's
			// setup.
			Initialize();
		}

		public override bool Initialize()
		{
			if( ! base.Initialize() )
			{
				return false;
			}

			// アイコン画像をプリロードする
			List<int> characterIds = new List<int>();
			List<OsomatsuInfo> list = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOshomtsuInfo();

			// Only enabled characters have their animations preloaded.
			for( int i = list.Count, l = 0; l < i; l++ )
			{
				if( list[l].enabled ) characterIds.Add( list[l].characterId );
			}

			CharaAnimation.Preload( characterIds );

			// ダイアログをプリロード
			OshimatsuDetailDialog.PreloadOriginalData();

			// プレハブをロード
			ResourcseLoader.LoadObject( "Oshimatsu/OsomatsuListItem", typeof(GameObject) );

			if( _oshimatsuDetail == null ) _oshimatsuDetail = GameObject.Find( "OsomatsuDetails" );
			// Refreshes the detail panel; if no OsomatsuDetails object was found, this does
			// nothing.
			UpdateOshimatsuDetail();

			if( _osomatsuList == null ) _osomatsuList = GameObject.Find( "OsomatsuList" );
			_osomatsuList.GetComponent<OshimatsuList>().Setup( this );

			// 音声をプリロード
			AppSound.SetupOshimatsuVoices( (string name1) => {
				AppSound.SetupOshimatsuIndividualVoices( 
					new int[] { 1100, 2100, 3100, 4100, 5100, 6100}, (string name2) => {
					// 初期化終了
					finishInitialize();
				});
			} );
			return true;
		}

		public override void Update()
		{
			base.Update();
		}

		public virtual void OnClickEvent( GameObject obj )
		{
			// userActionLogのリセット
			AppDirector.Instance.ResetTimeForLeaveVoice();
			
			if( obj != null )
			{
				string name = obj.gameObject.name;

				switch( name )
				{
					case "BtnBannerPrev":
						_osomatsuList.GetComponent<OshimatsuList>().PagePrev();
						break;
					case "BtnBannerNext":
						_osomatsuList.GetComponent<OshimatsuList>().PageNext();
						break;
					default:

						// Any other name containing OsomatsuListItem is treated as a list item and
						// must carry an OshimatsuListPageItem.
						if ( name.IndexOf( "OsomatsuListItem" ) != -1 )
						{
							var child = obj.GetComponent<OshimatsuListPageItem>();

							OshimatsuDetailDialog.Open( child.characterId );
						}
						
						break;
				}
			}
		}
		#endregion

		/// <summary>
		/// Also called by the detail dialog after the chosen character is saved.
		/// </summary>
		public void UpdateOshimatsuDetail ()
		{
			if( _oshimatsuDetail != null )
			{
				_oshimatsuDetail.GetComponent<OsomatsuDetails> ().SetParamater();
			}
		}
	}
}
