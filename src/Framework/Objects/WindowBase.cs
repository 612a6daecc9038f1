/*
 * Base window that opens and closes with fade and move tweens on a background sheet and a content
 * root. Touch input is locked while a transition runs. The window counts tween completions by the
 * target's name and finishes the transition only after all three expected completions arrive. It
 * then clears the busy flags, runs the _OnOpened or _OnClosed hook and the matching callback, and
 * unlocks touch. Show and close calls made during a transition, or when either object is
 * unassigned, are ignored.
 */
using UnityEngine;
using Framework.Action;
using Framework.Base;
using Framework.Utils;

namespace Framework.Objects
{
    public class WindowBase : MonoBehaviourBase
    {
        public delegate void OnClosedCallback();
        public delegate void OnOpenedCallback();
        public enum Phase
        {
            OPEN,
            CLOSE,
        }

        [SerializeField] protected GameObject _colorSheet;
        [SerializeField] protected GameObject _contentRoot;

        /// <summary>
        /// Set for the whole show or close transition and cleared only in _OnFinishedTween; it
        /// blocks new transitions.
        /// </summary>
        protected bool _isRunningAction;
        protected bool _isClosing;
        protected Phase _phase;
        protected int _totalSheetTweenCount;
        protected int _totalContentTweenCount;
        protected int _finishedSheetTweenCount;
        protected int _finishedContentTweenCount;
        protected OnOpenedCallback _onOpenedCallback;
        protected OnClosedCallback _onClosedCallback;
        [SerializeField] protected bool _autoDestroy = true;

        public override void Awake()
        {
            base.Awake();
            _phase = Phase.CLOSE;
            _isClosing = false;

            if (_contentRoot != null)
            {
                // The content is parked far off-position until the first open moves it into place.
                _contentRoot.transform.localPosition = new Vector3(10000, 10000, 0);
            }
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// トゥイーンのカウント情報の初期化
        /// </summary>
        protected void _ResetTweenCount()
        {
            _totalSheetTweenCount = 0;
            _totalContentTweenCount = 0;
            _finishedSheetTweenCount = 0;
            _finishedContentTweenCount = 0;
        }

        /// <summary>
        /// 事前にゲームオブジェクトがアサインされているか.
        /// </summary>
        /// <returns>アサインされていればTrue.</returns>
        protected bool _ExistGameObject()
        {
            return (_colorSheet != null) && (_contentRoot != null);
        }

        /// <summary>
        /// フェードアップで表示
        /// </summary>
        public void ShowWithFadeUp(float delay = 0.4f, float alpha = 1.0f)
        {
            // Calls made during the closing animation or any other transition are ignored; for
            // example, a close requested mid-open does nothing.
            if ((!_ExistGameObject() || isRunningAction)
                || _isClosing)
            {
                return;
            }
            TouchInterceptor.Lock();
            _isRunningAction = true;

            _ResetTweenCount();
            // These totals must match the tweens started below: one sheet fade, plus a content
            // fade and a content move.
            _totalSheetTweenCount = 1;
            _totalContentTweenCount = 2;

            GOUtil.SetAlpha(_colorSheet, 0.0f);
            GOUtil.SetAlpha(_contentRoot, 0.0f);
            Vector3 pos = _contentRoot.transform.localPosition;
            pos.y = -100.0f;

            gameObject.SetActive(true);
            _phase = Phase.OPEN;

            CustomAction.Instance.FadeTo(_colorSheet, 0.2f, 0.5f, 0, 0, _OnFinishedTween);
            // The content tweens start only after the delay. If the content root has been
            // destroyed by then, the transition never finishes, and touch stays locked.
            CustomAction.Instance.CallWaitForSeconds(delay, () =>
            {
                if (_contentRoot == null) return;
                CustomAction.Instance.FadeTo(_contentRoot, 0.3f, alpha, 0, 0, _OnFinishedTween);
                CustomAction.Instance.MoveTo(_contentRoot, 0.3f, new Vector3(0, -100, 0), new Vector3(0, 0), 0, _OnFinishedTween);
            });
        }

        /// <summary>
        /// フェードダウンで消える
        /// </summary>
        public void CloseWithFadeDown(OnClosedCallback callback = null)
        {
            if ((!_ExistGameObject() || isRunningAction)
                || _isClosing)
            {
                return;
            }
            TouchInterceptor.Lock();
            _isRunningAction = true;
            _isClosing = true;

            // Overwrites any callback set through onClosed, including with null.
            _onClosedCallback = callback;
            _ResetTweenCount();
            _totalSheetTweenCount = 1;
            _totalContentTweenCount = 2;
            _phase = Phase.CLOSE;

            // The _ExistGameObject guard above has already rejected a null content root, so this
            // early return is not reached in practice.
            if (_contentRoot == null) return;

            CustomAction.Instance.FadeTo(_colorSheet, 0.2f, 0, GOUtil.GetAlpha(_colorSheet), 0, _OnFinishedTween);
            CustomAction.Instance.FadeTo(_contentRoot, 0.2f, 0, GOUtil.GetAlpha(_contentRoot), 0, _OnFinishedTween);
            CustomAction.Instance.MoveTo(_contentRoot, 0.2f, _contentRoot.transform.localPosition, new Vector3(0, -100), 0, _OnFinishedTween);
        }

        /// <summary>
        /// トゥイーンのコンプリート
        /// </summary>
        protected void _OnFinishedTween(GameObject target)
        {
            if (!target) return;
            // Matching is by name, so if the sheet and the content root share a name, every
            // completion counts for both.
            if (target.name == _colorSheet.name) _finishedSheetTweenCount++;
            if (target.name == _contentRoot.name) _finishedContentTweenCount++;
            if (_finishedSheetTweenCount == _totalSheetTweenCount &&
                _finishedContentTweenCount == _totalContentTweenCount)
            {
                _isRunningAction = false;
                // Flags are cleared before the hooks run, so a hook may start a new transition
                // right away.
                _isClosing = false;
                if (_phase == Phase.OPEN)
                {
                    _OnOpened();
                    if (_onOpenedCallback != null) _onOpenedCallback();
                }
                else if (_phase == Phase.CLOSE)
                {
                    _OnClosed();
                    if (_onClosedCallback != null) _onClosedCallback();
                }
                TouchInterceptor.Unlock();
            }
        }

        /// <summary>
        /// 画面表示の完了.
        /// </summary>
        protected virtual void _OnOpened()
        {
        }

        /// <summary>
        /// 画面が消えた後の処理.
        /// </summary>
        protected virtual void _OnClosed()
        {
            // When _autoDestroy is on, a closed window is destroyed rather than reused.
            if(_autoDestroy)Destroy(gameObject);
        }

        /// <summary>
        /// 何かのアクション中かのステータスを返す
        /// </summary>
        public bool isRunningAction 
        { 
            get { return _isRunningAction; }
        } 

        public OnOpenedCallback onOpened
        {
            set { _onOpenedCallback = value; }
        }

        public OnClosedCallback onClosed
        {
            set { _onClosedCallback = value; }
        }
    }
}
