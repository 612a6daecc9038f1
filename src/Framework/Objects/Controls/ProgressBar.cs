/*
 * Wraps a UISlider as a progress bar with a percent label and a "current/total" count label.
 * Setting either count clamps current to total, then recomputes the ratio and writes it to the
 * slider. Child widgets are looked up lazily by name on each update, so the bar works even if no
 * update runs before the children exist. Slider change events refresh the percent label and report
 * PROGRESS or COMPLETE to a single registered callback.
 */
using UnityEngine;
using Framework.Base;

namespace Framework.Objects.Controls
{
	public class ProgressBar : MonoBehaviourBase
	{
        public delegate void OnChangeCallback(PBEvent type, float ratio);
        public enum PBEvent
        {
            PROGRESS,
            COMPLETE,
        }

        private OnChangeCallback _callback;
		private UISlider _slider;
		private UILabel _labelProgress;
		private UILabel _labelDownloadCount;
		private int _currentDownloadCount;
		private int _totalDownloadCount;

        public override void Start()
        {
			Initialize();
		}

		public override bool Initialize()
        {
			if (! base.Initialize()) return false;
			return true;
		}

        /// <summary>
        /// Each lookup is skipped once found; a missing child leaves its field null, and callers
        /// check for that before use.
        /// </summary>
        protected void _InitObject()
        {
            Transform tm;
            if (!_slider)
            {
                tm = transform.Find("Bar");
                if (tm != null) _slider = tm.GetComponent<UISlider>();
            }

            if (!_labelProgress)
            {
                tm = transform.Find("LabelProgress");
                if (tm != null) _labelProgress = tm.GetComponent<UILabel>();
            }

            if (!_labelDownloadCount)
            {
                tm = transform.Find("LabelDownloadCount");
                if (tm != null) _labelDownloadCount = tm.GetComponent<UILabel>();
            }
        }

        protected void _UpdateProgressLabel()
        {
			_InitObject();
			if (!_labelProgress) return;
            // Truncates rather than rounds; for example, 0.456 gives (int)45.6 = 45, shown as
            // "45%".
            _labelProgress.text = (int)(this.value * 100) + "%";
        }

		public void UpdateDownloadCount()
		{
			_InitObject();
            // A total of zero or less yields 0 instead of dividing by zero; for example, 3 of 8
            // gives 0.375.
            float ratio = _totalDownloadCount <= 0 ? 0 : (float)_currentDownloadCount / (float)_totalDownloadCount;

			if (_labelDownloadCount)
            _labelDownloadCount.text = _currentDownloadCount + "/" + _totalDownloadCount;

			this.value = ratio;
		}

		public int curerntDownloadCount
		{
			get { return _currentDownloadCount; }
            set 
			{ 
				_currentDownloadCount = value;
				AdjustmentCurrentCount();
			}
		}

		public int totalDownloadCount
		{
			get { return _totalDownloadCount; }
            set 
			{ 
				_totalDownloadCount = value;
				AdjustmentCurrentCount();
			}
		}

		protected void AdjustmentCurrentCount()
		{
			if (_currentDownloadCount > _totalDownloadCount)
			{
				// Example: a total of 10 and a current of 15 become 10, and the
				// UpdateDownloadCount call below sets the slider to 1.0 with the label "10/10".
				_currentDownloadCount = _totalDownloadCount;
				this.value = _currentDownloadCount;
			}
			UpdateDownloadCount();
		}

        public void OnChangeValue(GameObject target)
        {
            if (!target) return;
            UISlider slider = target.GetComponent<UISlider>();
            if (!slider) return;

            _UpdateProgressLabel();
            // The event ratio comes from the target's slider, while the label above reads this
            // bar's own slider.
            if (slider.value >= 1.0f)
            {
                _DispatchEvent( PBEvent.COMPLETE , slider.value );
            }
            else
            {
                _DispatchEvent( PBEvent.PROGRESS, slider.value );
            }
        }

        protected void _DispatchEvent(PBEvent type, float ratio)
        {
            if (_callback != null) _callback(type, ratio);
        }

        public float value
        {
            // Reads 0 and ignores writes until _InitObject has found the "Bar" child.
            get { return _slider ? _slider.value : 0; }
            set { if(_slider)_slider.value = value; }
        }

        public OnChangeCallback onChange
        {
            set { _callback = value; }
        }
	}
}
