/*
 * Moves both of a footer button's nested clips, BtnMain/BtnMC and BlackMain/BlackMC, to one shared
 * frame label chosen from the requested state.
 */
using pumpkin.display;

public class FooterButton : UniBtn
{
    public enum FooterButtonState
    {
        STATE_ON,
        STATE_OFF,

    }

    /// <summary>
    /// フッターボタンの表示状態を設定します。
    /// </summary>
    /// <param name="state">State.</param>
    public void SetSkinState(FooterButtonState state)
    {
        // The clip is built on first use. A missing or differently typed child makes its `as
        // MovieClip` lookup null, and the next call on it then throws.
        if(_movieClip == null) _InitMc();
        MovieClip mcMain = _movieClip.getChildByName("BtnMain") as MovieClip;
        MovieClip mc = mcMain.getChildByName("BtnMC") as MovieClip;
        MovieClip bcMain = _movieClip.getChildByName("BlackMain") as MovieClip;
        MovieClip bc = bcMain.getChildByName("BlackMC") as MovieClip;
        // STATE_ON picks label "on", and every other value picks "off", so both clips always show
        // the same state.
        string labelStr = state == FooterButtonState.STATE_ON ? "on" : "off";

        mc.gotoAndStop(labelStr);
        bc.gotoAndStop(labelStr);
    }
}
