/*
 * Draws numbers as rows of atlas sprites whose names come from a format string with one character
 * substituted. SetValue renames the sprite on this object, and Start applies oneValue with the
 * first format when it is set. CreateByPrefab builds a parent widget and lays out one sprite per
 * character from left to right.
 */
using UnityEngine;
using Framework.Base;

public class MtBMFont : MonoBehaviourBase
{
    public const string PREFAB_PATH = "LoadAssets/MtBMFontTex";

    public const string FORMAT_TYPE1 = "07_Num_{0}";
    public const string FORMAT_TYPE2 = "07_Num2_{0}";
    public const string FORMAT_TYPE3 = "07_Num3_{0}";
    public const string FORMAT_TYPE4 = "07_Num4_{0}";
    public const string FORMAT_TYPE5 = "07_Num5_{0}";

    public string oneValue;

    public override void Start()
    {
        base.Start();

        if (oneValue != null)
        {
            SetValue(oneValue, FORMAT_TYPE1);
        }
    }

    public void SetValue(string value, string format = FORMAT_TYPE1)
    {
        UISprite sprite = GetComponent<UISprite>();
        sprite.spriteName = string.Format(format, value);
    }

    public static GameObject CreateByPrefab(GameObject parent, string value, string format, string name = null, int depth = 0)
    {
        if (name == null)
        {
            name = "MtBMFont";
        }

        float width = 0f;

        //instantiate時にspritename設定
        GameObject prefab = (GameObject)Resources.Load((PREFAB_PATH));
        GameObject groupObj = new GameObject(name);
        UIWidget widget = groupObj.AddComponent<UIWidget>();
        groupObj.transform.parent = parent.transform;
        groupObj.transform.localPosition = Vector3.zero;
        groupObj.transform.localScale    = Vector3.one;
 
        // Post-increment: with depth 5 the group widget gets 5 and the characters get 6, 7 and so
        // on.
        widget.depth = depth++;

        for (int i = 0; i < value.Length; i++)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(prefab);
            UISprite spriteComp = obj.GetComponent<UISprite>();

            // For value "12" and FORMAT_TYPE1 the sprites are 07_Num_1 and 07_Num_2, so each
            // character needs a matching atlas sprite.
            spriteComp.spriteName = string.Format(format, value.Substring(i, 1));

            obj.transform.parent = groupObj.transform;
            
            // Each sprite is centered half its atlas width past the running total: widths 20 and
            // 30 give centers 10 and 35 and a total of 50, so the row starts at the group origin
            // and grows rightward.
            float defaultWidth = spriteComp.GetAtlasSprite().width;
            float defaultHeight = spriteComp.GetAtlasSprite().height;

            //transformする
            obj.transform.localPosition = new Vector3(
                x : width + (defaultWidth * 0.5f),
                y : 0,
                z : 999f
            );

            obj.transform.localScale = Vector3.one;

            obj.layer = parent.layer;
            spriteComp.depth = depth++;

            width += defaultWidth;
        }

        groupObj.layer = parent.layer;

        return groupObj; 
    }
}
