/*
 * Lays out a row or column of page-indicator dots cloned from one template item and highlights one
 * of them. SetMax must run first to build the list, and it destroys and recreates the clones on
 * every call. SetEnabledIndex then switches each dot on or off.
 */
using UnityEngine;
using System.Collections.Generic;
using Qualaro.Unity.Base;

namespace Qualaro.Unity.Display.Pager
{
    public class QUALARO_Pager : QUALARO_MonoBehaviour
    {

        public enum Arrancegement
        {
            Vertical,
            Horizontal,
        }
        [SerializeField]
        private QUALARO_PagerItem _pagerItem;
        [SerializeField]
        private Arrancegement _arrancegement;
        [SerializeField]
        private float _interval;
        /// <summary>
        /// Index 0 is always the template itself; the remaining entries are clones it owns and
        /// destroys.
        /// </summary>
        private List<QUALARO_PagerItem> _pagers;

        public void SetMax( int max )
        {
            if (_pagerItem == null)
            {
                return;
            }
            // With zero or one page no indicator is shown and any previous list is kept as is.
            if (max <= 1)
            {
                _pagerItem.gameObject.SetActive(false);
                return;
            }
            _pagerItem.gameObject.SetActive(true);
            if (_pagers != null)
            {
                // Starts at 1 so the template, reused as dot 0, survives.
                for (int j = 1; j < _pagers.Count; j++)
                {
                    Destroy(_pagers[j].gameObject);
                }
                Vector3 p = _pagerItem.transform.localPosition;
                // Undoes the previous layout's offset: with 3 dots at interval 20 the template sat
                // 20 to the left of centre, and adding back 20 restores it before recomputing.
                float back = (_pagers.Count - 1) * _interval / 2;
                _pagerItem.transform.localPosition = _arrancegement == Arrancegement.Horizontal ? new Vector3(p.x + back, p.y, p.z) : new Vector3(p.x, p.y + back, p.z);
            }
            _pagers = new List<QUALARO_PagerItem>();
            Vector3 defVec = _pagerItem.transform.localPosition;
            // Centres the dots on the template's original position. Example: max 3, interval 20
            // gives halfWidth 30 and halfInterval 10, so the dots sit at -20, 0 and +20.
            float totalWidth = max * _interval;
            float halfWidth = totalWidth / 2;
            float halfInterval = _interval / 2;

            for (int dotIndex = 0; dotIndex < max; dotIndex++ )
            {

                if (dotIndex == 0)
                {
                    _pagerItem.SetEnabled(false);
                    _pagers.Add(_pagerItem);
                    if (_arrancegement == Arrancegement.Horizontal)
                    {
                        _pagerItem.transform.localPosition = new Vector3(defVec.x - halfWidth + halfInterval, defVec.y, defVec.z);
                    }
                    else
                    {
                        _pagerItem.transform.localPosition = new Vector3(defVec.x , defVec.y - halfWidth + halfInterval, defVec.z);
                    }
                }
                else
                {
                    // Copies of the template inherit its current local position and state before
                    // being adjusted below.
                    QUALARO_PagerItem dup = Instantiate(_pagerItem) as QUALARO_PagerItem;

                    dup.SetEnabled(false);
                    // Reparenting under the template's parent keeps world scale, so the local
                    // scale is copied back to match the template.
                    dup.transform.parent = _pagerItem.transform.parent;
                    dup.transform.localScale = _pagerItem.transform.localScale;

                    if (_arrancegement == Arrancegement.Horizontal)
                    {
                        dup.transform.localPosition = new Vector3(defVec.x + _interval * dotIndex - halfWidth + halfInterval, defVec.y, defVec.z);
                    }
                    else
                    {
                        // In vertical mode the y value rises with the index, so dot 0 sits at the
                        // lowest position.
                        dup.transform.localPosition = new Vector3(defVec.x , defVec.y + _interval * dotIndex - halfWidth + halfInterval, defVec.z);
                    }
                    _pagers.Add(dup);
                }
            }
        }


        public void SetEnabledIndex( int index )
        {
            if (_pagers == null )
            {
                // Called before any successful SetMax, this simply hides the template.
                _pagerItem.gameObject.SetActive(false);
                return;
            }
            for ( int i = 0; i < _pagers.Count ; i++ )
            {
                // Exactly one dot is highlighted; an out-of-range index leaves every dot disabled.
                if (i == index)
                {
                    _pagers[i].SetEnabled(true);
                }
                else
                {
                    _pagers[i].SetEnabled(false);
                }
            }
        }
    }
}
