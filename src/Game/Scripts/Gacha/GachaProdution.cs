/*
 * Plays the gacha draw animation and then shows each drawn character in turn. Init must run first
 * to find the panels. A GetChara, GetTicketChara or GetCharas call loads the draw into osomatsu or
 * osomatsus, fills the per-draw ball frames in prodution and the per-draw ticket counts, and turns
 * on the tap button. A tap starts GachaControll, which waits on movie-clip frame labels to color
 * the balls and play the single or ten-draw fall, then hands off to GachaResult. GachaResult shows
 * one character and, for ten draws, calls itself for the next one through the shared gachaCount,
 * while EndGacha resets all shared state and panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.tweener;
using LitJson;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common.Global;
using Framework.Base;
using Framework.Utils;
using Framework.Objects;

namespace Game.Scripts.Gacha
{
	public class GachaProdution : MonoBehaviourBase
	{
		// アニメーション
		[SerializeField] MovieClipBehaviour movie;
		[SerializeField] MovieClipBehaviour movieTelop;
		[SerializeField] MovieClipBehaviour movieBack;

		// 白
		[SerializeField] UITweener twWhite;

		[SerializeField] Texture[] bgTexture;
		[SerializeField] Texture[] resultBgTexture;

		[SerializeField] UISprite ticket;
		[SerializeField] UISprite tapSprite;

		[SerializeField] UITexture backGround;
		[SerializeField] UITexture resultBackGround;

		// 演出データ
		JsonData charaData;

		// おそ松くん
		OsomatsuData osomatsu;
		/// <summary>
		/// Stays null until GetCharas fills it. It is read only when gachaSuccession is true, and
		/// only GetCharas sets that flag, so single draws never touch it.
		/// </summary>
		List<OsomatsuData> osomatsus = null;

		GameObject charaObj;

		/// おそ松くんパネル
		GameObject ProdutionObj;
		GameObject ResultObj;
		GameObject ItemObj;
		GameObject ColliderObj;
		GameObject OKBtn;
		GameObject EndBtn;
		GameObject TouchObj;

		/// <summary>
		/// Holds one entry per draw, indexed by gachaCount in GachaResult. A value above zero shows
		/// the ticket panel for that draw; zero shows the OK button instead.
		/// </summary>
		List<int> ticketCounts = new List<int>();

		// 色
		private int[] prodution = new int[10];

		/// <summary>
		/// OnClickEvent sets this on an OkBtn or Touch tap. GachaResult waits on it and clears it,
		/// so each result needs its own tap.
		/// </summary>
		private bool touchFlag = false;
		/// <summary>
		/// The character-load callback sets this, and GachaResult polls it before playing the
		/// reveal.
		/// </summary>
		private bool _animationLoaded = false;

		/// <summary>
		/// Selects the ten-draw path in both coroutines. Only GetCharas sets it, and only EndGacha
		/// clears it.
		/// </summary>
		private bool gachaSuccession = false;
		/// <summary>
		/// Index of the result currently shown, from 0 to 9. It is shared across the recursive
		/// GachaResult calls and reset to 0 by EndGacha.
		/// </summary>
		private int gachaCount = 0;

		enum RankNum
		{
			Rare,
			SuperRare,
			UltraSuperRare,
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Init()
		{
			// 部品取得
			this.ProdutionObj = transform.Find("Panel_Prodution").gameObject;
			// Every later method dereferences the objects found here, so Init must run first. All
			// panels and overlays start hidden.
			this.ProdutionObj.SetActive(false);

			this.ResultObj = transform.Find("Panel_Result").gameObject;
			this.OKBtn = this.ResultObj.transform.Find("OkBtn").gameObject;
			this.OKBtn.SetActive(false);
			this.EndBtn = this.ResultObj.transform.Find("EndBtn").gameObject;
			this.EndBtn.SetActive(false);
			this.ResultObj.SetActive(false);

			this.ItemObj = this.transform.Find("Panel_GachaItem").gameObject;
			this.ColliderObj = this.transform.Find("ColliderCamera").gameObject;
			this.ColliderObj.SetActive(false);

			this.TouchObj = ProdutionObj.transform.Find("ButtonTap").gameObject;

			this.backGround.gameObject.SetActive(false);
			this.resultBackGround.gameObject.SetActive(false);
			this.ItemObj.SetActive(false);
			this.twWhite.gameObject.SetActive(false);
		}

		public void SetProdution()
		{
			// Shows the production panel with the main clip held on frame 1 and the default
			// background.
			ProdutionObj.SetActive(true);
			this.backGround.gameObject.SetActive(true);
			this.resultBackGround.gameObject.SetActive(false);
			movie.movieClip.gotoAndStop(1);

			this.backGround.mainTexture = bgTexture[0];
		}

		/// <summary>
		/// キャラ表示.
		/// </summary>
		public void GetChara(JsonData data)
		{
			// Voice is disabled for the whole gacha; EndGacha sets the flag back to true.
			SingletonMonoBehaviour<AppDirector>.Instance.leaveVoiceEnabled = false;

			// The BGM is changed only when track 13 is not already playing, so back-to-back draws
			// do not restart it.
			if (SingletonMonoBehaviour<CommonBGM>.Instance.GetBGMNo() != 13)
			{
				SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(13, true);
			}

			// A fresh list for this draw; GachaResult reads it by gachaCount, starting at 0.
			ticketCounts = new List<int>();

			// おそ松くん情報取得.
			osomatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(int.Parse(((string)data["result"][0]["character_id"])));
			// The production value may arrive as a JSON string or a JSON number, and both are
			// turned into the int ball frame.
			if (data["result"][0]["production"].IsString)
			{
				prodution[0] = int.Parse(((string)data["result"][0]["production"]));
			}
			else
			{
				prodution[0] = ((int)data["result"][0]["production"]);
			}
			// Going through ToString lets ticketCount parse whether the JSON holds it as a string
			// or a number.
			ticketCounts.Add(int.Parse(data["result"][0]["ticketCount"].ToString()));

			this.backGround.mainTexture = bgTexture[0];

			if (prodution[0] > 1)
			{
				// Random.Range(0, 100) returns 0 to 99, and rand <= 30 accepts 31 of those values.
				// So about 31% of draws with production above 1 get bgTexture[1].
				int rand = Random.Range(0, 100);
				if (rand <= 30)
				{
					this.backGround.mainTexture = bgTexture[1];
				}
			}

			this.backGround.MakePixelPerfect();

			this.TouchObj.SetActive(true);
			ColliderObj.SetActive(true);
		}

		public void GetTicketChara(int characterId)
		{
			SingletonMonoBehaviour<AppDirector>.Instance.leaveVoiceEnabled = false;

			if (SingletonMonoBehaviour<CommonBGM>.Instance.GetBGMNo() != 13)
			{
				SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(13, true);
			}

			// おそ松くん情報取得.
			osomatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(characterId);

			this.backGround.mainTexture = bgTexture[0];

			this.backGround.MakePixelPerfect();

			// 演出ロジック ****************************************
			this.prodution[0] = osomatsu.rarity - 1;

			this.TouchObj.SetActive(true);
			ColliderObj.SetActive(true);

			// A zero count makes GachaResult show the OK button rather than the ticket panel. The
			// list is not recreated here, so the entry is appended to whatever it already holds.
			this.ticketCounts.Add(0);
		}

		public void GetCharas(JsonData data)
		{
			SingletonMonoBehaviour<AppDirector>.Instance.leaveVoiceEnabled = false;

			if (SingletonMonoBehaviour<CommonBGM>.Instance.GetBGMNo() != 13)
			{
				SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(13, true);
			}

			osomatsus = new List<OsomatsuData>();
			ticketCounts = new List<int>();
			// flg keeps the highest production value across all results, and that value drives the
			// same 31% background roll as a single draw.
			int flg = 0;

			for (int i = 0; i < data["result"].Count; i++)
			{
				// おそ松くん情報取得.
				osomatsus.Add(SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(int.Parse(((string)data["result"][i]["character_id"]))));
				ticketCounts.Add(int.Parse(data["result"][i]["ticketCount"].ToString()));
				// prodution is indexed by result position and has ten slots, so the response may
				// hold at most ten results. Unlike GetChara, this line accepts only string
				// production values.
				prodution[i] = int.Parse(((string)data["result"][i]["production"]));
				if (flg < prodution[i])
				{
					flg = prodution[i];
				}
			}

			this.backGround.mainTexture = bgTexture[0];

			if (flg > 1)
			{
				int rand = Random.Range(0, 100);
				if (rand <= 30)
				{
					this.backGround.mainTexture = bgTexture[1];
				}
			}

			this.backGround.MakePixelPerfect();

			gachaSuccession = true;

			this.TouchObj.SetActive(true);
			ColliderObj.SetActive(true);
		}

		public void OnClickEvent(GameObject obj)
		{
			switch (obj.name)
			{
				// Hiding the tap button before starting the coroutine keeps a second tap from
				// launching another GachaControll.
				case "ButtonTap":
					this.TouchObj.SetActive(false);
					SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
					movie.movieClip.gotoAndPlay("Action1");
					StartCoroutine(GachaControll());
					break;
				case "OkBtn":
				// OkBtn and Touch both release GachaResult's wait on touchFlag and hide the ticket
				// panel.
				case "Touch":
					SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_BTNPUSH);
					touchFlag = true;
					ItemObj.SetActive(false);
					break;
			}
		}

		/// <summary>
		/// Gachas the controll.
		/// </summary>		
		IEnumerator GachaControll()
		{
			// 玉が出る
			while (movie.movieClip.currentLabel != "BallColorSelect1")
				yield return null;
			// Each stage polls currentLabel once per frame until the clip reaches the named label,
			// so the label order inside the clip sets the pacing. At BallColorSelect1 the first
			// ball gets its color frame.
			SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GACHA01);
			MovieClip Ball = movie.movieClip.getChildByName("Ball01") as MovieClip;
			// Ball01 takes prodution[9] for ten draws and prodution[0] for a single draw.
			if (gachaSuccession)
			{
				Ball.gotoAndStop(prodution[9]);
			}
			else
			{
				Ball.gotoAndStop(prodution[0]);
			}

			//　ターゲットが出る
			while (movie.movieClip.currentLabel != "Action1_end")
				yield return null;

			if (gachaSuccession)
			{

				while (movie.movieClip.currentLabel != "BallColorSelect2")
					yield return null;
				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GACHA10);
				MovieClip[] Balls = new MovieClip[9];

				// Child names are built from the index: i = 0 gives "Ball02" through (i +
				// 2).ToString("00"), and i = 8 gives "Ball10". Each ball takes prodution[i].
				for (int i = 8; i > -1; i--)
				{
					Balls[i] = movie.movieClip.getChildByName("Ball" + (i + 2).ToString("00")) as MovieClip;
					Balls[i].gotoAndStop(prodution[i]);
				}

				while (movie.movieClip.currentLabel != "Out_end")
					yield return null;

				movie.movieClip.gotoAndPlay("Fall2");

				// Both paths switch the background to bgTexture[2] once the fall animation starts.
				backGround.mainTexture = bgTexture[2];

				while (movie.movieClip.currentLabel != "BallColorSelect4")
					yield return null;
				MovieClip FallBall01 = movie.movieClip.getChildByName("Ball01") as MovieClip;
				FallBall01.gotoAndStop(prodution[9]);

				MovieClip[] FallBall = new MovieClip[9];

				for (int i = 8; i > -1; i--)
				{
					FallBall[i] = movie.movieClip.getChildByName("Ball" + (i + 2).ToString("00")) as MovieClip;
					// Any ball not found in the clip at this label is skipped.
					if (FallBall[i] != null)
					{
						FallBall[i].gotoAndStop(prodution[i]);
					}
				}

				while (movie.movieClip.currentLabel != "Fall2_end")
					yield return null;
			}
			else
			{
				movie.movieClip.gotoAndPlay("Out");

				while (movie.movieClip.currentLabel != "Out_end")
					yield return null;

				movie.movieClip.gotoAndPlay("Fall1");

				backGround.mainTexture = bgTexture[2];

				while (movie.movieClip.currentLabel != "BallColorSelect3")
					yield return null;
				MovieClip FallBall = movie.movieClip.getChildByName("FallBall") as MovieClip;
				FallBall.gotoAndStop(prodution[0]);

				while (movie.movieClip.currentLabel != "Fall1_end")
					yield return null;

			}
			// The result panel and white overlay turn on first, and the production panel is hidden
			// only 0.5 s later.
			ResultObj.SetActive(true);
			twWhite.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.5f);
			ProdutionObj.SetActive(false);

			if (gachaSuccession)
			{

				// The ten-draw result starts with osomatsus[0], and GachaResult walks through the
				// rest by advancing gachaCount.
				yield return StartCoroutine(GachaResult(osomatsus[0]));
			}
			else
			{
				yield return StartCoroutine(GachaResult(osomatsu));
			}

		}

		/// <summary>
		/// Shows one character. It picks the background and telop by rarity, loads the character,
		/// plays the reveal, then shows either the ticket panel or the OK button. For ten draws it
		/// waits for a tap and yields on itself with the next entry.
		/// </summary>
		IEnumerator GachaResult(OsomatsuData info)
		{
			this.resultBackGround.gameObject.SetActive(true);
			twWhite.ResetToBeginning();

			movieBack.movieClip.gotoAndStop(1);

			OKBtn.SetActive(false);
			EndBtn.SetActive(false);
			GameObject container = ResultObj.transform.Find("Chara").gameObject;
			UILabel charaName = ResultObj.transform.Find("Label").GetComponent<UILabel>();

			// The character is looked up again by ID to get the rarity and name used below.
			OsomatsuData data = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(info.characterId);

			string crtLabel = string.Empty;

			charaName.text = string.Empty;

			int index = 0;

			// Only rarities 2-4 pick a display clip; any other value leaves index 0 and crtLabel
			// empty, so the wait on the telop label below is skipped.
			if (data.rarity == 2)
			{
				index = 0;
				movieBack.movieClip.gotoAndPlay("Display1");
				movieTelop.movieClip.gotoAndPlay("Display1");
				crtLabel = "Display1_end";

			}
			else if (data.rarity == 3)
			{
				index = 1;
				movieBack.movieClip.gotoAndPlay("Display2");
				movieTelop.movieClip.gotoAndPlay("Display2");
				crtLabel = "Display2_end";
			}
			else if (data.rarity == 4)
			{
				index = 2;
				movieBack.movieClip.gotoAndPlay("Display3");
				movieTelop.movieClip.gotoAndPlay("Display3");
				crtLabel = "Display3_end";
			}

			// Index comes from the rarity: 2 gives 0, 3 gives 1 and 4 gives 2, which selects the
			// result background.
			resultBackGround.mainTexture = resultBgTexture[index];
			resultBackGround.MakePixelPerfect();

			yield return new WaitForSeconds(1.0f);

			_animationLoaded = false;
			// The character is created with a callback. The callback switches it to Stop1 and sets
			// _animationLoaded, and the loop below waits for that. The flag is cleared just
			// before, so a value left from the previous character cannot skip the wait.
			charaObj = CharaAnimation.CreateWithExternalSwf(info.characterId, container.transform, (e, target) =>
			{
				charaObj.GetComponent<CharaAnimation>().ChangeAnimation("Stop1");
				_animationLoaded = true;
			});

			charaObj.layer = LayerMask.NameToLayer("FlashDialog");
			CharaAnimation templateOne = charaObj.GetComponent<CharaAnimation>();
			templateOne.rqueue = 3500;

			while (!_animationLoaded)
				yield return null;

			twWhite.Play();

			// Any rarity other than 2 or 3 plays the ultra-rare sound.
			if (data.rarity == 2)
			{
				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GACHARARE);
			}
			else if (data.rarity == 3)
			{
				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GACHASUPERRARE);
			}
			else
			{
				SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GACHAULTRARARE);
			}

			yield return new WaitForSeconds(0.7f);

			charaName.text = data.name;
			charaName.MakePixelPerfect();

			while (!string.IsNullOrEmpty(crtLabel) && movieTelop.movieClip.currentLabel != crtLabel)
				yield return null;

			bool ticket_flg = false;

			// Ticket counts are read by gachaCount, so the ten-draw path uses the count belonging
			// to the result on screen.
			if (this.ticketCounts[gachaCount] > 0)
			{
				ItemObj.SetActive(true);
				ItemObj.transform.Find("Touch").gameObject.SetActive(false);
				ItemObj.transform.Find("TouchEnd").gameObject.SetActive(false);
				// The sprite is chosen by count; for example, a count of 3 gives
				// "04_gacha_telop_3".
				ticket.spriteName = "04_gacha_telop_" + this.ticketCounts[gachaCount];
				ticket.MakePixelPerfect();
				tapSprite.gameObject.SetActive(false);
				ItemObj.GetComponentsInChildren<UITweener>()[0].ResetToBeginning();
				ItemObj.GetComponentsInChildren<UITweener>()[1].ResetToBeginning();
				ItemObj.GetComponentsInChildren<UITweener>()[2].ResetToBeginning();
				ItemObj.GetComponentsInChildren<UITweener>()[0].Play();
				ItemObj.GetComponentsInChildren<UITweener>()[1].Play();
				ItemObj.GetComponentsInChildren<UITweener>()[2].Play();
				// The first three tweeners under ItemObj are restarted above, and each is polled
				// here until it reports enabled.
				while (!ItemObj.GetComponentsInChildren<UITweener>()[0].enabled)
					yield return null;
				while (!ItemObj.GetComponentsInChildren<UITweener>()[1].enabled)
					yield return null;
				while (!ItemObj.GetComponentsInChildren<UITweener>()[2].enabled)
					yield return null;

				tapSprite.gameObject.SetActive(true);
				tapSprite.alpha = 0;
				tapSprite.GetComponent<TweenAlpha>().from = 0.0f;
				tapSprite.GetComponent<TweenAlpha>().to = 1.0f;
				tapSprite.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
				tapSprite.GetComponent<TweenAlpha>().Play();
				tapSprite.GetComponent<TweenAlpha>().ResetToBeginning();

				yield return new WaitForSeconds(2.0f);

				// In ten-draw mode, results before the tenth (gachaCount 9) show Touch and the
				// tenth shows TouchEnd. A single draw shows TouchEnd with its collider enabled.
				if (gachaSuccession)
				{
					if (gachaCount == 9)
					{
						ItemObj.transform.Find("TouchEnd").gameObject.SetActive(true);

					}
					else {
						ItemObj.transform.Find("Touch").gameObject.SetActive(true);
					}
				}
				else {
					ItemObj.transform.Find("TouchEnd").gameObject.SetActive(true);
					ItemObj.transform.Find("TouchEnd").collider.enabled = true;
				}
				ticket_flg = true;
			}
			else {
				OKBtn.SetActive(true);
			}

			// In ten-draw mode every result before the last waits here for touchFlag. Clearing the
			// flag afterwards makes the next result wait for a new tap.
			if ((gachaSuccession && gachaCount < 9) || (!gachaSuccession && gachaCount >= 9 && ticket_flg))
			{
				while (touchFlag == false)
					yield return null;
				touchFlag = false;
			}


			// Advances the shared gachaCount, destroys the current character and runs the next
			// result nested. When the nested call returns, this level still runs the closing steps
			// below.
			if (gachaSuccession && gachaCount < 9)
			{
				gachaCount++;
				Destroy(charaObj);

				yield return StartCoroutine(GachaResult(osomatsus[gachaCount]));
			}

			if (gachaSuccession && gachaCount == 9 && ticket_flg)
			{
				ItemObj.transform.Find("TouchEnd").gameObject.SetActive(true);
				ItemObj.transform.Find("TouchEnd").collider.enabled = true;
			}

			// The OK button is hidden and the End button is shown with its collider enabled.
			OKBtn.SetActive(false);
			EndBtn.SetActive(true);

			EndBtn.collider.enabled = true;

			yield return null;
		}

		public void EndGacha()
		{
			// Restores BGM 2 and clears gachaSuccession and gachaCount so the next Get call starts
			// from a single-draw state. It also hides every panel and sets leaveVoiceEnabled back
			// to true.
			ResourcseLoader.ClearObject();

			SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(2, true);
			this.backGround.gameObject.SetActive(false);
			this.resultBackGround.gameObject.SetActive(false);

			EndBtn.SetActive(false);
			EndBtn.SetActive(false);
			gachaSuccession = false;
			Destroy(charaObj);

			gachaCount = 0;
			movieTelop.movieClip.gotoAndStop(1);
			movieBack.movieClip.gotoAndStop(1);
			ProdutionObj.SetActive(false);
			ResultObj.SetActive(false);
			ItemObj.SetActive(false);
			ColliderObj.SetActive(false);
			twWhite.gameObject.SetActive(false);
			SingletonMonoBehaviour<AppDirector>.Instance.leaveVoiceEnabled = true;
		}

	}
}
