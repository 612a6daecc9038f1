/*
 * Renders one ranking row from a RankingData record: thumbnail, rank badge, name, score and level,
 * plus a highlight on the local player's own row. SetParamater does all the work, finding the
 * child components on each call before filling them, and is virtual so subclasses can extend it.
 */
using UnityEngine;
using Framework.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Objects;

public class RankingItem : MonoBehaviourBase {

    protected RankingData rankinData;

	protected OsomatsuThumbnail     thumbnail;

    protected UISprite rankSprite;
    protected UISprite userSprite;
    protected UILabel rankLabel;
    protected UILabel nameLabel;
    protected UILabel scoreLabel;
    protected UILabel levelLabel;
    protected UILabel userLabel;

    //---------------------------
    // 初期化
    //---------------------------
    public override void Start() {
        base.Start();
    }

    //---------------------------
    // パラメータのセット
    //---------------------------
    public virtual void SetParamater(RankingData data) {
        rankSprite = transform.FindChild("Rank").GetComponent<UISprite>();
        userSprite = transform.FindChild("UserBg").GetComponent<UISprite>();
        rankLabel = transform.FindChild("RankLabel").GetComponent<UILabel>();
        nameLabel = transform.FindChild("NameLabel").GetComponent<UILabel>();
        scoreLabel = transform.FindChild("ScoreLabel").GetComponent<UILabel>();
        levelLabel = transform.FindChild("LevelLabel").GetComponent<UILabel>();
        userLabel = transform.FindChild("UserLabel").GetComponent<UILabel>();

		thumbnail      = transform.FindChild("Thumbnail").GetComponent<OsomatsuThumbnail>();
		thumbnail.SetCharacterImage(data.characterId, OsomatsuThumbnail.ImageType.THUMBNAIL);
		thumbnail.SetCharaResize(0.55f);

        // ユーザー用スプライトの表示
		string userId = PlayerPrefs.GetString("__User_ID__", string.Empty);
        // Rows whose userId equals the id stored in PlayerPrefs show the highlight sprite and
        // label; all other rows hide them.
        if (userId == data.userId)
        {
            userSprite.gameObject.SetActive(true);
            userLabel.gameObject.SetActive(true);
        }
        else
        {
            userSprite.gameObject.SetActive(false);
            userLabel.gameObject.SetActive(false);
        }

        // 順位スプライトの設定
        string spName = "01_ranking_icon_4";
        // Ranks 1 to 3 get their own icons, and any other value, including 0 or a negative one,
        // uses the fourth. MakePixelPerfect then resizes the sprite to the chosen image's native
        // size.
        if (data.ranking == 1)
        {
            spName = "01_ranking_icon_1";
        }
        else if (data.ranking == 2)
        {
            spName = "01_ranking_icon_2";
        }
        else if (data.ranking == 3)
        {
            spName = "01_ranking_icon_3";
        }
        rankSprite.spriteName = spName;
        rankSprite.MakePixelPerfect();

        rankLabel.text = data.ranking.ToString();
        nameLabel.text = data.nickname;
        // "#,0" adds group separators and no decimals, so 1234567 becomes "1,234,567" in cultures
        // that use a comma separator.
        scoreLabel.text = data.score.ToString("#,0");
        levelLabel.text = data.level.ToString();
    }
}
