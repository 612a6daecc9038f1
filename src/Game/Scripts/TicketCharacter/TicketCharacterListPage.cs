/*
 * Fills one page of the ticket character list. The page's index is read from the object's name,
 * the matching characters are fetched, and list items are created in the page's scroll view on a
 * four-column grid. The first character also gets a separate highlighted item in the first grid
 * cell. Scrolling is turned off for small lists.
 */
using UnityEngine;
using System.Collections.Generic;

using Game.Scripts.Oshimatsu;

using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Objects;
using Framework.Objects;

namespace Game.Scripts.TicketCharacter
{
    public class TicketCharacterListPage : OshimatsuListPage
    {
        public override void Setup(OshimatsuManager manager, UIScrollView pageScrollView)
        {
            _manager = manager;
            _scrollViewObj = transform.Find("IconScrollView").gameObject;
            _scrollBarObj = transform.Find("ScrollBar").gameObject;

            UIScrollView scrollView = _scrollViewObj.GetComponent<UIScrollView>();
            UIPanel panel = _scrollViewObj.GetComponent<UIPanel>();
            float height = panel.finalClipRegion.w;
            float width = panel.finalClipRegion.z;
            OshimatsuListPageDragScrollView dragScroll = transform.Find("DragScroll").GetComponent<OshimatsuListPageDragScrollView>();
            dragScroll.pageScrollView = pageScrollView;

            // おそ松の獲得数に応じた「他のキャラに変更できますよ」画面
            int oshimatsuIndex = int.Parse(name.Replace(LIST_PAGE_NAME, string.Empty));

            // The index comes from the object's name with LIST_PAGE_NAME removed, so the name must
            // end in digits; a name of LIST_PAGE_NAME followed by 3 yields 3.
            List<OsomatsuInfo> ownedChara = SingletonMonoBehaviour<OsomatsuRepositories>.Instance.GetOsomatsuInfoListByTypeAndLevel(oshimatsuIndex);
            // A null result ends Setup with an empty page and leaves the scroll view and bar as
            // they are.
            if (ownedChara == null)
            {
                /* この表示レベルにチケットキャラが0件なら、なにも表示しない */
                return;
            }

            //
            // 憑依をしていないもの(配置していないもの)
            // =======================================
            GameObject itemObj;
            TicketCharacterListPageItem item;

            // 一体分目立たせるようにするための表示.
            itemObj = ResourcseLoader.InstatiateObject("TicketCharacter/TicketMatsuListItem", _scrollViewObj.transform);
            item = itemObj.GetComponent<TicketCharacterListPageItem>();
            // The highlighted item is set up with SetMatsuData; the manager sends clicks on
            // objects whose names contain TicketMatsuListItem to its exchange flow.
            item.SetMatsuData(_manager, oshimatsuIndex, ownedChara[0], scrollView, pageScrollView);
            Vector2 imageSize = item.GetImageSize();
            // Column X_POINTS[0] scaled by 290, row 0, placed half an image height below the top:
            // y = -0.5 × image height.
            itemObj.transform.localPosition = new Vector3(
                (290f * X_POINTS[0]), (0 * -imageSize.y * 1) - (imageSize.y * 0.5f), 0);

            int ownedMatsuCount = ownedChara.Count;
            int cursor = 0;
            for (int i = 0; i < ownedMatsuCount; i++)
            {
                cursor++;

                // 各キャラのインスタンス.
                itemObj = ResourcseLoader.InstatiateObject("TicketCharacter/TicketCharacterListItem", _scrollViewObj.transform);
                item = itemObj.GetComponent<TicketCharacterListPageItem>();
                item.SetData(_manager, oshimatsuIndex, ownedChara[i], scrollView, pageScrollView);
                imageSize = item.GetImageSize();
                // Cells are shifted by one because the highlighted item holds cell 0, so
                // ownedChara[0] appears both there and in cell 1. Item i goes to column (i + 1) %
                // 4 and row (i + 1) / 4; i = 3 lands at column 0, row 1, y = -1.5 × image height.
                itemObj.transform.localPosition = new Vector3(
                     (290f * X_POINTS[(i + 1) % 4]), ((i + 1) / 4) * -imageSize.y * 1 - (imageSize.y * 0.5f), 0);
            }

            // Resets the scroll view once every item is in place.
            scrollView.ResetPosition();

            // The count excludes the highlighted item; with eight or fewer characters, scrolling
            // and the scroll bar are turned off.
            if (ownedMatsuCount <= 8)
            {
                // スクロールが有効にならず
                scrollView.enabled = false;
                // スクロールボーダーを非表示にする
                _scrollBarObj.SetActive(false);
            }
        }
    }
}
