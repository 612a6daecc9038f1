/*
 * Runs the ticket character screen on top of OshimatsuManager's behaviour: it initialises the
 * gacha production, shows the ticket count and handles clicks after the base handler. Clicks on
 * exchange items ask for confirmation, then, if at least one ticket is held, log the exchange with
 * the server and update the local count from the result. Clicks on character items ask for
 * confirmation, call the change API and run a coroutine that plays the gacha production under a
 * loading overlay before refreshing the item and count. The end button runs a second coroutine
 * that ends the production. SetText redraws the ticket label after these flows.
 */
using System.Collections;

using UnityEngine;

using Framework.Objects;
using Framework.Objects.CommonView;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;

using Game.Scripts.Gacha;
using Game.Scripts.Oshimatsu;

namespace Game.Scripts.TicketCharacter
{
    public class TicketCharacterManager : OshimatsuManager
    {
		/// <summary>
		/// Gacha production; Start initialises it, _PlayGacha starts its show and _TopBack ends it.
		/// </summary>
		[SerializeField] private GachaProdution prodution;
		// Textオブジェクト
		[SerializeField] private UILabel _lblTicketChara;

        public override void Start()
		{
			// Base setup runs first, then the production is initialised, then the count label is
			// filled.
			base.Start ();
			prodution.Init ();
			SetText ();
        }

		// 更新
		public override void Update()
		{
			// Only defers to the base per-frame update.
			base.Update ();
		}

        // 通常クリック反応.
        public override void OnClickEvent(GameObject obj)
		{
			// The base handler sees every click first; the cases below add this screen's buttons.
			base.OnClickEvent (obj);

			// NULL以下.
			if (obj != null)
			{
				// ボタンの名前次第で呼び分けをしている.
				string _btnName = obj.gameObject.name;
				// Unmatched names fall to default, which tests the two item name substrings
				// separately, so a name containing both would run both flows.
				switch (_btnName)
				{
				// ガチャシーン選択へ
					case "BtnMenuBack":
						SceneLoadManager.Instance.LoadStart(SN_MENU);
                        break;
                    // ぷれぜんと画面へ戻る
					case "EndBtn":
						// The collider is turned off so the end button cannot start a second
						// _TopBack while the first runs; nothing here turns it back on.
						obj.collider.enabled = false;
						StartCoroutine(_TopBack());
						break;
                    // 各おそ松くんのメニュー.
					default:
                        //貰うぞー
                        if (_btnName.IndexOf("TicketMatsuListItem") != -1)
						{
							TicketCharacterListPageItem item = obj.GetComponent<TicketCharacterListPageItem> ();

							// item.characterId is already a multiple of ten, so this keeps the
							// base id, such as 120.
							int tmpCharaId = (item.characterId / 10) * 10;
							Debug.Log(tmpCharaId);

							OsomatsuData rData = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId (tmpCharaId);
							Debug.Log(rData.characterId);
							Debug.Log(rData.name);
                            
                            CommonDialog.Open(
								DialogType.SIZE_S_YN,
								"『松×5』個と\n交換しますか？",
								delegate( DialogResult actResult )
								{
								// Cancelling only refreshes the label.
								if (actResult != DialogResult.YES) {
										// キャンセル押下.
										SetText();
										return;
										}

									// はい押下
                                    if (Singleton<PlayerRepositories>.Instance.charaTicketCount > 0)
                                    {
                                        //チケットを消費
                                        API.AddUsedMatsuLog(delegate (API.Result result, LitJson.JsonData data)
                                        {
                                           
                                            // The request logs ADD_TICKET with a count of 5. Only
                                            // SUCCESS lowers the local ticket count by one and
                                            // reports delivery; ERROR shows a failure dialog; any
                                            // other result shows nothing but still refreshes the
                                            // labels below.
                                            if (result == API.Result.SUCCESS)
                                            {
                                                //通信がうまくいったとき   ->おそ松の所持数を減らす.
                                                Singleton<PlayerRepositories>.Instance.charaTicketCount--;

	                                                    CommonDialog.Open(
                                                        DialogType.SIZE_S_OK,
                                                        "『松×5』個を\nお届けしました",
                                                        delegate (DialogResult actResult2)
                                                        {
                                                        });
                                            }

                                            if (result == API.Result.ERROR)
                                            {
                                                //通信ができなかった時


                                                CommonDialog.Open(
                                                       DialogType.SIZE_S_OK,
                                                       "松の受け取りに失敗しました",
                                                       delegate (DialogResult actResult2)
                                                       {
                                                   });
                                            }
                                            // Runs for every result so the ticket label and the
                                            // header's matsu count show what the repository now
                                            // holds.
                                            SetText();
                                            HeaderFooterManager.Instance.SetMatsuLabelText(Singleton<PlayerRepositories>.Instance.matsuAllCountForView);
                                        }, API.MatsuLogType.ADD_TICKET, 5,true);
                                    }
                                    else
                                    {
                                        //チケットが足りなかった時
                                        CommonDialog.Open(
                                               DialogType.SIZE_S_OK,
                                               "チケットが足りません",
                                               delegate (DialogResult actResult2)
                                               {
                                                   SetText();
                                               });
                                    }
                                    // Refreshes the label once more at the end of the Yes branch,
                                    // whichever path it took.
                                    SetText();
								}
							);
						}
                        //飾るおそ松選択
						if (_btnName.IndexOf ("TicketCharacterListItem") != -1)
						{
							TicketCharacterListPageItem item = obj.GetComponent<TicketCharacterListPageItem> ();

							int tmpCharaId = (item.characterId / 10) * 10;
							Debug.Log(tmpCharaId);

							OsomatsuData rData = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId (tmpCharaId);
							Debug.Log(rData.characterId);
							Debug.Log(rData.name);

							CommonDialog.Open(
								DialogType.SIZE_S_YN,
								rData.name+ "を\n交換しますか？",
								delegate( DialogResult actResult )
								{
									// Unlike the exchange branch, cancelling here returns without
									// refreshing the label; Yes with no tickets shows a shortage
									// dialog.
									if (actResult != DialogResult.YES) {
                                        // キャンセル押下.
                                        return;
									}


									// はい押下
                                    if (Singleton<PlayerRepositories>.Instance.charaTicketCount > 0)
                                    {
                                        // With a ticket held, the selection voice plays, the
                                        // change request is sent and _PlayGacha runs the
                                        // production; this branch does not change the local ticket
                                        // count itself.
                                        AppSound.PlayVoiceForSelectCharacter(tmpCharaId);
										// API通信
										API.ExecChangeCharaTicket (tmpCharaId);
										StartCoroutine(_PlayGacha (tmpCharaId, item));
									}
                                    else
                                    {
                                        CommonDialog.Open(
                                            DialogType.SIZE_S_OK,
                                            "チケットが足りません。",
                                            delegate(DialogResult actResult2)
                                                {

                                                });
                                    }
                                });
						}
                        break;
                }
            }
        }

		/// <summary>
		/// Covers the screen with the loading animation and its blocking collider, waits a fixed
		/// four seconds, starts the production for the character, updates the tapped item's look
		/// and the count label, then removes the overlay.
		/// </summary>
		private IEnumerator _PlayGacha(int characterId, TicketCharacterListPageItem item)
		{
			SceneLoadManager.Instance.SetLoading(LoadingAnim.Type.Load);
			SceneLoadManager.Instance.colliderObjcet.SetActive(true);
			yield return( new WaitForSeconds( (float)4.0 ));

			//ガチャ演出開始
			prodution.SetProdution ();
			prodution.GetTicketChara(characterId);

			//リストの表示を切り替える
			item.UpdateChara();

            //カウント表示を更新する
            SetText();


            SceneLoadManager.Instance.EndLoading(LoadingAnim.Type.Load);
			SceneLoadManager.Instance.colliderObjcet.SetActive(false);
		}


		/// <summary>
		/// Same overlay pattern for the end button: three seconds before EndGacha, one more second
		/// before the overlay is removed and the header's matsu count is refreshed.
		/// </summary>
		private IEnumerator _TopBack()
		{
			SceneLoadManager.Instance.SetLoading(LoadingAnim.Type.Load);
			SceneLoadManager.Instance.colliderObjcet.SetActive(true);
			yield return( new WaitForSeconds( (float)3.0 ));

			prodution.EndGacha ();

			yield return( new WaitForSeconds( (float)1.0 ));

			SceneLoadManager.Instance.EndLoading(LoadingAnim.Type.Load);
			SceneLoadManager.Instance.colliderObjcet.SetActive(false);

			HeaderFooterManager.Instance.SetMatsuLabelText(Singleton<PlayerRepositories>.Instance.matsuAllCountForView);
		}

		private void SetText()
		{
            // Shows the repository's display count; a value of 3 reads x3枚.
            _lblTicketChara.text = string.Format("x{0}枚", Singleton<PlayerRepositories>.Instance.charaTicketCountForView);
        }
	}
}
