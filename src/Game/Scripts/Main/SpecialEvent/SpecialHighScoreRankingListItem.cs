/*
 * Renders one ranking row (thumbnail, score, nickname, level, rank text and rank icon) from a
 * ScoreAttackRankingData, and highlights the row when it belongs to the local player. SetData
 * stores the data it is given; getRanking reads that data, and SpecialPastHighScoreRankingList
 * uses it to find and center rows. SpecialHighScoreRankingList calls SetData for the player's own
 * row.
 */
using UnityEngine;
using Game.Scripts.Main.Event;
using Framework.Utils;
using Game.Scripts.Common.Data;
using Framework.Objects;
using Data = Game.Scripts.Common.Data;
using Objects = Game.Scripts.Common.Objects;

namespace Game.Scripts.Main.SpecialEvent
{
	public class SpecialHighScoreRankingListItem : HighScoreRankingListItem
	{
		private Data.ScoreAttackRankingData _rankingData = null;
		private SpecialPastHighScoreRankingList _list = null;

		private bool _isData = false;

		public SpecialPastHighScoreRankingList list { get { return _list; } set { _list = value; } }

		/// <summary>
		/// Reports rank 1 until SetData has supplied data.
		/// </summary>
		public int getRanking { get { return _rankingData != null ? _rankingData.ranking : 1; } }
		public bool isData { get { return _isData; } }

		public override void Start ()
		{
			base.Start();
		}

		public override void SetData( Data.ScoreAttackRankingData data )
		{
			_rankingData = data;

			// キャラクタ情報
			Objects.OsomatsuThumbnail profileIconObject = transform.Find("Thumbnail").GetComponent<Objects.OsomatsuThumbnail>();
			profileIconObject.SetCharacterImage( _rankingData.characterId, Objects.OsomatsuThumbnail.ImageType.THUMBNAIL );
			profileIconObject.SetCharaResizeAd(0.55f);

			// スコア
			UILabel scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
			// Clamps the score to 0..99,999,999; zero or a negative score shows " - pt", otherwise
			// the score is grouped, as in 1,234,567pt.
			int score = _rankingData.score > 0 ? _rankingData.score : 0;
			score = score > 99999999 ? 99999999 : score;
			scoreLabel.text = score == 0 ? " - pt" : string.Format("{0:#,0}pt", score);
			
			// ニックネーム
			UILabel nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
			// An empty nickname falls back to the local player's own nickname.
			nameLabel.text = _rankingData.nickname != string.Empty ? _rankingData.nickname : Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo(false).nickname;
			nameLabel.MakePixelPerfect();

			// キャラレベル
			UILabel levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
			levelLabel.text = _rankingData.level.ToString();

			// 順位
			UILabel rankLabel = transform.Find("RankLabel").GetComponent<UILabel>();
			int rank = _rankingData.ranking;
			// Caps the displayed rank at 999,999; a rank of zero or below shows "-".
			rank = rank > 999999 ? 999999 : rank;
			rankLabel.text = rank > 0 ? string.Format("{0:#,0}", rank) : "-";
			
			UISprite rankSprite = transform.Find("Rank").GetComponent<UISprite>();
			// The sprite suffix is the raw ranking below 4 and 4 otherwise, so ranks 1 to 3 get
			// their own icons and rank 250 uses suffix 4.
			rankSprite.spriteName = "01_ranking_icon_"+ (_rankingData.ranking < 4 ? _rankingData.ranking : 4);
			rankSprite.MakePixelPerfect();
			
			// ユーザーがユーザー自身とどうか

			GameObject userLabelObject = transform.Find("UserLabel").gameObject;
			GameObject userBgObject = transform.Find("UserBg").gameObject;

			// Shows the user label and background only when the row's userId equals the local
			// player's id.
			if( Singleton<PlayerRepositories>.Instance.GetMyPlayerInfo(false).playerId != _rankingData.userId )
			{
				userLabelObject.SetActive(false);
				userBgObject.SetActive(false);
			}
			else
			{
				userLabelObject.SetActive(true);
				userBgObject.SetActive(true);
			}
			_isData = true;
		}
	}
}
