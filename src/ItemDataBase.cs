/*
 * Static lookup for the nine puzzle items, keyed by ItemType value or, with isShop set, by shop
 * slot. getShopIndex turns a shop slot into an ItemType value before any lookup. Prices and counts
 * are read live from ItemDataRepositories. Names, descriptions and sprite ids are rewritten into
 * shared static arrays on every call and then indexed. A second name lookup keys on the
 * sprite-style id string and also knows coins.
 */
using UnityEngine;
using Game.Scripts.Common;
using Game.Scripts.Common.Data;
using System.Collections.Generic;

public static class ItemDataBase
{
    /// <summary>
    /// Values 0 to 8 double as indexes into the static arrays below, so their order and count must
    /// match ItemKindMath.
    /// </summary>
    public enum ItemType
    {
        Turn = 0,
        YuruBall,
        AngelBall,
        Impact,
        Time,
        S_YuruBall,
        Longinus,
        Life,
        Star,
    }


    /// <summary>
    /// Maps shop slot to ItemType value as a permutation of 0 to 8; for example, slot 0 gives 7
    /// (Life), slot 2 gives 0 (Turn) and slot 8 gives 2 (AngelBall).
    /// </summary>
    public static int getShopIndex(int i)
    {

        switch (i)
        {
            case ((int) ItemType.Turn):
                return 7;
            case ((int) ItemType.YuruBall):
                return 8;
            case ((int) ItemType.AngelBall):
                return 0;
            case ((int) ItemType.Impact):
                return 4;
            case ((int) ItemType.Time):
                return 6;
            case ((int) ItemType.S_YuruBall):
                return 3;
            case ((int) ItemType.Longinus):
                return 1;
            case ((int) ItemType.Life):
                return 5;
            case ((int) ItemType.Star):
                return 2;
            // Any value outside 0 to 8 passes through unchanged, so later array lookups throw on
            // it.
            default:
                return i;
        }
    }

    private static Dictionary<string, int> rl;

    /// <summary>
    /// Sizes every array below and equals the nine ItemType members.
    /// </summary>
    private static int ItemKindMath = 9;
    private static string[] ItemName = new string[ItemKindMath];
    private static string[] ItemDiscript = new string[ItemKindMath];
    private static int[] ItemCount = new int[ItemKindMath];
    private static int[] ItemPrice = new int[ItemKindMath];
    private static string[] spriteName = new string[ItemKindMath];
    
    /// <summary>
    /// Looks up the price by ItemType value, first converting a shop slot through getShopIndex when
    /// isShop is true.
    /// </summary>
    public static int ReturnItemPrice(int itemNumber, bool isShop = false)
    {
        if(isShop)
        {

            itemNumber = getShopIndex(itemNumber);
        }
        switch (itemNumber)
        {
            case ((int)ItemType.Turn):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.ADD_TURN));
            case ((int)ItemType.YuruBall):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.CAPTURE_BALL));
            case ((int)ItemType.AngelBall):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.ANGEL_BALL));
            case ((int)ItemType.Impact):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.INPACT_PIECE));
            case ((int)ItemType.Time):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.ADD_TIME));
            case ((int)ItemType.S_YuruBall):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.SUPER_CAPTURE_BALL));
            case ((int)ItemType.Longinus):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.DELETE_ONE_PIECE));
            case ((int)ItemType.Life):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.LIFE_MAX));
            case ((int)ItemType.Star):
                return (ItemDataRepositories.Instance.GetItemPrice(ItemDataRepositories.STAR));

            // Unknown indexes price at 0 here, unlike the array-based getters, which throw.
            default:
                return 0;
        }
    }
    public static int ReturnItemCount(int itemNumber, bool isShop = false)
    {
        if (isShop)
        {

            itemNumber = getShopIndex(itemNumber);
        }
        // All nine counts are fetched from the repository on every call, though only the requested
        // one is returned.
        ItemCount[(int)ItemType.Turn] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.ADD_TURN);
        ItemCount[(int)ItemType.YuruBall] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.CAPTURE_BALL);
        ItemCount[(int)ItemType.AngelBall] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.ANGEL_BALL);
        ItemCount[(int)ItemType.Impact] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.INPACT_PIECE);
        ItemCount[(int)ItemType.Time] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.ADD_TIME);
        ItemCount[(int)ItemType.S_YuruBall] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.SUPER_CAPTURE_BALL);
        ItemCount[(int)ItemType.Longinus] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.DELETE_ONE_PIECE);
        ItemCount[(int)ItemType.Life] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.LIFE_MAX);
        ItemCount[(int)ItemType.Star] = ItemDataRepositories.Instance.GetItemCount(ItemDataRepositories.STAR);
        // An itemNumber outside 0 to 8 throws IndexOutOfRangeException.
        return ItemCount[itemNumber];
    }
    public static string ReturnItemName(int itemNumber, bool isShop = false)
    {
        if (isShop)
        {

            itemNumber = getShopIndex(itemNumber);
        }
        // The name table is refilled on each call before indexing, so it needs no separate setup
        // step.
        ItemName[(int)ItemType.Turn] = "ターンの実";
        ItemName[(int)ItemType.YuruBall] = "ゆるボール";
        ItemName[(int)ItemType.AngelBall] = "エンジェルボール";
        ItemName[(int)ItemType.Impact] = "インパクトピース";
        ItemName[(int)ItemType.Time] = "タイムの実";
        ItemName[(int)ItemType.S_YuruBall] = "スーパーゆるボール";
        ItemName[(int)ItemType.Longinus] = "ゆるいロンギヌス";
        ItemName[(int)ItemType.Life] = "ライフ";
        ItemName[(int)ItemType.Star] = "スター";
        return ItemName[itemNumber];
    }

    /// <summary>
    /// Keys on the same ids that ReturnSpriteName returns, plus "coin", which has no ItemType
    /// value.
    /// </summary>
    public static string ReturnItemName(string itemID, bool isShop = false)
    {
        if(isShop)
        {
        }
       
        switch (itemID)
        {
            case "turn":
                return "ターンの実";
            case "yuruball_n":
                return "ゆるボール";
            case "yuruball_ss":
                return "エンジェルボール";
            case "impact":
                return "インパクトピース";
            case "time":
                return "タイムの実";
            case "yuruball_s":
                return "スーパーゆるボール";
            case "longinus":
                return "ゆるいロンギヌス";
            case "life":
                return "ライフ";
            case "star":
                return "スター";
            case "coin":
                    return "ゆるコイン";
        }

        // Any id not listed yields an empty string rather than throwing.
        return string.Empty;
    }
    public static string ReturnItemDiscript(int itemNumber, bool isShop = false)
    {
        if (isShop)
        {

            itemNumber = getShopIndex(itemNumber);
        }
        // Text uses embedded \n breaks for multi-line display.
        ItemDiscript[(int)ItemType.Turn] = "ターン数を５追加できるよ！";
        ItemDiscript[(int)ItemType.YuruBall] = "弱ったゆるしとなら、捕まえて\n仲間にする事ができるかも・・・？！";
        ItemDiscript[(int)ItemType.AngelBall] = "弱ったゆるしとに使うと\n必ず仲間にする事ができるよ！";
        ItemDiscript[(int)ItemType.Impact] = "好きなピースをひとつだけ\nインパクトピースに変えちゃうよ！";
        ItemDiscript[(int)ItemType.Time] = "タイムを10秒追加できるよ！";
        ItemDiscript[(int)ItemType.S_YuruBall] = "ゆるボールよりも、もっとゆるしとを\n仲間にしやすいアイテム！";
        ItemDiscript[(int)ItemType.Longinus] = "好きなピースをひとつだけ消せるぞ！";
        ItemDiscript[(int)ItemType.Life] = "パズルに挑戦するために必要だよ。";
        ItemDiscript[(int)ItemType.Star] = "ゆるしとをそだてるために\n必要なアイテム。とても貴重だぞ。";

        return ItemDiscript[itemNumber];
    }
    public static string ReturnSpriteName(int itemNumber, bool isShop = false)
    {
        if (isShop)
        {

            itemNumber = getShopIndex(itemNumber);
        }
        // These ids match the string keys accepted by the string overload of ReturnItemName.
        spriteName[(int)ItemType.Turn] = "turn";
        spriteName[(int)ItemType.YuruBall] = "yuruball_n";
        spriteName[(int)ItemType.AngelBall] = "yuruball_ss";
        spriteName[(int)ItemType.Impact] = "impact";
        spriteName[(int)ItemType.Time] = "time";
        spriteName[(int)ItemType.S_YuruBall] = "yuruball_s";
        spriteName[(int)ItemType.Longinus] = "longinus";
        spriteName[(int)ItemType.Life] = "life";
        spriteName[(int)ItemType.Star] = "star";
        return spriteName[itemNumber];
    }
}
