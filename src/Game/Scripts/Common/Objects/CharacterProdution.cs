/*
 * Plays a reveal sequence for a list of newly obtained characters, one at a time. Play copies the
 * ids, stores the caller's callback, resets the view, locks touch and, once a fade on the root
 * completes, calls Next(0). Next picks the character at the current index and runs
 * _GetProductionC. That coroutine stages the backdrop by rarity, loads the character animation,
 * plays a sound, shows the name, reports PROGRESS and reveals the OK button. Pressing OK locks
 * touch and advances with Next(-1); past the last id a closing fade reports FINISHED and unlocks
 * touch.
 */
using Framework.Action;
using Framework.Base;
using Framework.Net;
using Framework.Objects;
using Framework.Utils;
using Game.Scripts.Common.Data;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Scripts.Common.Objects
{
    /**
    *	入手した新キャラに対するプロダクションクラスです
    */
    public class CharacterProdution : MonoBehaviourBase
    {
        /*
         * Enum
         */

        //rare演出のタイプ
        private enum RankNum
        {
            /// <summary>
            /// Members are compared against rarity with an offset of two, so rarity 2 is Rare, 3
            /// SuperRare and 4 UltraSuperRare.
            /// </summary>
            Rare,
            SuperRare,
            UltraSuperRare,
        }

        //キャラプロダクションで発生したイベントの可能性
        public enum EventType
        {
            /// <summary>
            /// PROGRESS is sent once per character when its reveal is done and OK is about to show;
            /// FINISHED once after the last character.
            /// </summary>
            PROGRESS,
            FINISHED,
        }

        /*
         * static
         */

        public static CharacterProdution Create(Transform parent = null)
        {
            // The loaded prefab's root must carry CharacterProdution, or GetComponent yields null
            // here.
            GameObject parentObj = ResourcseLoader.InstatiateObject("LoadAssets/CharacterProduction", parent);

            return parentObj.GetComponent<CharacterProdution>();
        }

        /*
         * variables
         */

        [SerializeField]
        private Texture[] _backgroundTextureAssets;

        //本体の要素
        private UIPanel _selfPanel;
        private GameObject _mainProduction;

        private MovieClipBehaviourBase _rareTelopMc;
        private MovieClipBehaviourBase _backEffectMc;
        private GameObject _colorSheet;

        private UISprite _tapSprite;

        private UIPanel _characterContainer;
        private UITexture _backgroundTexture;
        private GameObject _charaAnimationObj;
        private UILabel _characterNameLabel;

        private GameObject _btnOk;
        private GameObject _btnEnd;

        //入手したキャラlistの現在のインデックス
        private int _sequenceIndex;
        //現在入手したキャラのデータ
        private OsomatsuData _nowOsomatsu;
        //獲得したキャラのリストが入る
        private List<int> _getCharacterIds;
        //外部から与えられるコールバック関数
        private CharacterProductionDelegate _callback;

        /*
         * properties
         */

        //入手したキャラlistの現在のインデックスのゲッター
        public int sequenceIndex
        {
            get { return _sequenceIndex; }
        }

        //キャラプロダクションのdelegateを定義する
        public delegate void CharacterProductionDelegate(EventType type);


        /*
         * method
         */

        //awake時に必要な要素の初期化を行う
        public override void Awake()
        {
            base.Awake();

            // _InitObjects ends with Init, so the object starts at alpha zero with buttons,
            // background and name cleared before Play is ever called.
            _InitObjects();
        }

        protected void _InitObjects()
        {
            _selfPanel = GetComponent<UIPanel>();

            // All later lookups go through Camera/Main; a missing child path throws here, because
            // gameObject or GetComponent is read on the Find result.
            _mainProduction = transform.Find("Camera/Main").gameObject;

            _backgroundTexture = _mainProduction.transform.Find("BG").GetComponent<UITexture>();

            _rareTelopMc = _mainProduction.transform.Find("RareTelop").GetComponent<MovieClipBehaviourBase>();
            _backEffectMc = _mainProduction.transform.Find("RareBackEffect").GetComponent<MovieClipBehaviourBase>();
            _characterNameLabel = _mainProduction.transform.Find("LabelCharacterName").GetComponent<UILabel>();

            _characterContainer = _mainProduction.transform.Find("CharacterContainer").GetComponent<UIPanel>();

            _colorSheet = _mainProduction.transform.Find("ColorSheet").gameObject;

            _btnOk = _mainProduction.transform.Find("BtnOK").gameObject;
            _btnEnd = _mainProduction.transform.Find("BtnEnd").gameObject;

            _rareTelopMc.alphaSyncObject = _backEffectMc.alphaSyncObject = _btnEnd.GetComponent<MovieClipBehaviourBase>().alphaSyncObject = _btnOk.GetComponent<MovieClipBehaviourBase>().alphaSyncObject = gameObject;

            this.Init();
        }

        /**
         * 初期化
         */
        public void Init()
        {
            //初期状態はalpha0
            GOUtil.SetAlpha(this.gameObject, 0f);

            _btnOk.SetActive(false);
            _btnEnd.SetActive(false);

            _backgroundTexture.gameObject.SetActive(false);

            _characterNameLabel.text = String.Empty;
        }

        /// <summary>
        /// Only the object named BtnOK reacts; any other name is ignored. Touch stays locked until
        /// the next reveal finishes or the closing fade completes.
        /// </summary>
        public void OnClickEvent(GameObject obj)
        {
            switch (obj.name)
            {
                case "BtnOK":
                    TouchInterceptor.Lock();
                    Next(-1);

                    break;
                default:
                    break;
            }
        }

        /**
     * indexを指定したらそのindexで指定されたキャラの演出が始まる。
     * indexが-1なら次のindexから始まります
     */
        public void Next(int index = -1)
        {
            // Any value other than -1 jumps directly, so Next(0) restarts from the first id, while
            // -1 advances by one. Play must have run first, since _getCharacterIds is set only
            // there.
            if (index != -1)
            {
                _sequenceIndex = index;
            }
            else
            {
                _sequenceIndex++;
            }

            // Any index at or past the end, including one reached by incrementing after the last
            // id, ends the sequence instead of starting a reveal.
            if (_sequenceIndex < _getCharacterIds.Count)
            {
                //新キャラ獲得演出

                _nowOsomatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(_getCharacterIds[_sequenceIndex]);
                Debug.Log(_getCharacterIds[_sequenceIndex]);
                Debug.Log(_nowOsomatsu);
                StartCoroutine(_GetProductionC());
            }
            else
            {
                // FINISHED is reported and touch unlocked only when this closing fade completes,
                // not at the moment Next is called.
                CustomAction.Instance.FadeTo(this.gameObject, 0.4f, 0f, 1, 0, (GameObject target) =>
                {
                    //演出終了。
                    if (_callback != null)
                    {
                        _callback(EventType.FINISHED);
                    }

                    TouchInterceptor.Unlock();
                });
            }
        }

        //プロダクション開始
        //演出が終わったらNextで次のキャラの演出に入る。
        //callbackに演出が終了した際に発生する広域物を指定可能
        public void Play(Int32[] getCharacterIds, CharacterProductionDelegate callback = null)
        {
            // Copies the array, so later changes to the caller's array do not affect the running
            // sequence.
            _getCharacterIds = new List<Int32>(getCharacterIds);

            _callback = callback;

            Init();

            // Touch stays locked through the opening fade and the first reveal; _GetProductionC
            // unlocks it once the OK button appears.
            TouchInterceptor.Lock();

            // Next(0) runs from the fade's completion callback, so the first reveal starts only
            // after this fade.
            CustomAction.Instance.FadeTo(gameObject, 0.4f, 1f, 0f, 0f, (GameObject target) =>
            {
                this.Next(0);
            });
        }

        private IEnumerator _GetProductionC()
        {
            if (!_mainProduction.activeSelf)
            {
                _mainProduction.SetActive(true);
            }

            bool animationEnded = false;
            yield return new WaitForEndOfFrame();

            animationEnded = false;
            // Skips the fade when the sheet is already at alpha 1; otherwise the loop polls each
            // frame until the fade's callback sets the flag.
            if (GOUtil.GetAlpha(_colorSheet) != 1f)
            {
                CustomAction.Instance.FadeTo(_colorSheet, 1f, 1f, 0f, 0f, (GameObject target) =>
                {
                    animationEnded = true;
                });
                while (!animationEnded)
                {
                    yield return new WaitForEndOfFrame();
                }
            }
            else
            {
                animationEnded = true;
            }

            if (!_backgroundTexture.gameObject.activeSelf)
            {
                _backgroundTexture.gameObject.SetActive(true);
            }

            _backgroundTexture.gameObject.SetActive(true);
            _backEffectMc.gameObject.SetActive(true);
            _backEffectMc.movieClip.gotoAndStop(1);

            _btnOk.SetActive(false);
            _btnEnd.SetActive(false);

            // The previous character's animation is destroyed so only one is shown at a time;
            // Unity removes it at the end of the frame.
            if (_charaAnimationObj != null)
            {
                Destroy(_charaAnimationObj);
            }

            _characterNameLabel.text = String.Empty;

            int index = 0;
            string crtLabel = String.Empty;
            // Rarity values outside 2 to 4 keep index 0 and an empty crtLabel, which skips the wait
            // on the telop label further down.
            if (_nowOsomatsu.rarity == (int)RankNum.Rare + 2)
            {
                index = 0;
                _backEffectMc.movieClip.gotoAndPlay("Display1");
                _rareTelopMc.movieClip.gotoAndPlay("Display1");
                crtLabel = "Display1_end";
            }
            else if (_nowOsomatsu.rarity == (int)RankNum.SuperRare + 2)
            {
                index = 1;
                _backEffectMc.movieClip.gotoAndPlay("Display2");
                _rareTelopMc.movieClip.gotoAndPlay("Display2");
                crtLabel = "Display2_end";
            }
            else if (_nowOsomatsu.rarity == (int)RankNum.UltraSuperRare + 2)
            {
                index = 2;
                _backEffectMc.movieClip.gotoAndPlay("Display3");
                _rareTelopMc.movieClip.gotoAndPlay("Display3");
                crtLabel = "Display3_end";
            }

            // index picks the backdrop: 0 for Rare and for any rarity outside 2 to 4, 1 for
            // SuperRare, 2 for UltraSuperRare, so the serialized array needs at least three
            // textures.
            _backgroundTexture.mainTexture = _backgroundTextureAssets[index];
            _backgroundTexture.MakePixelPerfect();

            //少し待つ
            yield return new WaitForSeconds(0.5f);

            animationEnded = false;

            //キャラアニメーション再生開始
            _charaAnimationObj = CharaAnimation.CreateWithExternalSwf(_nowOsomatsu.characterId, _characterContainer.transform, (MovieClipBehaviourBase.MCBBEvent e, MovieClipBehaviourBase target) =>
            {
                // This callback runs for every event forwarded by CreateWithExternalSwf, including
                // LOAD_ERROR, so a failed texture load still lets the sequence continue; each
                // event resets the clip to Stop1 and sets the flag.
                _charaAnimationObj.GetComponent<CharaAnimation>().ChangeAnimation(CharaAnimation.TL_LABEL_STOP1);
                animationEnded = true;
            });

            //文字など他の同じ範囲にある要素よりも前にしなければならない
            _charaAnimationObj.layer = LayerMask.NameToLayer("AlertDialog");
            CharaAnimation animation = _charaAnimationObj.GetComponent<CharaAnimation>();
            animation.rqueue = 3500;
            animation.alphaSyncObject = gameObject;

            // Polls every half second, so the reveal can resume up to half a second after the load
            // finishes.
            while (!animationEnded)
            {
                yield return new WaitForSeconds(0.5f);
            }

            animationEnded = false;

            CustomAction.Instance.FadeTo(_colorSheet, 0.6f, 0f, 1, 0, (GameObject target) =>
            {
                animationEnded = true;
            });

            while (!animationEnded)
            {
                yield return new WaitForEndOfFrame();
            }

            // Unlike the backdrop choice, any rarity other than 2 or 3 lands in the last branch,
            // so values outside 2 to 4 play the ultra rare sound.
            if (_nowOsomatsu.rarity == (int)RankNum.Rare + 2)
            {
                //RARE
                CommonSE.Instance.ChangeSE(CommonSE.SE_GACHARARE);
            }
            else if (_nowOsomatsu.rarity == (int)RankNum.SuperRare + 2)
            {
                //SR
                CommonSE.Instance.ChangeSE(CommonSE.SE_GACHASUPERRARE);
            }
            else
            {
                //URSR
                CommonSE.Instance.ChangeSE(CommonSE.SE_GACHAULTRARARE);
            }

            //キャラクター登場まで少し待つ
            yield return new WaitForSeconds(0.7f);

            _characterNameLabel.text = _nowOsomatsu.name;

            _characterNameLabel.MakePixelPerfect();

            // For rarities 2 to 4 this holds back the OK button until the telop clip's current
            // label equals the matching DisplayN_end label.
            while (!String.IsNullOrEmpty(crtLabel) && _rareTelopMc.movieClip.currentLabel != crtLabel)
            {
                yield return new WaitForEndOfFrame();
            }

            if (_callback != null)
            {
                _callback(EventType.PROGRESS);
            }

            _btnOk.SetActive(true);
            TouchInterceptor.Unlock();
            yield return null;
        }

        /// <summary>
        /// The calls with an argument resolve to Unity's Object.Destroy rather than this method;
        /// the final one removes the whole production along with its children.
        /// </summary>
        public void Destroy()
        {
            _backgroundTexture.gameObject.SetActive(false);
            _btnEnd.SetActive(false);
            Destroy(_charaAnimationObj);

            _rareTelopMc.movieClip.gotoAndStop(1);
            _backEffectMc.movieClip.gotoAndStop(1);
            _colorSheet.gameObject.SetActive(false);
            Destroy(gameObject);
        }
    }
}
