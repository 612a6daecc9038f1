/*
 * Builds character animation objects from prefabs and drives them by timeline label. Character ids
 * share a prefab per group of ten: the id is floored to a multiple of ten for the prefab path,
 * while Setup keeps the full id and shows the Stop1 label. Preload uses the same path mapping as
 * Create. CreateWithExternalSwf instead uses one shared prefab and loads an external animation
 * from local storage. Only after that load completes does it request the texture and then tell the
 * caller.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Framework.Base;
using Qualaro.Unity.Utils;
using Game.Scripts.Common.Data;
using Framework.Objects;
using Framework.Net;

namespace Game.Scripts.Common.Objects
{
    public class CharaAnimation : MovieClipBehaviourBase
    {
        public const string TL_LABEL_NORMALACTION = "NormalAction";
        public const string TL_LABEL_NORMALACTION_END = "NormalAction_end";
        public const string TL_LABEL_FEVERACTION = "FeverAction";
        public const string TL_LABEL_FEVERACTION_END = "FeverAction_end";
        public const string TL_LABEL_STOP1 = "Stop1";
        public const string TL_LABEL_STOP2 = "Stop2";

        /// <summary>
        /// The {0} slot takes the base id, never the full one; for example id 123 becomes 120 and
        /// gives CharaAnimation120.
        /// </summary>
        public const string PREFAB_PATH = "LoadAssets/CharaAnimation/CharaAnimation{0}";

        private int _characterId;

        /// <summary>
        /// Stores the full id and parks the clip on the Stop1 label, so a freshly created object
        /// shows a still pose until ChangeAnimation is called.
        /// </summary>
        public void Setup(int characterId)
        {
            _characterId = characterId;
            ChangeAnimation(TL_LABEL_STOP1);
        }

        public void ChangeAnimation(String label)
        {
            GotoAndStop(label);
        }

        public static void Preload(List<Int32> characterIds)
        {
            // Ids in the same tens group map to the same path, so a list such as 121 and 125
            // requests CharaAnimation120 twice.
            for (Int32 i = 0; i < characterIds.Count; i++)
            {
                String path = string.Format(PREFAB_PATH, (characterIds[i] / 10 * 10));
                ResourcseLoader.LoadObject(path, typeof(GameObject));
            }
        }

        public static GameObject Create(Int32 characterId, Transform parent = null)
        {
            Int32 baseCharacterId = (characterId / 10 * 10);
            String prefabPath = string.Format(PREFAB_PATH, baseCharacterId);
            GameObject charaAnimationObj = ResourcseLoader.InstatiateObject(prefabPath, parent);
            // The prefab must carry a CharaAnimation component, and Setup gets the full id rather
            // than the base.
            CharaAnimation charaAnimation = charaAnimationObj.GetComponent<CharaAnimation>();
            charaAnimation.Setup(characterId);
            return charaAnimationObj;
        }

        /// <summary>
        /// Loads the animation file from local storage, then its texture. The callback gets LOAD_COMPLETE
        /// only after the texture is applied, and gets LOAD_ERROR if the texture request fails.
        /// Other events are forwarded unchanged.
        /// </summary>
        public static GameObject CreateWithExternalSwf(Int32 characterId, Transform parent = null, MovieClipBehaviourBase.MCBBCallback callback = null)
        {
            //フォルダからロード
            OsomatsuData osomatsu = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuDataAtId(characterId); //ちょっと長いので変数に一時保存
            // Only the file name prefix uses the base id, so 125 gives Osomatsu_120; the directory
            // and texture paths come from the character data looked up by the full id.
            int baseCharacterId = (characterId / 10 * 10);
            GameObject charaAnimationObj = ResourcseLoader.InstatiateObject("LoadAssets/CharaAnimation/CharaAnimationExternal", parent);
            CharaAnimation charaAnimation = charaAnimationObj.GetComponent<CharaAnimation>();
            charaAnimation.Setup(characterId);
            charaAnimation.SetExternalSwf(QUALARO_AssetManager.localPathRoot + osomatsu.swfDirPath, @"Osomatsu_" + baseCharacterId,
                (MovieClipBehaviourBase.MCBBEvent e, MovieClipBehaviourBase target) =>
                {
                    // Only LOAD_COMPLETE starts the texture request, so the caller's callback for
                    // that event waits for OnDone or OnFail.
                    if (e == MovieClipBehaviourBase.MCBBEvent.LOAD_COMPLETE)
                    {
                        String texturePath = QUALARO_AssetManager.localPathRoot + osomatsu.swfTexFilePath;

                        new NetConnection(SingletonMonoBehaviour<AppDirector>.Instance, texturePath)
                        {
                            OnDone = (WWW www) =>
                            {
                                target.SetTexture(www.texture);
                                if (callback != null)
                                {
                                    callback(e, target);
                                }
                            },
                            OnFail = (WWW www) =>
                            {
                                // This reuses the captured event variable so that the callback
                                // reports the failure instead of LOAD_COMPLETE.
                                e = MovieClipBehaviourBase.MCBBEvent.LOAD_ERROR;
                                if (callback != null)
                                {
                                    callback(e, target);
                                }
                            }
                        }.Request();
                    }
                    else if (callback != null)
                    {
                        callback(e, target);
                    }
                }
            );
            // The object is returned at once while loading continues, so callers must not assume
            // the texture is present until the callback fires.
            return charaAnimationObj;
        }
    }
}
