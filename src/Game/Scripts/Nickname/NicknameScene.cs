/*
 * Lets the player choose a nickname once. The OK button handler removes line breaks from the text
 * field, accepts only 2 to 8 characters, and asks for confirmation in a dialog. On Yes, the name
 * is written into the local player record and sent with API.UpdateUserData. Only a successful
 * reply stores a PlayerPrefs flag and loads the main scene. Initialize must run before any click,
 * because it resolves the input object that the handler reads.
 */
using Framework.Objects;
using Framework.ResourceManagement;
using Framework.Utils;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Helpers;
using Game.Scripts.Common.PlayerRepo;
using Game.Scripts.Common.UI.Debug;
using UnityEngine;

namespace Game.Scripts.Nickname
{
    public class NicknameScene : MtSceneBase
    {
        #region SerializableFiled
        [SerializeField]
        GameObject _inputObject = null;
        #endregion

        #region UnityMethods
        public override void Start()
        {
            base.Start();

            Initialize();
        }

        /// <summary>
        /// シーンの初期化
        /// </summary>
        /// <returns></returns>
        public override bool Initialize()
        {

            if (!base.Initialize())
            {
                return false;
            }

            // A reference set in the inspector is kept; otherwise the scene object named "Input"
            // is looked up, and both click paths expect it to carry a UIInput.
            if(!_inputObject)
            {
                _inputObject = GameObject.Find("Input");
            }

            finishInitialize();

            return true;

        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        public override void Update()
        {
            base.Update();
        }
        #endregion

        #region PublicMethods
        public void OnClickEvent(GameObject obj)
        {
            if (obj != null)
            {
                var name = obj.gameObject.name;
                switch (name)
                {

                    case "OkButton":
                        // The cleaned value is written back to the field, so the player sees the
                        // stripped text and _UpdateUserData later reads the same string.
                        UIInput input = _inputObject.GetComponent<UIInput>();

                        // リターンキーが入ったら削除
                        input.value = input.value.Replace("\n", string.Empty);

                        // ２～８文字まで許容
                        if (input.value.Length < 2 || input.value.Length > 8)
                        {
                            // Rejected lengths return silently with no message: a 1-character or
                            // 9-character name never reaches the dialog, while "ab" or an
                            // 8-character name does. Length counts UTF-16 code units.
                            return;
                        }


                        CommonDialog.Open(DialogType.SIZE_L_OC, input.value +"さんで\n本当によろしいですか？\n※決定後、ニックネームは\n変更できません。", (action) =>
                        {
                            // Only Yes saves; any other result leaves the field as it is, so the
                            // player can edit it and press OK again.
                            if (action == DialogResult.Yes)
                            {
                                _UpdateUserData();
                            }
                        });

                        
                        break;
                }
            }
        }
        #endregion
        #region ProtectedMethods
        
        #endregion
        #region Privateds
        void _UpdateUserData()
        {
            UIInput input = _inputObject.GetComponent<UIInput>();
            // The record returned here is changed in place and then passed to the API call, so the
            // nickname is set locally before the server has answered.
            Game.Scripts.Common.Data.PlayerInfo playerInfo = Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.GetMyPlayerInfo(true);
            playerInfo.nickname = input.value;
            API.UpdateUserData(
                (result, data) => {
                    // On any result other than Success nothing happens: no flag, no scene change,
                    // and the player stays on this screen.
                    if (result == API.Result.Success) {
                        // The flag is written and saved only after the server accepted the name,
                        // and only then is the main scene loaded.
                        PlayerPrefs.SetInt("__Setup_Nickname__", 1);
                        PlayerPrefs.Save();

                        SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart(SN_MAIN, SceneLoadManager.AnimMode.Normal);
                    }
                }, 2, playerInfo, 0);
        }
        #endregion
    }
}
