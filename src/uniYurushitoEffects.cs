/*
 * Plays labeled effect animations on the MovieClipBehaviour attached to the same GameObject,
 * looking the component up on every call.
 */
using UnityEngine;
using pumpkin.display;

public class uniYurushitoEffects : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {

    }
    public void Attack(string attacknum)
    {
        gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Attack" + attacknum);
    }

    /// <summary>
    /// ドリルのチャージ開始
    /// </summary>
    public void Charge()
    {
        gameObject.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay("Charge");
    }

    public bool UpdateMotionCheck(string attacknum)
    {
        
        // True only while the clip is on the matching label, e.g. "2" checks "UpdateMotion2".
        if (gameObject.GetComponent<MovieClipBehaviour>().movieClip.currentLabel == "UpdateMotion" + attacknum)
        {
            return true;
        }
        return false;
    }
}
