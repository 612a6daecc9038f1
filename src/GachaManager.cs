/*
 * Runs the gacha top screen. It shows the player's matsuCount and a downloaded banner, confirms a
 * 1-draw or 10-draw request, and hands the animation to GachaProdution. StartGacha shows the
 * loading overlay, sends API.ExecGacha and starts the production at once. The matching callback
 * later closes the overlay and passes the response to GetChara or GetCharas. An end click runs
 * TopBack, which resets the production, restores the top panel and refreshes the count. Initialize
 * must run before any click, since the handlers use TopObj and prodution.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework.Objects;
using Game.Scripts.Common;
using Game.Scripts.Common.AppDatastore.MasterData;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.GraphicAssetsplayer.OsomatsuGraphic;
using Game.Scripts.Common.Objects;
using Game.Scripts.Common.Objects.Dialog;
using LitJson;

public class GachaManager : MtSceneBase
{
    public enum GachaType { Single, Multiple }

    private GameObject TopObj;
    private UITexture bannerTex;
    private GachaProdution prodution;
    private LoadingAnim loading;
    /// <summary>
    /// Set by the confirm dialog just before StartGacha starts; StartGacha reads it to choose the
    /// request and the callback.
    /// </summary>
    private GachaType type;
    /// <summary>
    /// Makes the end handlers run once per session: the first end click sets it, and only a
    /// successful draw response clears it.
    /// </summary>
    private bool isGachaEnd;

    public override void Start()
    {
        base.Start();
        // When the scene is entered directly, app setup and the full data load finish before
        // Initialize, since SetMatsu reads the player repository.
        if (isDirectStart)
        {
            SingletonMonoBehaviour<AppDirector>.Instance.Setup(delegate(int result)
			{
				API.GetAllData(delegate()
				{
					Initialize();
				});
			});
        }
        else
        {
            Initialize();
        }
    }

    public override bool Initialize()
    {
        // If the base setup fails, nothing is looked up and the method returns false.
        if( !base.Initialize() )
        {
            return false;
        }

        TopObj = GameObject.Find("Panel_Top");
        bannerTex = TopObj.transform.Find("BannerTexture").GetComponent<UITexture>();

        prodution = GameObject.Find("ProdutionRoot").GetComponent<GachaProdution>();
        // Init caches and hides the production panels, so it must run before SetProdution or the
        // callbacks use them.
        prodution.Init();

        SetMatsu();
        StartCoroutine(SetBanner());

        return true;
    }

    private void _OnSetuped(int result)
	{
		if (result == 0)
		{
			SetMatsu ();
		}
	}

    public void OnClickEvent( GameObject obj )
    {
        Debug.Log(obj.name);
        switch( obj.name )
        {
            case "1ContinueBtn":
				// The draw is offered only with at least 5; otherwise a dialog offers the buy
				// screen. The count is checked at click time, not again when the dialog returns
				// OK.
				if (Singleton<PlayerRepositories>.Instance.matsuCount >= 5) {
					CommonDialog.Open(DialogType.SIZE_S_OC, "松を5消費して\nガチャを1回ひきますか？", delegate(DialogResult result) {
						if(result == DialogResult.OK)
						{
							type = GachaType.Single;
							StartCoroutine (StartGacha());
						}
					} );
				} else {
					CommonDialog.Open(DialogType.SIZE_S_OC, "松が不足しています。\n購入しますか？", delegate(DialogResult result) {
						if (result == DialogResult.OK)
						{
							_OpenBuyMatsuDialog ();
						}
					} );
				}
                break;
            case "10ContinueBtn":
				// Same flow as the single draw, with a threshold of 50 and GachaType.Multiple.
				if (Singleton<PlayerRepositories>.Instance.matsuCount >= 50) {
					CommonDialog.Open(DialogType.SIZE_S_OC, "松を50消費して\nガチャを10回ひきますか？", delegate(DialogResult result) {
						if(result == DialogResult.OK)
						{
							type = GachaType.Multiple;
							StartCoroutine (StartGacha());
						}
					} );
				} else {
					CommonDialog.Open(DialogType.SIZE_S_OC, "松が不足しています。\n購入しますか？", delegate(DialogResult result) {
						if (result == DialogResult.OK)
						{
							_OpenBuyMatsuDialog ();
						}
					} );
				}
                break;
            case "TouchEnd":
            case "EndBtn":
                if( isGachaEnd )
                {
                    return;
                }
                isGachaEnd = true;
                // Disabling the clicked collider also blocks repeat taps while TopBack runs.
                obj.collider.enabled = false;
                StartCoroutine(TopBack());
                break;
            case "GachaDetialBtn":
                Singleton<PluginManager>.Instance.ShowWebView(URL.GACHA_DETAILS_URL);
                break;
        }
    }

    IEnumerator SetBanner()
    {
        WWW www = new WWW(URL.GACHA_BANNER_URL);
        yield return www;

        // The texture is applied only after the download finishes, and MakePixelPerfect sizes the
        // widget to it.
        bannerTex.mainTexture = www.texture;
        bannerTex.MakePixelPerfect();
    }

    private void SetMatsu()
    {
        // Caps the shown value: a count of 12000 displays as 9999, while 250 displays unchanged.
        int matsuRank = Singleton<PlayerRepositories>.Instance.matsuCount > 9999 ? 9999 : Singleton<PlayerRepositories>.Instance.matsuCount;

        UILabel tlabel = TopObj.transform.Find("MatsuLabel").GetComponent<UILabel>();
        tlabel.text = "松所持数：" + matsuRank;
    }

    private void _OpenBuyMatsuDialog()
    {
        Debug.Log("松購入画面オープン処理");
        BuyMatsuDialog.Open(null);
    }

    private System.Collections.IEnumerator StartGacha()
    {
        SingletonMonoBehaviour<SceneLoadManager>.Instance.SetLoading(LoadingAnim.Type.Load);
        SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(true);
        // The request goes out after this 5-second wait. The production panel is shown as soon as
        // ExecGacha returns, without waiting for the response; the callback supplies the results
        // later.
        yield return new WaitForSeconds(5f);
        if (type == GachaType.Single)
        {
            API.ExecGacha(new API.ResponseCallback(CallBackSingle), API.ExecGachaType.USE_MATSU, 5);
        }
        else
        {
            API.ExecGacha(new API.ResponseCallback(CallBackMultiple), API.ExecGachaType.USE_MATSU_10, 50);
        }

        TopObj.SetActive(false);
        prodution.SetProdution();
        yield return null;
    }

    private void CallBackSingle(API.Result result, JsonData data)
    {
        // On success the header shows matsuCountForView, the overlay closes and the production
        // receives the result. On failure the production is reset and the top panel returns.
        if (result == API.Result.OK)
        {
            HeaderFooterManager.Instance.SetMatsuLabelText(Singleton<PlayerRepositories>.Instance.matsuCountForView);

            SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading(LoadingAnim.Type.Load);
            SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
            prodution.GetChara(data);
            isGachaEnd = false;
        }
        else
        {
            prodution.EndGacha();
            TopObj.SetActive(true);
            SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading(LoadingAnim.Type.Load);
            SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
        }
    }

    private void CallBackMultiple(API.Result result, JsonData data)
    {
        if (result == API.Result.OK)
        {
            HeaderFooterManager.Instance.SetMatsuLabelText(Singleton<PlayerRepositories>.Instance.matsuCountForView);

            SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading(LoadingAnim.Type.Load);
            SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
            prodution.GetCharas(data);
            isGachaEnd = false;
        }
        else
        {
            prodution.EndGacha();
            TopObj.SetActive(true);
            SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading(LoadingAnim.Type.Load);
            SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
        }
    }

    private System.Collections.IEnumerator TopBack()
    {
        // Keeps the overlay up around the reset: 3 seconds, then the top panel, the production
        // reset and the count refresh, then 1 more second. The header here takes matsuCount, not
        // matsuCountForView.
        SingletonMonoBehaviour<SceneLoadManager>.Instance.SetLoading(LoadingAnim.Type.Load);
        SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(true);
        yield return new WaitForSeconds(3f);
        TopObj.SetActive(true);
        prodution.EndGacha();
        SetMatsu();
        yield return new WaitForSeconds(1f);

        SingletonMonoBehaviour<SceneLoadManager>.Instance.EndLoading(LoadingAnim.Type.Load);
        SingletonMonoBehaviour<SceneLoadManager>.Instance.colliderObjcet.SetActive(false);
        HeaderFooterManager.Instance.SetMatsuLabelText(Singleton<PlayerRepositories>.Instance.matsuCount);
    }
}
