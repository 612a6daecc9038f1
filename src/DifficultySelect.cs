/*
 * Shows a difficulty button whose sprite depends on the selected game difficulty and the player's
 * level, and switches that difficulty on click. Start reads the difficulty stored in the
 * TestGlobalData singleton to pick the first sprite. OnClickEvent writes the difficulty back only
 * when the player's level meets the tier's threshold: 20 for Normal and 50 for Pro. Both methods
 * share that global value and the cached player and sprite.
 */
using UnityEngine;
using Framework.Objects;

public class DifficultySelect : Framework.Base.MonoBehaviourBase
{
    /// <summary>
    /// The suffixes appended below (a, a2, a3, b, b2, c) pick the tier and the level band.
    /// </summary>
    const string DIFFICULTY_NAME = "01_difficulty_";
    UISprite difBtnBg;
    Game.Scripts.Common.Data.PlayerInfo player;

    public override void Start()
    {
        base.Start();

        difBtnBg = gameObject.GetComponentInChildren<UISprite>();
        player = Singleton<Game.Scripts.Common.Data.PlayerRepositories>.Instance.GetMyPlayerInfo();
        // Without player info the sprite is left as authored, and MakePixelPerfect is not reached.
        if (player == null)
            return;

        if (Singleton<TestGlobalData>.Instance.gameDifficulty == TestGlobalData.GameDifficulty.Easy)
        {
            // Easy splits levels into three bands: 50 and up gives a3, 20 to 49 gives a2, and
            // below 20 gives a. For example, level 35 yields 01_difficulty_a2.
            if (player.level >= 50)
                difBtnBg.spriteName = DIFFICULTY_NAME + "a3";
            else if (player.level >= 20)
                difBtnBg.spriteName = DIFFICULTY_NAME + "a2";
            else
                difBtnBg.spriteName = DIFFICULTY_NAME + "a";
        }
        else if (Singleton<TestGlobalData>.Instance.gameDifficulty == TestGlobalData.GameDifficulty.Normal)
        {
            // Below level 20 no sprite is assigned for Normal, so the button keeps its current
            // sprite.
            if (player.level >= 50)
                difBtnBg.spriteName = DIFFICULTY_NAME + "b2";
            else if (player.level >= 20)
                difBtnBg.spriteName = DIFFICULTY_NAME + "b";
        }
        else if (Singleton<TestGlobalData>.Instance.gameDifficulty == TestGlobalData.GameDifficulty.Hard)
        {
            // Below level 50 the Hard button likewise keeps its current sprite.
            if (player.level >= 50)
                difBtnBg.spriteName = DIFFICULTY_NAME + "c";
        }
        else
        {
            // Any other difficulty value falls back to the Easy mapping.
            if (player.level >= 50)
                difBtnBg.spriteName = DIFFICULTY_NAME + "a3";
            else if (player.level >= 20)
                difBtnBg.spriteName = DIFFICULTY_NAME + "a2";
            else
                difBtnBg.spriteName = DIFFICULTY_NAME + "a";
        }

        difBtnBg.MakePixelPerfect();
    }

    public void OnClickEvent(GameObject obj)
    {
        SingletonMonoBehaviour<Game.Scripts.Common.AppDirector>.Instance.ResetTimeForLeaveVoice();
        // The reset call above still runs when player info is missing; only the selection is
        // skipped.
        if (player == null)
            return;
        // Button object names drive the choice, and the Pro button stores GameDifficulty.Hard.
        // Unknown names change nothing, but MakePixelPerfect still runs.
        switch (obj.name)
        {
            case "Easy":
                if (player.level >= 50)
                    difBtnBg.spriteName = DIFFICULTY_NAME + "a3";
                else if (player.level >= 20)
                    difBtnBg.spriteName = DIFFICULTY_NAME + "a2";
                else
                    difBtnBg.spriteName = DIFFICULTY_NAME + "a";

                Singleton<TestGlobalData>.Instance.gameDifficulty = TestGlobalData.GameDifficulty.Easy;
                break;

            case "Normal":
                // Normal needs level 20 or more. At level 12, for instance, only the notice dialog
                // opens, and the stored difficulty and the sprite stay unchanged.
                if (player.level >= 50)
                {
                    difBtnBg.spriteName = DIFFICULTY_NAME + "b2";
                    Singleton<TestGlobalData>.Instance.gameDifficulty = TestGlobalData.GameDifficulty.Normal;
                }
                else if (player.level >= 20)
                {
                    difBtnBg.spriteName = DIFFICULTY_NAME + "b";
                    Singleton<TestGlobalData>.Instance.gameDifficulty = TestGlobalData.GameDifficulty.Normal;
                }
                else
                {
                    CommonDialog.Open(DialogType.SIZE_S_OK, "ランク20以上で遊べるステージです！", (result) => { return; });
                }
                break;

            case "Pro":
                // Pro needs level 50. The dialog callback does nothing, so closing the dialog
                // leaves the selection as it was.
                if (player.level >= 50)
                {
                    difBtnBg.spriteName = DIFFICULTY_NAME + "c";
                    Singleton<TestGlobalData>.Instance.gameDifficulty = TestGlobalData.GameDifficulty.Hard;
                }
                else
                {
                    CommonDialog.Open(DialogType.SIZE_S_OK, "ランク50以上で遊べるステージです！", (result) => { return; });
                }
                break;
        }
        // Runs after every branch, so the widget is resized to the native size of whatever sprite
        // it now holds.
        difBtnBg.MakePixelPerfect();
    }
}
