/*
 * Shows a character's detail window for the ticket character screen. A static, inactive template
 * is loaded once from Resources and cloned by Open, which locks touch input until the character
 * animation has loaded and the window fades in. The last digit of a character id picks one of two
 * variants that share the leading digits. The before and after buttons call ChangeImage to move
 * between them, which loads the variant's voices, switches the animation and refreshes the name,
 * skill and rarity stars. Only the variant that equals the dialog's own character enables the
 * select button, which closes the window and asks for confirmation.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Framework.Base;
using Framework.Objects;
using Framework.Utils;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;


namespace Game.Scripts.TicketCharacter
{
    /// <summary>
    /// チケットキャラを入手できるダイアログ（キャラクター情報表示部）.
    /// </summary>
    public class TicketCharacterDetailDialog : Framework.Objects.WindowBase
    {
        /// <summary>オリジナルリソース.</summary>
        [SerializeField]
        public static GameObject originalData;

        /// <summary>
        /// Parent transform for the character animation; when left unassigned, Setup finds the
        /// MovieClipContainer child of the content root instead.
        /// </summary>
        [SerializeField]
        private GameObject _charaAnimationContainer = null;
        [SerializeField]
        private GameObject _labelName = null;
        [SerializeField]
        private GameObject _labelLevel = null;
        [SerializeField]
        private GameObject _labelSkill = null;
        /// <summary>
        /// Clicks on objects named BtnCheckBef and BtnCheckAft call ChangeImage with variant 0 and
        /// 1; ChangeImage activates only the button for the variant not currently shown.
        /// </summary>
        [SerializeField]
        private GameObject _btnCheckBef = null;
        [SerializeField]
        private GameObject _btnCheckAft = null;
        /// <summary>
        /// Rarity stars; _SetContent activates the first rare entries and hides the rest.
        /// </summary>
        [SerializeField]
        private List<GameObject> _stars = null;
        [SerializeField]
        private GameObject _btnSelectDisabled = null;
        /// <summary>
        /// Shown in place of the after button when the dialog's character id ends in 0.
        /// </summary>
        [SerializeField]
        private GameObject _btnCheckAftDisabled = null;
        [SerializeField]
        private GameObject _btnSelect = null;
        [SerializeField]
        private GameObject _btnCancel = null;

        /// <summary> 各ウインドウの情報を保持する.</summary>
        private UILabel _txtName;
        private UILabel _txtLevel;
        private UILabel _txtSkill;
        /// <summary>
        /// Animation instance created by Setup; ChangeImage switches its animation key.
        /// </summary>
        private GameObject _charaAnimation;
        /// <summary>
        /// Record of the character the dialog was opened for; it stays fixed while the displayed
        /// variant changes.
        /// </summary>
        private OsomatsuInfo _osomatsuInfo;
        /// <summary>
        /// Id of the variant now on screen, set by _SetContent and used for the tap voice.
        /// </summary>
        private int _displayingCharacterId;

        /// <summary>
        /// Raises the click event event.
        /// クリックイベント受取.
        /// </summary>
        /// <param name="obj">Object.</param>
        public void OnClickEvent(GameObject obj)
        {
            // Every click, including names that match no case, restarts the idle timer for the
            // leave voice.
            SingletonMonoBehaviour<AppDirector>.Instance.ResetTimeForLeaveVoice();
            if (obj != null)
            {
                var _btnName = obj.gameObject.name;

                // switch.
                Debug.Log(_btnName);
                // Routes by the clicked object's name, so renaming these objects in the prefab
                // breaks the mapping; unmatched names do nothing further.
                switch (_btnName)
                {
                    case "BtnCheckBef":
                        ChangeImage(0);
                        break;
                    case "BtnCheckAft":
                        ChangeImage(1);
                        break;
                    case "BtnSelect":
                        // Closing starts before the confirmation dialog opens, so choosing No does
                        // not return to this window.
                        CloseWithFadeDown();
                        _ConfirmUpdateOshimatsu();
                        break;
                    case "BtnCancel":
                        CloseWithFadeDown();
                        break;
                    case "TapVoiceArea":
                        // Plays the voice of the variant on screen, which may differ from the one
                        // the dialog was opened for.
                        AppSound.PlayVoiceForTapCharacter(_displayingCharacterId);
                        break;
                }
            }
        }

        /// <summary>
        /// 閉じるアニメーション完了時.
        /// </summary>
        protected override void _OnClosed()
        {
            // The instance is deactivated rather than destroyed before the base close handling
            // runs.
            gameObject.SetActive(false);
            base._OnClosed();
        }

        /// <summary>
        /// 変更するかどうか.
        /// </summary>
        private void _ConfirmUpdateOshimatsu()
        {
            // The prompt uses the name of the dialog's own character; Yes only plays its selection
            // voice, and any other result returns without action.
            CommonDialog.Open(
                DialogType.SIZE_S_YN,
                _osomatsuInfo.masterData.name + "を\n交換しますか？",
                delegate(DialogResult actResult)
                {
                    if (actResult != DialogResult.YES)
                    {
                        // キャンセル時.
                        return;
                    }

                    // 「交換しますか？」で、「はい」を選んだとき

                    AppSound.PlayVoiceForSelectCharacter(_osomatsuInfo.characterId);
                });
        }

        // =============================================
        // Init.
        /// <summary>
        /// Setup the specified characterId and callback.
        /// </summary>
        /// <param name="characterId">Character identifier.</param>
        /// <param name="callback">Callback.</param>
        public void Setup(int characterId, System.Action callback = null)
        {
            // References are resolved only when missing, so serialized assignments take precedence
            // and repeated Setup calls reuse them.
            if (!_charaAnimationContainer)
            {
                _charaAnimationContainer = _contentRoot.transform.Find("MovieClipContainer").gameObject;
            }
            if (!_txtName)
            {
                _txtName = _labelName.GetComponent<UILabel>();
            }
            if (!_txtLevel)
            {
                _txtLevel = _labelLevel.GetComponent<UILabel>();
            }
            if (!_txtSkill)
            {
                _txtSkill = _labelSkill.GetComponent<UILabel>();
            }

            // Everything below reads this record, so characterId must be one the repository knows.
            _osomatsuInfo = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId (characterId);
            _charaAnimation =
                CharaAnimation.CreateWithExternalSwf(
                    _osomatsuInfo.characterId,
                    _charaAnimationContainer.transform,
                    delegate(MovieClipBehaviourBase.MCBBEvent e, MovieClipBehaviourBase target)
                    {
                        // Runs once the animation is ready. characterId % 10 picks the starting
                        // variant, so id 121 starts on variant 1. The caller's callback runs after
                        // ChangeImage has been started, while ChangeImage's own content update
                        // waits for the voices to load.
                        ChangeImage(_osomatsuInfo.characterId % 10);
                        if (callback != null)
                        {
                            callback();
                        }
                    });

            // レイヤー設定
            _charaAnimation.layer = _charaAnimationContainer.layer;

            // CharaAnimation に対する設定
            _charaAnimation.GetComponent<CharaAnimation>().alphaSyncObject = _contentRoot;
        }

        /// <summary>
        /// プリロードデータを要求時に読み込む.
        /// </summary>
        public static void PreloadOriginalData()
        {
            // Loads at most once while the static stays set; the template is kept inactive so only
            // its clones run.
            if (originalData == null)
            {
                // プリロードされてない場合。
                originalData = (GameObject)Instantiate( Resources.Load( "LoadAssets/TicketCharacterDetailDialog" ) );
                originalData.SetActive(false);
            }
        }

        /// <summary>
        /// チケットキャラ入手一覧画面の表示
        /// </summary>
        public static GameObject Open(int characterId)
        {
            // Touch input stays locked from here until the Setup callback shows the window; Open
            // returns the new object right away, before it is visible.
            TouchInterceptor.Lock();

            PreloadOriginalData();

            // インスタンス&スクリプト取得.
            GameObject go = (GameObject)Instantiate( originalData );
            TicketCharacterDetailDialog script = go.GetComponent<TicketCharacterDetailDialog>();

            // アニメーション開始はコールバック内.
            script.Setup(characterId, () =>
                {
                    script.ShowWithFadeUp();
                    TouchInterceptor.Unlock();
                }
            );
            return go;
        }

        /// <summary>
        /// 各キャラクターセット.
        /// </summary>
        /// <param name="value">Value.</param>
        private void ChangeImage (int value)
        {
            // Keeps every digit but the last and appends value: for _osomatsuInfo.characterId 123,
            // value 0 gives 120 and value 1 gives 121.
            string characterIdString = (_osomatsuInfo.characterId / 10).ToString ();
            int characterId = int.Parse (characterIdString + value);

            // Input stays locked while the variant's voices load and is released in the callback
            // after all UI updates.
            TouchInterceptor.Lock ();
            AppSound.SetupOshimatsuIndividualVoices(new int[] { characterId }, (string name2) =>
            {
                // 条件設定
                if (_osomatsuInfo.characterId % 10 == 0)
                {
                    //無効
                    _btnCheckBef.GetComponent<UniBtn>().SetActive(false);
                    // For an id ending in 0, both switch buttons are turned off and the disabled
                    // placeholder is shown, whatever value was passed.
                    _btnCheckAft.GetComponent<UniBtn>().SetActive(false);
                    _btnCheckAftDisabled.SetActive(true);
                }
                else
                {
                    //有効
                    _btnCheckAftDisabled.SetActive(false);
                    // Value 0 leaves only the after button active and value 1 only the before
                    // button; other values leave both unchanged.
                    if (value == 0)
                    {
                        _btnCheckBef.GetComponent<UniBtn>().SetActive(false);
                        _btnCheckAft.GetComponent<UniBtn>().SetActive(true);
                    }
                    else if (value == 1)
                    {
                        _btnCheckBef.GetComponent<UniBtn>().SetActive(true);
                        _btnCheckAft.GetComponent<UniBtn>().SetActive(false);
                    }
                }

                // 交換選択ボタンの表示
                bool selectEnabled = _osomatsuInfo.characterId == characterId;
                // Selection is enabled only when the built id equals the dialog's own id; opened
                // with 121 and viewing 120, the select button is replaced by its disabled copy.
                _btnSelectDisabled.SetActive(!selectEnabled);
                _btnSelect.GetComponent<UniBtn>().SetActive(selectEnabled);

                // 値から再生する命令を取得
                string animationKey = value == 0 ? "Stop1" : "Stop2";

                // チケットキャラの程度の変更
                _charaAnimation.GetComponent <CharaAnimation> ().ChangeAnimation (animationKey);

                // Text and stars change only after the voices load, in step with the buttons and
                // animation.
                _SetContent (characterId);
                TouchInterceptor.Unlock ();
            });
        }

        /// <summary>
        /// 各コンテンツのセット.
        /// </summary>
        /// <param name="characterId">Character identifier.</param>
        private void _SetContent(int characterId)
        {
            // Stored first so TapVoiceArea plays the variant now shown.
            _displayingCharacterId = characterId;
            OsomatsuInfo info = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoAtId(characterId);

            // Level comes from the dialog's own character, while name, skill and stars come from
            // the displayed variant.
            _txtLevel.text = _osomatsuInfo.level.ToString ();
            _txtName.text = info.masterData.name;
            _txtSkill.text = info.skillMaster.description;

            // ランクの表示
            // rareの数だけ表示する
            int starCount = _stars.Count;
            for (int i = 0; i < starCount; i++)
            {
                // With five stars and rare 3, stars 0 to 2 are shown and 3 and 4 hidden; a rare
                // value at or above the star count shows all of them.
                _stars [i].SetActive( i < info.masterData.rare );
            }
        }
    }
}
