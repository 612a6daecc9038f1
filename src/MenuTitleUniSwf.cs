/*
 * Delays the title movie clip. Update counts frames from Start, and on exactly the eighth frame it
 * raises the clip renderer's render queue to 4000 and jumps to the "Display" label.
 */
using Framework.ResourceManagement;
using Framework.Utils;
using Game.Scripts.Common.Base;
using Game.Scripts.Common.Data;
using Game.Scripts.Animation.UI;
using LibUniSWF;
using UnityEngine;
using Framework.Plugin;
using Game.Scripts.Common.Global;
using Game.Scripts.Common;

public class MenuTitleUniSwf : MonoBehaviour {

    #region MemberVariablees

    int _currentFrame;
    #endregion

    #region PrivateUnityMethods
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start() {
        _currentFrame = 0;
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update() {

        _currentFrame++;

		if(_currentFrame == 8) {
            MovieClipBehaviour mcBehaviour = GetComponent<MovieClipBehaviour>();
            // 4000 is Unity's Overlay queue, drawn after the transparent queue, so the title
            // renders above ordinary scene objects.
            mcBehaviour.renderer.material.renderQueue = 4000;
			GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Display");
		}
    }

    #endregion

    #region PublicMethods

    #endregion

    #region ProtectedMethods

    #endregion
}
