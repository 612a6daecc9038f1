/*
 * Extension methods returning a widget's left, right, bottom and top edges in its parent's local
 * space from transform.localPosition, the pivot, and width or height multiplied by scale. Each
 * edge picks one of three cases: the pivot already sits on that edge, the pivot sits on the
 * opposite edge so the full scaled size is subtracted or added, or the pivot is centred on that
 * axis so half the size is used.
 */
#define DEBUG_LOG_OVERWRAP

using UnityEngine;

public static class UIWidgetExtensions
{
    public static float GetLocalLeft(this UIWidget self, float scale = 1f)
    {
        switch (self.pivot)
        {
            case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.Left:
			case UIWidget.Pivot.BottomLeft:
			{
                return self.transform.localPosition.x;
			}
			case UIWidget.Pivot.TopRight:
			case UIWidget.Pivot.Right:
			case UIWidget.Pivot.BottomRight:
			{
                return self.transform.localPosition.x - self.width * scale;
			}
			// The remaining pivots (Top, Center, Bottom) are centred horizontally; e.g. x = 100,
			// width = 40, scale 1 gives a left edge of 80, and GetLocalRight gives 120.
			default:
			{
                return self.transform.localPosition.x - self.width * scale * 0.5f;
			}
        }
    }

    public static float GetLocalRight(this UIWidget self, float scale = 1f)
    {
        switch (self.pivot)
        {
            case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.Left:
			case UIWidget.Pivot.BottomLeft:
			{
                return self.transform.localPosition.x + self.width * scale;
			}
			case UIWidget.Pivot.TopRight:
			case UIWidget.Pivot.Right:
			case UIWidget.Pivot.BottomRight:
			{
                return self.transform.localPosition.x;
			}
			default:
			{
                return self.transform.localPosition.x + self.width * scale * 0.5f;
			}
        }
    }
	
	public static float GetLocalBottom(this UIWidget self, float scale = 1f)
    {
        switch (self.pivot)
        {
            case UIWidget.Pivot.BottomLeft:
			case UIWidget.Pivot.Bottom:
			case UIWidget.Pivot.BottomRight:
			{
                return self.transform.localPosition.y;
			}
			case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.Top:
			case UIWidget.Pivot.TopRight:
			{
                // For a Top pivot at y = 50, height 20 and scale 2, the bottom is 50 - 40 = 10.
                return self.transform.localPosition.y - self.height * scale;
			}
			default:
			{
                // The remaining pivots (Left, Center, Right) are centred vertically, so half the
                // scaled height is used.
                return self.transform.localPosition.y - self.height * scale * 0.5f;
			}
        }
    }

    public static float GetLocalTop(this UIWidget self, float scale = 1f)
    {
        switch (self.pivot)
        {
            case UIWidget.Pivot.BottomLeft:
			case UIWidget.Pivot.Bottom:
			case UIWidget.Pivot.BottomRight:
			{
                return self.transform.localPosition.y + self.height * scale;
			}
			case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.Top:
			case UIWidget.Pivot.TopRight:
			{
                return self.transform.localPosition.y;
			}
			default:
			{
                return self.transform.localPosition.y + self.height * scale * 0.5f;
			}
        }
    }
}
