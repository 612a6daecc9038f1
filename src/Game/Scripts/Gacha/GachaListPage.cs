/*
 * Base behaviour for one gacha page. Setup stores the manager, the owning list and the master
 * entry, then calls the virtual SetupBanner and SetupConsumeItemLabel, which subclasses override.
 * The banner texture downloads asynchronously from _bannerUrl, and subclasses replace that URL
 * before calling the base SetupBanner. Here SetupConsumeItemLabel and OnClickEvent do nothing, and
 * the scroll view passed to Setup is not stored.
 */
using UnityEngine;

using Framework.Net;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Objects.Dialog;

using pumpkin.display;
using pumpkin.text;

namespace Game.Scripts.Gacha
{
    public class GachaListPage : Framework.Base.MonoBehaviourBase
    {
        /// <summary>
        /// Frame labels for the button MovieClips; FR_NAME_STEPX is a format string, so step 2
        /// gives "STEP2".
        /// </summary>
        protected const string FR_NAME_MATSU = "MATSU";
        protected const string FR_NAME_TICKET = "TICKET";
        protected const string FR_NAME_STEPX = "STEP{0}";

        // Manager
        protected GachaManager _manager;
        protected GachaList _gachaList;

        // バナー
        protected string _bannerUrl = Game.Scripts.Common.Global.URL.GACHA_BANNER_URL;
        protected UITexture _bannerTexture;

        // マスターデータ
        protected GachaListMst _gachaListMst;

        // ガチャボタンのMovieClip
        [SerializeField]
        protected Framework.Base.MovieClipBehaviourBase _gacha1Btn;
        [SerializeField]
        protected Framework.Base.MovieClipBehaviourBase _gacha10Btn;
        // Textfield
        protected TextField _gacha1Field;
        protected TextField _gacha10Field;

        /// <summary>
        /// セットアップ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="gachaList"></param>
        /// <param name="pageScrollView"></param>
        /// <param name="gachaListMst"></param>
        public virtual void Setup(GachaManager manager, GachaList gachaList, UIScrollView pageScrollView, GachaListMst gachaListMst)
        {
            _manager = manager;
            _gachaList = gachaList;
            _gachaListMst = gachaListMst;

            Transform trans;
            // Unity's object-to-bool conversion is false for a missing child, so _bannerTexture
            // stays null and the download callback does nothing.
            if (trans = transform.Find("BannerTexture"))
            {
                _bannerTexture = trans.GetComponent<UITexture>();
            }

            // These run after the fields are set, because the overrides read _gachaListMst.
            SetupBanner();
            SetupConsumeItemLabel();
        }

        public virtual void SetupBanner()
        {
            AppDirector director = AppDirector.Instance;
            NetConnection connection = new NetConnection(director, _bannerUrl);
            connection.OnDone = delegate(WWW www)
            {
                // The request can finish after the page is destroyed, for example by
                // GachaList.UpdateData; Unity's overloaded == makes this == null true for a
                // destroyed object.
                if (this == null || _bannerTexture == null)
                {
                    return;
                }
                _bannerTexture.mainTexture = www.texture;
                _bannerTexture.MakePixelPerfect();
                return;
            };
            connection.Request();
        }

        public virtual void SetupConsumeItemLabel()
        {
        }

        /// <summary>
        /// 松を購入ダイアログ表示
        /// </summary>
        protected void _OpenBuyMatsuDialog()
        {
            BuyMatsuDialog.Open(null);
        }

        public virtual void OnClickEvent(GameObject obj)
        {
        }

        /// <summary>
        /// Follows the fixed path BtnMain &gt; BtnMC &gt; "text" inside the given clip and returns
        /// that TextField; it logs BtnMC's first child along the way.
        /// </summary>
        public virtual TextField SetMCBtn(MovieClip mc)
        {
            MovieClip btnMain = mc.getChildByName("BtnMain") as MovieClip;
            MovieClip btnMC = btnMain.getChildByName("BtnMC") as MovieClip;
            Debug.Log(btnMC.getChildAt(0));
            var tf = btnMC.getChildByName<TextField>("text");
            return tf;
        }
    }
}
