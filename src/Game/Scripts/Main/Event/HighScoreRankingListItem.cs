/*
 * Fills one ranking row from a ScoreAttackRankingData entry: character thumbnail, score, nickname,
 * level, rank number and rank icon. It also marks the row when the entry belongs to the local
 * player. SetData looks each child up by name on every call, so the same row can be filled again
 * with other data.
 */
using UnityEngine;

namespace Game.Scripts.Main.Event
{
    public class HighScoreRankingListItem : Framework.Base.MonoBehaviourBase
    {
        Common.Data.ScoreAttackRankingData _rankingData;
        GameObject _completeObject;

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// データをセットする。
        /// </summary>
        public virtual void SetData(Common.Data.ScoreAttackRankingData data)
        {
            _rankingData = data;
            
            Common.Objects.OsomatsuThumbnail thumbnail = transform.Find("Thumbnail").GetComponent<Common.Objects.OsomatsuThumbnail>();
            thumbnail.SetCharacterImage(_rankingData.characterId, Common.Objects.OsomatsuThumbnail.ImageType.THUMBNAIL);
            thumbnail.SetCharaResize(0.55f);
            
            UILabel scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
            // The #,0 format adds group separators: 1234567 becomes 1,234,567 under a culture that
            // uses commas.
            scoreLabel.text = string.Format("{0:#,0}", _rankingData.score);
            
            UILabel nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            nameLabel.text = _rankingData.nickname;

            UILabel levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
            levelLabel.text = _rankingData.level.ToString();
            
            UILabel rankLabel = transform.Find("RankLabel").GetComponent<UILabel>();
            rankLabel.text = _rankingData.ranking.ToString();

            UISprite rankBg = transform.Find("Rank").GetComponent<UISprite>();
            // Ranks 1 to 3 get their own icon, and every rank of 4 or more shares icon 4. Rank 7,
            // for example, yields 01_ranking_icon_4.
            rankBg.spriteName = "01_ranking_icon_" + (_rankingData.ranking < 4 ? _rankingData.ranking : 4);
            rankBg.MakePixelPerfect();

            GameObject myLabel = transform.Find("UserLabel").gameObject;
            GameObject myBg = transform.Find("UserBg").gameObject;
            // The user label and background show only when the entry's userId matches the local
            // player's playerId.
            if (Singleton<Common.Data.PlayerRepositories>.Instance.GetMyPlayerInfo().playerId != _rankingData.userId)
            {
                myLabel.SetActive(false);
                myBg.SetActive(false);
            }
            else
            {
                myLabel.SetActive(true);
                myBg.SetActive(true);
            }
        }
    }
}
