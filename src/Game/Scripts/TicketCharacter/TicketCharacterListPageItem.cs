/*
 * One cell of the ticket character list. Both setup methods store the manager, record and scroll
 * views, pass drags to both scroll views, and show the thumbnail for the character id rounded down
 * to a multiple of ten. SetData greys out locked characters, and for unlocked ones shows the plain
 * image and turns off the tap collider. SetMatsuData always draws the framed, grey look.
 * UpdateChara applies the unlocked look again if the stored record has become enabled.
 */
using UnityEngine;

using Framework.Objects.CommonView;

using Game.Scripts.Oshimatsu;

using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;

namespace Game.Scripts.TicketCharacter
{
    public class TicketCharacterListPageItem : OshimatsuListPageItem
    {
        public Sprite matsuSprite;

        public override void SetData(OshimatsuManager manager, int page, OsomatsuInfo info, UIScrollView parentSV, UIScrollView pageSV)
        {
            _manager = manager;
            _osomatsuInfo = info;
            _parentSV = parentSV;
            _pageSV = pageSV;

            // Drags that start on the cell are passed to both the list's scroll view and the page
            // scroll view.
            OshimatsuListPageDragScrollView dragScroll = GetComponent<OshimatsuListPageDragScrollView>();
            dragScroll.scrollView = _parentSV;
            dragScroll.pageScrollView = _pageSV;

            // The thumbnail reference is found once and reused when the cell is set up again.
            if (_osomatsuImage == null)
            {
                _osomatsuImage = transform.Find("OsomatsuImage").GetComponent<OsomatsuThumbnail>();
            }

            // キャラクターIDを10の位で切る
            int characterId = (_osomatsuInfo.characterId / 10) * 10;
            // Thumbnails are shown by base id: 127 and 120 both display the image for 120.
            _osomatsuImage.SetCharacterImage(characterId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            // 解錠の判定
            if (_osomatsuInfo.enabled)
            {
                // 解錠表示の板
                _osomatsuImage.SetFrameImage(false);
                // Unlocked characters drop the frame and tint, and the cell's 2D collider is
                // turned off so it no longer takes taps.
                _osomatsuImage.SetColorImage(Color.white);

                // コライダータップ判定を制御
                transform.collider2D.enabled = false;
            }
            else
            {
                // 解錠表示の板
                _osomatsuImage.SetFrameImage(true);
                // Locked characters get the frame and a grey tint; the collider keeps its prefab
                // state.
                _osomatsuImage.SetColorImage(Color.gray);
            }
        }

        /// <summary>
        /// キャラクターの状態を更新する
        /// </summary>
        public void UpdateChara()
        {
            // Reads the stored record, so the look changes only if its enabled flag became true
            // after setup; a record that is still locked leaves the cell as it is.
            if (_osomatsuInfo.enabled)
            {
                // 解錠表示の板
                _osomatsuImage.SetFrameImage(false);
                _osomatsuImage.SetColorImage(Color.white);

                // コライダータップ判定を制御
                transform.collider2D.enabled = false;
            }
        }

        /// <summary>
        /// Base id used by the manager's click handling; 127 becomes 120.
        /// </summary>
        public override int characterId {
            get {
                return (_osomatsuInfo.characterId / 10) * 10;
            }
        }

        /// <summary>
        /// 松ガチャモードの時に使用するセットアップ
        /// </summary>
        /// <param name="manager">Manager.</param>
        /// <param name="page">Page.</param>
        /// <param name="info">Info.</param>
        /// <param name="parentSV">Parent s.</param>
        /// <param name="pageSV">Page s.</param>
        public void SetMatsuData(OshimatsuManager manager, int page, OsomatsuInfo info, UIScrollView parentSV, UIScrollView pageSV)
        {
            _manager = manager;
            _osomatsuInfo = info;
            _parentSV = parentSV;
            _pageSV = pageSV;
            // A copy with enabled forced to false drives the look, so this cell is always drawn
            // framed and grey, while _osomatsuInfo keeps the original record.
            OsomatsuInfo _oi = new OsomatsuInfo();
            _oi.characterId = _osomatsuInfo.characterId;
            _oi.enabled = false;
            _oi.getCount = _osomatsuInfo.getCount;
            _oi.level = _osomatsuInfo.level;
            _oi.prefKey = _osomatsuInfo.prefKey;

            OshimatsuListPageDragScrollView dragScroll = GetComponent<OshimatsuListPageDragScrollView>();
            dragScroll.scrollView = _parentSV;
            dragScroll.pageScrollView = _pageSV;

            if (_osomatsuImage == null)
            {
                _osomatsuImage = transform.Find("OsomatsuImage").GetComponent<OsomatsuThumbnail>();
            }

            // キャラクターIDを10の位で切る
            int characterId = (_oi.characterId / 10) * 10;
            _osomatsuImage.SetCharacterImage(characterId, OsomatsuThumbnail.ImageType.THUMBNAIL);

            // 解錠の判定
            if (!_oi.enabled)
            {
                // 解錠表示の板
                _osomatsuImage.SetFrameImage(true);
                // Unlike SetData, no branch here touches the collider.
                _osomatsuImage.SetColorImage(Color.gray);
            }
        }
    }
}
