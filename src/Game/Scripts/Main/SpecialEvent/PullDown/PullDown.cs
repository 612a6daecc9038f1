/*
 * Builds a drop-down of reward rank thresholds from the event repository's remuneration items and
 * slides it open or shut on click. Start fills the list first and then hides both the background
 * and the panel. OnClickEvent tweens _pullDownObj between y 300 and y -115 over 0.2 s. While a
 * tween runs, _isWait is set and the clicked object's collider is off, so clicks during the
 * animation are ignored. Update sets the camera's local y to the negative of the root's local y on
 * every frame.
 */
using UnityEngine;
using Game.Scripts.Common.Data;
using Qualaro.Unity.Utils;
using System.Collections.Generic;
using Game.Scripts.Common;
using Framework.Utils;

namespace Game.Scripts.Main.SpecialEvent.PullDown{
    public class PullDown : Framework.Base.MonoBehaviourBase {

        [SerializeField] private GameObject _pullDownBg;
        [SerializeField] private GameObject _pullDownObj;
        [SerializeField] private GameObject _cameraObj;
        [SerializeField] private GameObject _rootObj;
        [SerializeField] private GameObject _list;

        /// <summary>
        /// Tracks whether the panel is open or closed; it flips as soon as a click is accepted,
        /// before the tween ends.
        /// </summary>
        private bool _isOpen = false;
        /// <summary>
        /// True from an accepted click until its tween callback runs; clicks that arrive in that
        /// window return at once.
        /// </summary>
        private bool _isWait = false;


        public override void Start() {
            base.Start ();

            // Setup runs while the objects are still active; both are deactivated only afterwards,
            // so the items already exist when the panel is first shown.
            Setup();
            
            _pullDownBg.SetActive(false);
            _pullDownObj.SetActive(false);
        }

        public void Setup(){
            //グリッドオブジェ
            UIGrid grid = _list.transform.Find("Grid").GetComponent <UIGrid>();
            // The single item placed under Grid is the template: it becomes the first row, and
            // every other row is a clone of it.
            GameObject listObj = _list.transform.Find("Grid/PullDownListItem").gameObject;

            List<RemunerationItemMst> dataList = Singleton<EventRepositories>.Instance.GetRemunerationItemData();

            //項目の数が0だったら消しておく
            if(dataList.Count == 0){
                listObj.gameObject.SetActive(false);
                return;
            }

            // With three entries, the template shows entry 0 and two clones show entries 1 and 2.
            for(int i = 0, j = dataList.Count; i < j; i++){

                PullDownListItem item = null;

                if(i == 0){
                    item = listObj.GetComponent<PullDownListItem>();
                    item.SetListData(dataList[i]);
                }
                else{
                    GameObject newObj = Instantiate(listObj.gameObject) as GameObject;
                    // Each clone is parented under the grid's transform through GOUtil.AddChild.
                    Framework.Utils.GOUtil.AddChild(grid.transform, newObj.transform);

                    item = newObj.GetComponent<PullDownListItem>();
                    item.SetListData(dataList[i]);
                }
            }
        }

        public override void Update() {
            base.Update ();
            //ワールド座標の差でステージの位置を逆さに倒すので
            _cameraObj.transform.localPosition = new Vector3(_cameraObj.transform.localPosition.x, -_rootObj.transform.localPosition.y, _cameraObj.transform.localPosition.z);
        }
        
        public void OnClickEvent(GameObject target) {
            if(_isWait){
                return;
            }
            _isWait = true;
            // The clicked object's collider stays off until the tween's completion callback turns
            // it back on.
            target.collider2D.enabled = false;

            if(!_isOpen){
                _isOpen = true;

                _pullDownBg.SetActive(true);
                _pullDownObj.SetActive(true);

                // Opening activates both objects first, then slides the panel from y 300 down to y
                // -115 in 0.2 s with no delay.
                Qualaro.Unity.Utils.QUALARO_Action.MoveTo(_pullDownObj, 0.2f, new Vector3(0f, 300f, 0f), new Vector3(0, -115, 0), 0f, delegate(GameObject callBack) {
                    target.collider2D.enabled = true;
                    _isWait = false;
                });
            }else{
                _isOpen = false;

                // Closing slides the panel back up. The objects are deactivated only in the
                // callback, so the slide-out stays visible until it finishes.
                Qualaro.Unity.Utils.QUALARO_Action.MoveTo(_pullDownObj, 0.2f, new Vector3(0f, -115f, 0f), new Vector3(0, 300, 0), 0f, delegate(GameObject callBack) {
                    _pullDownBg.SetActive(false);
                    _pullDownObj.SetActive(false);

                    target.collider2D.enabled = true;
                    _isWait = false;
                });
            }
        }
    }
}
