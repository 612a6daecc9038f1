/*
 * Plays the gacha animation and result screens for one session. GachaManager calls Init once,
 * SetProdution to show the production panel, and then GetChara or GetCharas with the server
 * response. Those two methods fill the shared per-draw state and enable the tap button. Tapping
 * ButtonTap starts GachaControll, which polls movie clip labels and sets each ball clip to a frame
 * taken from its production value. It then runs GachaResult once per draw. OkBtn and Touch clicks
 * set touchFlag to move from one result to the next, and EndGacha restores every panel and counter
 * for the next session.
 */
using System.Collections;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using UnityEngine;
using Framework.Base;
using Framework.Objects;
using Game.Scripts.Common.AppDatastore.MasterData;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.GraphicAssetsplayer.OsomatsuGraphic;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common.Objects.Dialog;
using LitJson;
using System.Collections.Generic;

public class GachaProdution : MonoBehaviourBase
{
    //アニメーションクリップ
    [SerializeField]
    private MovieClipBehaviour movie;
    [SerializeField]
    private MovieClipBehaviour movieTelop;
    [SerializeField]
    private MovieClipBehaviour movieBack;
    [SerializeField]
    private UITweener twWhite;

    [SerializeField]
    private Texture[] bgTexture;

    [SerializeField]
    private Texture[] resultBgTexture;

    [SerializeField]
    private UISprite ticket;
    [SerializeField]
    private UISprite tapSprite;


    [SerializeField]
    private UITexture backGround;
    [SerializeField]
    private UITexture resultBackGround;

    private JsonData charaData;

    private OsomatsuData osomatsu;
    private List<OsomatsuData> osomatsus;

    private GameObject charaObj;
    
    private GameObject ProdutionObj;
    private GameObject ResultObj;
    private GameObject ItemObj;
    private GameObject ColliderObj;

    private GameObject OKBtn;
    private GameObject EndBtn;
    private GameObject TouchObj;

    /// <summary>
    /// Set by OkBtn or Touch clicks and cleared by GachaResult after waiting on it, so one tap
    /// advances one result.
    /// </summary>
    private bool touchFlag;

    /// <summary>
    /// True for a 10-draw session. GetCharas sets it and only EndGacha clears it.
    /// </summary>
    private bool gachaSuccession;

    /// <summary>
    /// Index of the result being shown, 0 to 9 in a 10-draw. It also indexes ticketCounts, so a
    /// single draw reads entry 0.
    /// </summary>
    private int gachaCount;

    private List<int> ticketCounts = new List<int>();

    /// <summary>
    /// Production value per draw, used directly as a frame number on ball clips. A 10-draw fills
    /// all ten slots; a single draw uses slot 0.
    /// </summary>
    private int[] prodution = new int[10];

    private enum RankNum
    {
        Rare,
        SuperRare,
        UltraSuperRare
    }

    /// <summary>
    /// Finds child panels and buttons by name, caches them and hides them. The other methods use
    /// these references, so this runs first.
    /// </summary>
    public void Init()
    {
        ProdutionObj = transform.Find("Panel_Prodution").gameObject;
        ProdutionObj.SetActive(false);
        ResultObj = transform.Find("Panel_Result").gameObject;
        OKBtn = ResultObj.transform.Find("OkBtn").gameObject;
        OKBtn.SetActive(false);
        EndBtn = ResultObj.transform.Find("EndBtn").gameObject;
        EndBtn.SetActive(false);
        ResultObj.SetActive(false);
        ItemObj = transform.Find("Panel_GachaItem").gameObject;
        ColliderObj = transform.Find("ColliderCamera").gameObject;
        ColliderObj.SetActive(false);
        TouchObj = ProdutionObj.transform.Find("ButtonTap").gameObject;

        backGround.gameObject.SetActive(false);
        resultBackGround.gameObject.SetActive(false);
        ItemObj.SetActive(false);
        twWhite.gameObject.SetActive(false);
    }

    //演出 開始
    public void SetProdution()
    {
        ProdutionObj.SetActive(true);
        backGround.gameObject.SetActive(true);
        resultBackGround.gameObject.SetActive(false);

        // Frame 1 holds the clip still until ButtonTap plays Action1.
        movie.movieClip.gotoAndStop(1);

        backGround.mainTexture = bgTexture[0];
    }

    public void GetChara(JsonData data)
    {
        SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(13, true);

        ticketCounts = new List<int>();
        // character_id and production are cast to string before parsing, so they must arrive as
        // JSON strings. ticketCount goes through ToString and may be a number or a string.
        osomatsu = Singleton<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(int.Parse((string)data["result"][0]["character_id"]));

        prodution[0] = int.Parse((string)data["result"][0]["production"]);
        ticketCounts.Add(int.Parse(data["result"][0]["ticketCount"].ToString()));

        backGround.mainTexture = bgTexture[0];
        // Only a production value above 1 can switch the background. Random.Range with ints
        // returns 0 to 99, so rand <= 30 passes for 31 of the 100 values.
        if (prodution[0] > 1)
        {
            int rand = Random.Range(0, 100);
            if (rand <= 30)
            {
                backGround.mainTexture = bgTexture[1];
            }
        }
        
        backGround.MakePixelPerfect();
        TouchObj.SetActive(true);
        // The tap button and collider camera turn on only here, so the animation can start only
        // after the response has arrived.
        ColliderObj.SetActive(true);
    }
    
    public void GetCharas(JsonData data)
    {
        SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(13, true);
        osomatsus = new List<OsomatsuData>();
        ticketCounts = new List<int>();
        Debug.Log(data.ToJson());
        int tProdution = 0;
        // Fills one slot per result and keeps the highest production value. For values 1, 1 and 3,
        // the maximum 3 drives the same background roll as a single draw.
        for (int i = 0; i < data["result"].Count; i++)
        {
            osomatsus.Add(Singleton<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(int.Parse((string)data["result"][i]["character_id"])));

            ticketCounts.Add(int.Parse(data["result"][i]["ticketCount"].ToString()));

            prodution[i] = int.Parse((string)data["result"][i]["production"]);
            Debug.Log("Prodution["+ i +"] :: " + prodution[i]);
            if(tProdution < prodution[i])
            {
                tProdution = prodution[i];
            }
        }
        
        backGround.mainTexture = bgTexture[0];
        if (tProdution > 1)
        {
            int rand = Random.Range(0, 100);
            if (rand <= 30)
            {
                backGround.mainTexture = bgTexture[1];
            }
        }

        backGround.MakePixelPerfect();

        gachaSuccession = true;
        TouchObj.SetActive(true);
        ColliderObj.SetActive(true);
    }

    public void OnClickEvent(GameObject obj)
    {
        switch (obj.name)
        {
            case "ButtonTap":
                // ButtonTap hides itself first, so each tap starts Action1 and GachaControll only
                // once.
                TouchObj.SetActive(false);

                SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(4);
                movie.movieClip.gotoAndPlay("Action1");
                StartCoroutine(GachaControll());
                break;
            case "OkBtn":
            case "Touch":
                SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(4);
                touchFlag = true;
                // Hiding ItemObj clears the ticket overlay before the waiting GachaResult moves
                // on.
                ItemObj.SetActive(false);
                break;
        }
    }

    //演出処理 [ボール演出 → 玉の色決定演出 → 落下演出]
    IEnumerator GachaControll()
    {
        //ボールの色演出 出現して停止するまで待機
        while (movie.movieClip.currentLabel != "BallColorSelect1")
        {
            // Each wait polls currentLabel once per frame and moves on only when the clip reaches
            // that exact label.
            yield return null;
        }

        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(45);

        Debug.Log(movie.movieClip.getChildByName("Ball01").name);


        //ボールの色のフレームを決める
        MovieClip Ball = movie.movieClip.getChildByName("Ball01") as MovieClip;
        if (gachaSuccession)
        {
            // In a 10-draw the first ball shows slot 9, and Ball02 to Ball10 later take slots 0 to
            // 8; a single draw uses slot 0.
            Ball.gotoAndStop(prodution[9]);
        }
        else
        {
            Ball.gotoAndStop(prodution[0]);
        }

        //ボールの色演出終了まで待機
        while (movie.movieClip.currentLabel != "Action1_end")
        {
            yield return null;
        }
 

        //続けてガチャ演出
        if (gachaSuccession)
        {
            //玉の色演出 出現して停止するまで待機
            while (movie.movieClip.currentLabel != "BallColorSelect2")
            {
                // The multi path makes no jump here, so it relies on the clip playing on from
                // Action1_end through BallColorSelect2 to Out_end.
                yield return null;
            }

            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(46);

            MovieClip[] Balls = new MovieClip[9];
            for (int i = 8; i > -1; --i)
            {
                // Names are two-digit: i = 0 gives Ball02 and i = 8 gives Ball10.
                Balls[i] = movie.movieClip.getChildByName("Ball" + (i + 2).ToString("00")) as MovieClip;
                Balls[i].gotoAndStop(prodution[i]);
            }

            //玉の色演出終了まで待機
            while (movie.movieClip.currentLabel != "Out_end")
            {
                yield return null;
            }

            //落下演出
            movie.movieClip.gotoAndPlay("Fall2");
            // Texture slot 2 is the background for the falling part in both paths.
            backGround.mainTexture = bgTexture[2];


            //玉の色演出 出現して停止するまで待機
            while (movie.movieClip.currentLabel != "BallColorSelect4")
            {
                yield return null;
            }

            Debug.Log(movie.movieClip.numChildren);

            MovieClip FallBall01 = movie.movieClip.getChildByName("Ball01") as MovieClip;
            FallBall01.gotoAndStop(prodution[9]);

            MovieClip[] FallBall = new MovieClip[9];
            for (int i = 8; i > -1; --i)
            {
                FallBall[i] = movie.movieClip.getChildByName("Ball" + (i + 2).ToString("00")) as MovieClip;
                // Balls that are not present in the clip at this label are skipped.
                if (FallBall[i] != null)
                {
                    FallBall[i].gotoAndStop(prodution[i]);
                }
            }

            //落下演出終了まで待機
            while (movie.movieClip.currentLabel != "Fall2_end")
            {
                yield return null;
            }
        }
        else
        {
            //ガチャ演出
            movie.movieClip.gotoAndPlay("Out");
            //玉の色演出終了まで待機
            while (movie.movieClip.currentLabel != "Out_end")
            {
                yield return null;
            }

            //落下演出
            movie.movieClip.gotoAndPlay("Fall1");
            backGround.mainTexture = bgTexture[2];

            //玉の色演出 出現して停止するまで待機
            while (movie.movieClip.currentLabel != "BallColorSelect3")
            {
                yield return null;
            }
            // A single draw shows its result on the clip named FallBall rather than on the
            // numbered balls.
            MovieClip FallBall = movie.movieClip.getChildByName("FallBall") as MovieClip;
            FallBall.gotoAndStop(prodution[0]);
            //落下演出終了まで待機
            while (movie.movieClip.currentLabel != "Fall1_end")
            {
                yield return null;
            }
        }

        // The result panel and the white flash turn on first; the production panel is hidden half
        // a second later.
        ResultObj.SetActive(true);
        twWhite.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        ProdutionObj.SetActive(false);

        if (gachaSuccession)
        {
            // A 10-draw starts from the first character, and GachaResult walks through the rest
            // itself.
            yield return StartCoroutine(GachaResult(osomatsus[0]));
        }
        else
        {
            yield return StartCoroutine(GachaResult(osomatsu));
        }

    }

    //ガチャ結果演出　スキップボタンで次にしめす場所に行く
    IEnumerator GachaResult(OsomatsuData info)
    {
        // Shows one result: rarity-based clips and background, then the character, a sound, the
        // name, and the ticket overlay or OKBtn.
        resultBackGround.gameObject.SetActive(true);
        twWhite.ResetToBeginning();
        movieBack.movieClip.gotoAndStop(1);

        OKBtn.SetActive(false);
        EndBtn.SetActive(false);


        GameObject container = ResultObj.transform.Find("Chara").gameObject;
        UILabel charaName = ResultObj.transform.Find("Label").GetComponent<UILabel>();

        OsomatsuData data = Singleton<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(info.characterId);

        string crtLabel = string.Empty;
        charaName.text = string.Empty;
        int index = 0;
        // Rarity 2, 3 and 4 pick Display1, Display2 and Display3 and result backgrounds 0, 1 and
        // 2. Any other rarity keeps index 0 and leaves crtLabel empty.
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
        else if(data.rarity == 4)
        {
            index = 2;
            movieBack.movieClip.gotoAndPlay("Display3");
            movieTelop.movieClip.gotoAndPlay("Display3");
            crtLabel = "Display3_end";
        }
        resultBackGround.mainTexture = resultBgTexture[index];
        resultBackGround.MakePixelPerfect();

        twWhite.Play();

        Debug.Log("課金処理 ログ 1");
        yield return new WaitForSeconds(1f);
        // The character appears one second after the flash starts, under the Chara container, on
        // the FlashDialog layer with render queue 3500.
        charaObj = CharaAnimation.Create(info.characterId, container.transform);
        charaObj.layer = LayerMask.NameToLayer("FlashDialog");
        charaObj.GetComponent<CharaAnimation>().rqueue = 3500;

        Debug.Log("課金処理 ログ 2");

        yield return new WaitForSeconds(0.5f);
        // Rarity 2 plays sound 42, rarity 3 plays 43, and every other rarity plays 44.
        if(data.rarity == 2)
        {
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(42);
        }
        else if (data.rarity == 3)
        {
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(43);
        }
        else {
            SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(44);
        }


        Debug.Log("課金処理 ログ 3");
        yield return new WaitForSeconds(0.7f);
        charaName.text = data.name;
        charaName.MakePixelPerfect();
        Debug.Log("課金処理 ログ 4");
        while (movieTelop.movieClip.currentLabel != crtLabel)
        {
            yield return null;
        }

        Debug.Log("課金処理 ログ 5");
        // Records whether the ticket overlay was shown for this result; a ticket count of 0 shows
        // OKBtn instead.
        bool ticket_flg = false;

        //オソ松チケットが0の場合チケット演出無し
        if (ticketCounts[gachaCount] > 0)
        {
            ItemObj.SetActive(true);
            ItemObj.transform.Find("Touch").gameObject.SetActive(false);
            ItemObj.transform.Find("TouchEnd").gameObject.SetActive(false);
            // The sprite name carries the count: 3 tickets select 04_gacha_telop_3.
            ticket.spriteName = "04_gacha_telop_" + ticketCounts[gachaCount];
            ticket.MakePixelPerfect();

            tapSprite.gameObject.SetActive(false);
            ItemObj.GetComponentsInChildren<UITweener>()[0].ResetToBeginning();
            ItemObj.GetComponentsInChildren<UITweener>()[1].ResetToBeginning();
            ItemObj.GetComponentsInChildren<UITweener>()[2].ResetToBeginning();
            ItemObj.GetComponentsInChildren<UITweener>()[0].Play();
            ItemObj.GetComponentsInChildren<UITweener>()[1].Play();
            ItemObj.GetComponentsInChildren<UITweener>()[2].Play();

            Debug.Log("課金処理 ログ 6");
            // Waits, in order, until each of the first three tweeners under ItemObj reports
            // enabled.
            while (!ItemObj.GetComponentsInChildren<UITweener>()[0].enabled)
            {
                yield return null;
            }

            Debug.Log("課金処理 ログ 7");
            while (!ItemObj.GetComponentsInChildren<UITweener>()[1].enabled)
            {
                yield return null;
            }

            Debug.Log("課金処理 ログ 8");
            while (!ItemObj.GetComponentsInChildren<UITweener>()[2].enabled)
            {
                yield return null;
            }

            Debug.Log("課金処理 ログ 9");
            tapSprite.gameObject.SetActive(true);
            tapSprite.alpha = 0f;
            tapSprite.GetComponent<TweenAlpha>().from = 0f;
            tapSprite.GetComponent<TweenAlpha>().to = 1f;
            tapSprite.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
            tapSprite.GetComponent<TweenAlpha>().Play();
            tapSprite.GetComponent<TweenAlpha>().ResetToBeginning();

            Debug.Log("課金処理 ログ 10");
            yield return new WaitForSeconds(2f);
            Debug.Log("課金処理 ログ 11");
            //タップボタン
            if (gachaSuccession)
            {
                // In a 10-draw, result 9 offers TouchEnd and the earlier results offer Touch. A
                // single draw always offers TouchEnd with its collider on.
                if(gachaCount == 9)
                {
                    ItemObj.transform.Find("TouchEnd").gameObject.SetActive(true);
                }
                else { 
                    ItemObj.transform.Find("Touch").gameObject.SetActive(true);
                }
            }
            else
            {
                ItemObj.transform.Find("TouchEnd").gameObject.SetActive(true);
                ItemObj.transform.Find("TouchEnd").collider.enabled = true;
            }

            ticket_flg = true;
        }
        else
        {
            Debug.Log("課金処理 ログ 12");
            OKBtn.SetActive(true);
        }
        Debug.Log("GachaCount :: " + gachaCount);
        Debug.Log("課金処理 ログ 13");
        // Only 10-draw results before the last one wait for touchFlag here. A single draw has
        // gachaCount 0, so both halves of the test are false and it does not wait.
        if(gachaSuccession && gachaCount < 9 || !gachaSuccession && gachaCount >= 9 && ticket_flg)
        {
            Debug.Log("課金処理 ログ 14");
            while (!touchFlag)
            {
                yield return null;
            }
            Debug.Log("課金処理 ログ 15");
            touchFlag = false;
        }
        else
        {
            Debug.Log("課金処理 ログ 16");
        }
        Debug.Log("課金処理 ログ 17");
        if (gachaSuccession && gachaCount < 9)
        {
            // Advances by recursion: each level increments gachaCount, destroys the current
            // character and runs GachaResult for the next one. The tenth call therefore runs with
            // gachaCount 9.
            gachaCount++;
            Destroy(charaObj);
            Debug.Log("課金処理 ログ 18");
            yield return StartCoroutine(GachaResult(osomatsus[gachaCount]));
            Debug.Log("課金処理 ログ 19");
        }

        // gachaCount is shared, so after the nested calls return every outer call also sees 9
        // here. Each call re-enables TouchEnd if its own result had tickets.
        if (gachaSuccession && gachaCount == 9 && ticket_flg)
        {
            ItemObj.transform.Find("TouchEnd").gameObject.SetActive(true);
            ItemObj.transform.Find("TouchEnd").collider.enabled = true;
        }

        OKBtn.SetActive(false);
        // Every call ends by showing EndBtn with its collider on, giving the way out of the result
        // screen.
        EndBtn.SetActive(true);
        EndBtn.collider.enabled = true;
        Debug.Log("課金処理 ログ 20");
        yield return null;
        Debug.Log("課金処理 ログ 21");
    }

    public void EndGacha()
    {
        // Clears loaded objects, switches to BGM 2, hides both backgrounds and all panels, and
        // destroys the character. It zeroes gachaCount and gachaSuccession and rewinds both result
        // clips, so the next session starts from its first result.
        ResourcseLoader.ClearObject();
        SingletonMonoBehaviour<CommonBGM>.Instance.ChangeBGM(2, true);
        backGround.gameObject.SetActive(false);
        resultBackGround.gameObject.SetActive(false);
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
    }
}
