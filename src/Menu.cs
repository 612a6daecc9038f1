/*
 * Slides the menu buttons into place over the first frames of the scene, moving each by one fixed
 * step per frame. Update counts frames and calls one mover per button. Each mover checks its own
 * frame window, finds its button by name and nudges its local position. GoDebug is a separate
 * entry point that loads the debug room scene.
 */
using Framework.Common;
using Framework.ResourceManagement;
using Framework.Utils;
using Game.Scripts.Animation.UI;
using Game.Scripts.Common;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Helpers;
using Game.Scripts.Common.PlayerRepo;
using Game.Scripts.Common.UI.Debug;
using LibUniSWF;
using UnityEngine;

public class Menu : MonoBehaviour {

	#region SerializableFiled
	#endregion

	#region MemberVariablees
	[SerializeField]
	GameObject debugButton;

	
	bool _isFirstConnecting;
	#endregion


	#region PrivateUnityMethods
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	int _currentFrame;
	/// <summary>
	/// The counter is incremented before any mover runs, so the first Update sees frame 1. It keeps
	/// growing after the last window closes, and from then on every mover returns early.
	/// </summary>
	void Update() {
		if(_currentFrame == 0) {
		}

		_currentFrame++;

		// Notice
		UpdateNoticePos();

		// Present
		UpdatePresentPos();

        // Help
        UpdateHelpPos();

        // Bonus
        UpdateBonusPos();

        // Option
        UpdateOptionPos();

		// Title
		UpdateTitlePos();

		// Opening
		UpdateOpeningPos();

		// Friend
		UpdateFriendPos();
	}

	void UpdateNoticePos() {
		// Moves right on frames 1 to 7: seven steps of 90 give 630 units in total.
		if(_currentFrame > 7) {
			return;
		}

		var obj = GameObject.Find("NoticeButton");
		var tf = obj.transform;

		var v = tf.localPosition;
		v.x += 90.0f;

		tf.localPosition = v;
	}

	void UpdatePresentPos() {
		// Frames 3 to 9, seven steps right for 630 units, starting two frames after the notice
		// button.
		if(_currentFrame < 3) {
			return;
		}

		if(_currentFrame > 9) {
			return;
		}

		var obj = GameObject.Find("PresentButton");
		var tf = obj.transform;

		var v = tf.localPosition;
		v.x += 90.0f;

		tf.localPosition = v;
	}

    void UpdateHelpPos() {
        // Frames 5 to 11, seven steps right for 630 units; this is the latest start among the
        // horizontal movers.
        if (_currentFrame < 5) {
            return;
        }

        if (_currentFrame > 11) {
            return;
        }

        var obj = GameObject.Find("HelpButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x += 90.0f;

        tf.localPosition = v;
    }

    void UpdateOptionPos() {
        // Same frames as the notice button, 1 to 7, but moving left by 630 units in total.
        if (_currentFrame > 7) {
            return;
        }

        var obj = GameObject.Find("OptionButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x -= 90.0f;

        tf.localPosition = v;
    }

    void UpdateBonusPos() {
        // Frames 3 to 9 to the left; the friend and opening buttons use the same window, so these
        // three move together.
        if (_currentFrame < 3) {
            return;
        }

        if (_currentFrame > 9) {
            return;
        }

        var obj = GameObject.Find("BonusButton");
        var tf = obj.transform;

        var v = tf.localPosition;
        v.x -= 90.0f;

        tf.localPosition = v;
    }

	void UpdateFriendPos() {
		if(_currentFrame < 3) {
			return;
		}
		
		if(_currentFrame > 9) {
			return;
		}
		
		var obj = GameObject.Find("FriendButton");
		var tf = obj.transform;
		
		var v = tf.localPosition;
		v.x -= 90.0f;
		
		tf.localPosition = v;
	}

	void UpdateTitlePos() {
		// Runs on frames 11 to 14, four steps of 45 up for 180 units, starting on the help
		// button's last step.
		if(_currentFrame < 11) {
			return;
		}
		
		if(_currentFrame > 14) {
			return;
		}

		if(_currentFrame == 12) {

		}
		var obj = GameObject.Find("TitleButton");
		var tf = obj.transform;
		
		var v = tf.localPosition;
		v.y += 45.0f;
		
		tf.localPosition = v;
	}

	void UpdateOpeningPos() {
		if(_currentFrame < 3) {
			return;
		}
		
		if(_currentFrame > 9) {
			return;
		}
		
		var obj = GameObject.Find("OpeningButton");
		var tf = obj.transform;
		
		var v = tf.localPosition;
		v.x -= 90.0f;
		
		tf.localPosition = v;
	}

	#endregion
	
	#region PublicMethods
	public void GoDebug() {
		// Loads the scene named "Debugroom" through the shared scene loader with the normal
		// transition.
		SingletonMonoBehaviour<SceneLoadManager>.Instance.LoadStart("Debugroom", SceneLoadManager.AnimMode.Normal);
	}
	#endregion
}
