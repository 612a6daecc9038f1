/*
 * Fills the quest dialog's goal gauges and stage number with digit sprites, builds every kind of
 * board piece under piecesParent, and answers the board queries and swaps used during play. Pieces
 * live in the flat list pieces, indexed as row * fieldWidth + column, and fields holds the
 * matching cells. GetPieceBase and GetField return null outside that range, and the three-in-a-row
 * checks rely on this. A flick goes through PieceReplaceFlow, which checks adjacency and piece
 * state before PieceReplace starts the paired tweens that end in PieceReplaceCallback; special
 * pieces made during play are tracked in existSpecialPieceList until DirectPieceDestroy or their
 * own break removes them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using StageData;

/// <summary>
/// 各パズル本体のゲーム管理用クラス
/// </summary>
public partial class PazzleManager : MonoBehaviour {

    /// <summary>
    /// ステージ依頼文・ゲージの設定
    /// </summary>
    /// <param name="baseObj"></param>
    public void SetQuestData(GameObject baseObj)
    {
        // score doubles as the working remainder in each digit loop below, and it is reassigned
        // from quest data before every use, so the -1 start is never read.
        int score = -1;
        // These three lists are parallel, so entry k of each describes the same sub-goal; a
        // SubQuestMix block fills them to exactly four entries and clears them at its end.
        List<int> typeList = new List<int>();
        List<int> idList = new List<int>();
        List<int> numList = new List<int>();

        //１つ目のサブ依頼
        //サブ依頼がスコアのとき、目標設定
        if (stageInfo.QuestList[0].QuestType == QuestType.GoalScore)
        {
            // Needs QuestList to hold at least three quests and a GoalScore quest to have at least
            // one parameter; only the first parameter's GoalScore is shown.
            score = stageInfo.QuestList[0].QuestParameterList[0].GoalScore;

            GameObject baseObject = baseObj.transform.FindChild("QuestGaugesAnchor/QuestGaugeNode1/Index/Score(Clone)").gameObject;
            // Digits are written from the most significant down: digit starts at 10^(length-1),
            // and each pass shows score / digit, strips that digit and divides digit by 10.
            // Example: 1250 gives length 4 and digit 1000, producing sprites 00_no_score_1, _2, _5
            // and _0 on ScoreNumberBase1 to 4.
            int score_length = score.ToString().Length;
            int digit = 1;
            for (int o = 1; o < score_length; o++)
            {
                digit *= 10;
            }
            for (int p = 0; p < score_length; p++)
            {
                // The Score prefab must have a ScoreNumberBase child for every digit, numbered
                // from 1; a missing one makes FindChild return null and the GetComponent call
                // throw.
                baseObject.transform.FindChild("ScoreNumberGrid/ScoreNumberBase" + (p + 1).ToString()).GetComponent<UISprite>().spriteName = "00_no_score_" + score / digit;
                score -= score / digit * digit;
                digit /= 10;
            }
        }
        //サブ依頼がピース、スコア操作のとき、目標設定
        else if (stageInfo.QuestList[0].QuestType == QuestType.SubQuestMix)
        {
            // Always produces four entries; slots past the quest's parameter count are padded with
            // type 0, which the display loops treat as an empty slot.
            for (int k = 0; k < 4; k++)
            {
                if (k < stageInfo.QuestList[0].QuestParameterList.Count)
                {
                    typeList.Add((int)(stageInfo.QuestList[0].QuestParameterList[k].SubQuestType));
                    idList.Add(stageInfo.QuestList[0].QuestParameterList[k].ID);
                    numList.Add(stageInfo.QuestList[0].QuestParameterList[k].Number);
                }
                else
                {
                    typeList.Add(0);
                    idList.Add(0);
                    numList.Add(0);
                }
            }

            GameObject baseObject = baseObj.transform.FindChild("QuestGaugesAnchor/QuestGaugeNode1/Index/Piece(Clone)").gameObject;
            int askCount = 0;
            for (int count = 0; count < 4; count++)
            {
                if (typeList[count] != 0)
                {
                    askCount++;
                    switch (typeList[count])
                    {
                        //色ピース
                        case (1):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (4 + idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                        //飛行ピース
                        case (2):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                        case (3):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (10 + idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                    }

                    int score_length = numList[count].ToString().Length;
                    int digit = 1;
                    for (int c = 1; c < score_length; c++)
                    {
                        digit *= 10;
                    }
                    score = numList[count];
                    for (int c = 0; c < score_length; c++)
                    {
                        baseObject.transform.FindChild("PieceAttribute" + (count + 1) + "/ScoreNumberGrid/ScoreNumberBase" + (c + 1)).GetComponent<UISprite>().spriteName = "00_no_score_" + score / digit;
                        score -= score / digit * digit;
                        digit /= 10;
                    }
                }
            }
            switch (askCount)
            {
                case (1):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 0, 0);
                    break;
                case (2):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 13, 0);
                    baseObject.transform.FindChild("PieceAttribute2").localPosition = new Vector3(-10, -13, 0);
                    break;
                case (3):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 13, 0);
                    baseObject.transform.FindChild("PieceAttribute2").localPosition = new Vector3(-40, -13, 0);
                    baseObject.transform.FindChild("PieceAttribute3").localPosition = new Vector3(20, -13, 0);
                    break;
                case (4):
                    break;
            }
            typeList.Clear();
            idList.Clear();
            numList.Clear();
        }

        //２つ目のサブ依頼
        //サブ依頼がスコアのとき、目標設定
        if (stageInfo.QuestList[1].QuestType == QuestType.GoalScore)
        {
            // Same most-significant-first digit layout as the first node, written into
            // QuestGaugeNode2's Score gauge.
            score = stageInfo.QuestList[1].QuestParameterList[0].GoalScore;

            GameObject baseObject = baseObj.transform.FindChild("QuestGaugesAnchor/QuestGaugeNode2/Index/Score(Clone)").gameObject;
            int score_length = score.ToString().Length;
            int digit = 1;
            for (int b = 1; b < score_length; b++)
            {
                digit *= 10;
            }
            for (int c = 0; c < score_length; c++)
            {
                baseObject.transform.FindChild("ScoreNumberGrid/ScoreNumberBase" + (c + 1).ToString()).GetComponent<UISprite>().spriteName = "00_no_score_" + score / digit;
                score -= score / digit * digit;
                digit /= 10;
            }
        }
        //サブ依頼がピース、スコア操作のとき、目標設定
        else if (stageInfo.QuestList[1].QuestType == QuestType.SubQuestMix)
        {
            // Builds the same four-slot parallel lists as for the first node; a quest with more
            // than four parameters has only its first four read.
            for (int b = 0; b < 4; b++)
            {
                if (b < stageInfo.QuestList[1].QuestParameterList.Count)
                {
                    typeList.Add((int)(stageInfo.QuestList[1].QuestParameterList[b].SubQuestType));
                    idList.Add(stageInfo.QuestList[1].QuestParameterList[b].ID);
                    numList.Add(stageInfo.QuestList[1].QuestParameterList[b].Number);
                }
                else
                {
                    typeList.Add(0);
                    idList.Add(0);
                    numList.Add(0);
                }
            }

            GameObject baseObject = baseObj.transform.FindChild("QuestGaugesAnchor/QuestGaugeNode2/Index/Piece(Clone)").gameObject;
            int askCount = 0;
            // Each non-zero slot k fills PieceAttribute(k+1), so icons keep their slot numbers;
            // askCount counts only the filled slots and later picks the layout.
            for (int count = 0; count < 4; count++)
            {
                if (typeList[count] != 0)
                {
                    askCount++;
                    // The sprite number is an offset plus the ID, formatted to two digits: type 1
                    // uses 4 + ID, type 2 uses the ID alone and type 3 uses 10 + ID, so a type 1
                    // goal with ID 2 loads 02_piece_06. Any other type leaves the icon as the
                    // prefab has it.
                    switch (typeList[count])
                    {
                        //色ピース
                        case (1):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (4 + idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                        //飛行ピース
                        case (2):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                        case (3):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (10 + idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                    }

                    // The goal count is split most significant digit first like the score, but
                    // into the ScoreNumberGrid under this slot's PieceAttribute node; a count of
                    // 25 sets ScoreNumberBase1 to 2 and ScoreNumberBase2 to 5.
                    int score_length = numList[count].ToString().Length;
                    int digit = 1;
                    for (int c = 1; c < score_length; c++)
                    {
                        digit *= 10;
                    }
                    score = numList[count];
                    for (int c = 0; c < score_length; c++)
                    {
                        baseObject.transform.FindChild("PieceAttribute" + (count + 1) + "/ScoreNumberGrid/ScoreNumberBase" + (c + 1)).GetComponent<UISprite>().spriteName = "00_no_score_" + score / digit;
                        score -= score / digit * digit;
                        digit /= 10;
                    }
                }
            }
            // Positions depend on the count alone, not on which slots were filled: one icon is
            // centred at (-10, 0), two are stacked at y 13 and -13, three put one on top and two
            // side by side below, and four keep the prefab's own positions.
            switch (askCount)
            {
                case (1):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 0, 0);
                    break;
                case (2):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 13, 0);
                    baseObject.transform.FindChild("PieceAttribute2").localPosition = new Vector3(-10, -13, 0);
                    break;
                case (3):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 13, 0);
                    baseObject.transform.FindChild("PieceAttribute2").localPosition = new Vector3(-40, -13, 0);
                    baseObject.transform.FindChild("PieceAttribute3").localPosition = new Vector3(20, -13, 0);
                    break;
                case (4):
                    break;
            }
            // Clearing here lets the third node refill the same lists from index 0; otherwise the
            // third node would read the second node's entries at indexes 0 to 3.
            typeList.Clear();
            idList.Clear();
            numList.Clear();
        }

        //３つ目のサブ依頼
        //サブ依頼がスコアのとき、目標設定
        if (stageInfo.QuestList[2].QuestType == QuestType.GoalScore)
        {
            // The third node repeats the GoalScore handling, writing into QuestGaugeNode3.
            score = stageInfo.QuestList[2].QuestParameterList[0].GoalScore;

            GameObject baseObject = baseObj.transform.FindChild("QuestGaugesAnchor/QuestGaugeNode3/Index/Score(Clone)").gameObject;
            int score_length = score.ToString().Length;
            int digit = 1;
            for (int o = 1; o < score_length; o++)
            {
                digit *= 10;
            }
            for (int p = 0; p < score_length; p++)
            {
                baseObject.transform.FindChild("ScoreNumberGrid/ScoreNumberBase" + (p + 1).ToString()).GetComponent<UISprite>().spriteName = "00_no_score_" + score / digit;
                score -= score / digit * digit;
                digit /= 10;
            }
        }
        //サブ依頼がピース、スコア操作のとき、目標設定
        else if (stageInfo.QuestList[2].QuestType == QuestType.SubQuestMix)
        {
            for (int k = 0; k < 4; k++)
            {
                if (k < stageInfo.QuestList[2].QuestParameterList.Count)
                {
                    typeList.Add((int)(stageInfo.QuestList[2].QuestParameterList[k].SubQuestType));
                    idList.Add(stageInfo.QuestList[2].QuestParameterList[k].ID);
                    numList.Add(stageInfo.QuestList[2].QuestParameterList[k].Number);
                }
                else
                {
                    typeList.Add(0);
                    idList.Add(0);
                    numList.Add(0);
                }
            }

            GameObject baseObject = baseObj.transform.FindChild("QuestGaugesAnchor/QuestGaugeNode3/Index/Piece(Clone)").gameObject;
            int askCount = 0;
            // Same icon, count and layout handling as the second node, applied to
            // QuestGaugeNode3's Piece gauge.
            for (int count = 0; count < 4; count++)
            {
                if (typeList[count] != 0)
                {
                    askCount++;
                    switch (typeList[count])
                    {
                        //色ピース
                        case (1):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (4 + idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                        //飛行ピース
                        case (2):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                        case (3):
                            baseObject.transform.FindChild("PieceAttribute" + (count + 1)).GetComponent<UI2DSprite>().sprite2D = Resources.Load("Common/Textures/SubQuests/02_piece_" + (10 + idList[count]).ToString("00"), typeof(Sprite)) as Sprite;
                            break;
                    }

                    int score_length = numList[count].ToString().Length;
                    int digit = 1;
                    for (int c = 1; c < score_length; c++)
                    {
                        digit *= 10;
                    }
                    score = numList[count];
                    for (int c = 0; c < score_length; c++)
                    {
                        baseObject.transform.FindChild("PieceAttribute" + (count + 1) + "/ScoreNumberGrid/ScoreNumberBase" + (c + 1)).GetComponent<UISprite>().spriteName = "00_no_score_" + score / digit;
                        score -= score / digit * digit;
                        digit /= 10;
                    }
                }
            }
            switch (askCount)
            {
                case (1):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 0, 0);
                    break;
                case (2):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 13, 0);
                    baseObject.transform.FindChild("PieceAttribute2").localPosition = new Vector3(-10, -13, 0);
                    break;
                case (3):
                    baseObject.transform.FindChild("PieceAttribute1").localPosition = new Vector3(-10, 13, 0);
                    baseObject.transform.FindChild("PieceAttribute2").localPosition = new Vector3(-40, -13, 0);
                    baseObject.transform.FindChild("PieceAttribute3").localPosition = new Vector3(20, -13, 0);
                    break;
                case (4):
                    break;
            }
            typeList.Clear();
            idList.Clear();
            numList.Clear();
        }
    }

    /// <summary>
    /// Builds the stage-number digits at run time: one StageNumberBase prefab per digit is added
    /// under Stage/StageGrid, then the grid is enabled and the whole Stage node is shifted by the
    /// digit count. Each call adds a new set of children.
    /// </summary>
    public void SetStageNoForDialog(GameObject baseObj)
    {
        int stage_no = stageInfo.StageID;
        // Example: StageID 37 has length 2, so stage_digit becomes 10 and the loop shows 3 and
        // then 7.
        int stageno_length = stageInfo.StageID.ToString().Length;
        int stage_digit = 1;
        for (int b = 1; b < stageno_length; b++)
        {
            stage_digit *= 10;
        }
        {
            GameObject instance;
            for (int c = 0; c < stageno_length; c++)
            {
                instance = NGUITools.AddChild(baseObj.transform.FindChild("Stage/StageGrid").gameObject, Resources.Load("Common/Prefabs/StageNumberBase") as GameObject);
                // The lookup two lines down finds the digit by the name StageNumberBase plus its
                // 1-based position, so this rename must turn the clone's name into exactly that
                // form.
                instance.name = instance.name.Replace("(Clone)", (c + 1).ToString());
                // Each digit is also moved 20 units right of its predecessor before the grid is
                // enabled.
                instance.transform.localPosition += new Vector3(20 * (float)c, 0, 0);
                baseObj.transform.FindChild("Stage/StageGrid/StageNumberBase" + (c + 1).ToString()).GetComponent<UISprite>().spriteName = "00_no_stage_" + stage_no / stage_digit;
                stage_no -= stage_no / stage_digit * stage_digit;
                stage_digit /= 10;
            }
        }
        // The grid is turned on only after every digit child has been added and renamed.
        baseObj.transform.FindChild("Stage/StageGrid").GetComponent<UIGrid>().enabled = true;
        // Shifts the block left by 17.5 for every digit beyond the first: 37 moves 17.5 left and
        // 123 moves 35 left.
        baseObj.transform.FindChild("Stage").transform.localPosition -= new Vector3((stageno_length - 1) * 17.5f, 0, 0);
    }

    /// <summary>
    /// Always returns true.
    /// </summary>
    public bool GetStageType()
    {
        return true;
    }

    /// <summary>
    /// Returns gameProgressManagementCounter cast to int.
    /// </summary>
    public int GetCount()
    {
        return (int)gameProgressManagementCounter;
    }

    /// <summary>
    /// True exactly when gameProgressManagementCounter equals stageInfo.StageParameter, false
    /// otherwise.
    /// </summary>
    public bool GetNotFlick()
    {
        if (gameProgressManagementCounter == stageInfo.StageParameter)
        {
            return true;
        }
        return false;
    }

    //季節の子コア駒を動かす
    public void SeasonCoreMove()
    {
        // The Animator on seasonCore is enabled only when the loaded scene is named Pazzle_Boss;
        // in any other scene the call does nothing.
        if (Application.loadedLevelName == "Pazzle_Boss")
        {
            seasonCore.GetComponent<Animator>().enabled = true;
        }
    }

    /// <summary>
    /// 通常のピースを作成
    /// </summary>
    /// <param name="index">位置インデックス</param>
    /// <param name="attribute">色属性</param>
    /// <param name="setPosition">設置位置</param>
    /// <param name="isInstantiate">ピースのインスタンス化を行うかどうか</param>
    /// <returns>通常ピース</returns>
    private PieceBase CreateNormalPiece(int index, StageData.PieceAttribute attribute, Vector3 setPosition, bool isInstantiate = false)
    {
        // A call without isInstantiate dequeues and destroys at most one object from
        // cacheDeletedPieces; because cacheObj is set back to null, the block below always runs
        // and the returned piece is always a new instance.
        GameObject cacheObj = null;

        // 消去されたピースのキャッシュが残っていれば破棄する
        if (!isInstantiate && cacheDeletedPieces.Count != 0)
        {
            cacheObj = cacheDeletedPieces.Dequeue();
            Destroy(cacheObj);
            cacheObj = null;
        }

        // キャッシュがない場合,インスタンス化
        if (cacheObj == null)
        {
            // インスタンス化
            cacheObj = Instantiate(normalPieceList[(int)Singleton<TestGlobalData>.Instance.gameDifficulty], new Vector3(0, 0, -1), Quaternion.Euler(0, 0, 0)) as GameObject;
            // The prefab comes from normalPieceList at the current gameDifficulty. The parent is
            // set before the scale because assigning transform.parent keeps world scale, so the 80
            // * activeMag value is then set exactly in piecesParent's space.
            cacheObj.transform.parent = this.piecesParent.transform;
            cacheObj.transform.localScale = new Vector3(80 * activeMag, 80 * activeMag, 1.0f);
        }

        // PieceBase派生スクリプトを追加
        cacheObj.AddComponent<NormalPiece>();

        // 初期化
        PieceBase createPiece = cacheObj.GetComponent<PieceBase>();

        // コンストラクタ代わりに使う初期化
        createPiece.Initialize(index, attribute, this);

        // ピースの状態をWaitに
        SetPieceStateWait(createPiece);

        // The piece comes back initialised with its index and attribute and in the Wait state,
        // which CheckPieceMovable accepts, so it can be swapped at once.
        return createPiece;
    }

    /// <summary>
    /// スペシャルピースを作成
    /// </summary>
    /// <param name="index">位置インデックス</param>
    /// <param name="originPiece">元にするピース</param>
    /// <param name="type">スペシャルピースの形</param>
    /// <param name="isPreCreate">事前作成かどうか</param>
    /// <returns></returns>
    private PieceBase CreateSpecialPiece(int index, PieceBase originPiece, SpecialPieceType type, bool isPreCreate = false)
    {
        // baseField is null when index lies outside fields; the glass-breaking steps below check
        // for that.
        Field baseField = GetField(index);
        GameObject instance = null;
        GameObject emblem = null;

        // Impact, SecondImpact and DividePiece come from their own prefabs in specialPieceList
        // (slots 2, 7 and 8) and get no emblem and no added script, so those prefabs must already
        // carry a PieceBase for the Initialize call below. SecondImpact is offset +5 on z from the
        // origin piece, and DividePiece -5.
        if (type == SpecialPieceType.Impact)
        {
            instance = Instantiate(specialPieceList[2], originPiece.transform.localPosition, Quaternion.Euler(0, 0, 0)) as GameObject;
            instance.transform.parent = this.piecesParent.transform;
            instance.transform.localPosition = originPiece.transform.localPosition;
            instance.transform.localScale = new Vector3(80 * activeMag, 80 * activeMag, 1.0f);
        }
        else if (type == SpecialPieceType.SecondImpact)
        {
            instance = Instantiate(specialPieceList[7], originPiece.transform.localPosition, Quaternion.Euler(0, 0, 0)) as GameObject;
            instance.transform.parent = this.piecesParent.transform;
            instance.transform.localPosition = originPiece.transform.localPosition + new Vector3(0, 0, 5);
            instance.transform.localScale = new Vector3(80 * activeMag, 80 * activeMag, 1.0f);
        }
        else if (type == SpecialPieceType.DividePiece)
        {
            instance = Instantiate(specialPieceList[8], originPiece.transform.localPosition, Quaternion.Euler(0, 0, 0)) as GameObject;
            instance.transform.parent = this.piecesParent.transform;
            instance.transform.localPosition = originPiece.transform.localPosition + new Vector3(0, 0, -5);
            instance.transform.localScale = new Vector3(80 * activeMag, 80 * activeMag, 1.0f);
        }
        else
        {
            // インスタンス化
            instance = Instantiate(normalPieceList[(int)Singleton<TestGlobalData>.Instance.gameDifficulty], originPiece.transform.localPosition, Quaternion.Euler(0, 0, 0)) as GameObject;
            // Every other type reuses the normal piece prefab for the current difficulty and gets
            // an emblem from specialPieceList at the enum value minus 2, so a type whose value is
            // 4 takes slot 2.
            instance.transform.parent = this.piecesParent.transform;
            instance.transform.localPosition = originPiece.transform.localPosition;
            instance.transform.localScale = new Vector3(80 * activeMag, 80 * activeMag, 1.0f);

            // 記章を付ける
            // ビームなど
            emblem = Instantiate(specialPieceList[((int)type) - 2], Vector3.zero, Quaternion.Euler(0, 0, 0)) as GameObject;
            // The emblem becomes a child of the new piece at local z -2, so it moves with the
            // piece.
            emblem.transform.parent = instance.gameObject.transform;
            emblem.transform.localPosition = new Vector3(0, 0, -2);
        }

        // Beam and ATField take their blastCollider from the emblem, so they rely on having gone
        // through the emblem branch above. Their sound is skipped for pre-created pieces, while
        // Impact plays its sound even then. A glass cell under a new Beam, ATField or Impact is
        // broken; SecondImpact and DividePiece leave the cell alone.
        switch (type)
        {
            case SpecialPieceType.Beam:
                BeamPiece beam = instance.AddComponent<BeamPiece>();
                beam.blastCollider = emblem.GetComponent<BoxCollider2D>();
                if (isPreCreate == false)
                {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_ADDEMI);
                }
                if (baseField != null && baseField.IsGlass())
                {
                    baseField.FieldBreak(baseField.gameObject);
                }
                break;
            case SpecialPieceType.ATField:
                ATFieldPiece atfield = instance.AddComponent<ATFieldPiece>();
                atfield.blastCollider = emblem.GetComponent<BoxCollider2D>();
                if (isPreCreate == false)
                {
                    SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_ADDSUN);
                }
                if (baseField != null && baseField.IsGlass())
                {
                    baseField.FieldBreak(baseField.gameObject);
                }
                break;
            case SpecialPieceType.Impact:
                SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_ADDROULETTE);
                if (baseField != null && baseField.IsGlass())
                {
                    baseField.FieldBreak(baseField.gameObject);
                }
                break;
            case SpecialPieceType.DividePiece:
                break;
        }



        // ピース移動は上スクリプト内で管理するのでオフ
        instance.GetComponent<TweenPosition>().enabled = false;

        PieceBase createPiece = instance.GetComponent<PieceBase>();
        createPiece.Initialize(index, originPiece, this);

        // 必要な特殊ピースの初期化
        if (type == SpecialPieceType.Beam)
        {
            // DeleteFlag picks the beam axis: a value below 20 gives Vertical and 20 or more gives
            // Horizon, so a flag of 13 yields a vertical beam and 21 a horizontal one.
            createPiece.GetComponent<BeamPiece>().direction = originPiece.DeleteFlag < 20 ? BeamPiece.Direction.Vertical
                                                                                          : BeamPiece.Direction.Horizon;
        }

        // 最初からあるピースを作成する場合はリストに追加しない
        if (isPreCreate == false)
        {
            // Only pieces created during play go into existSpecialPieceList; DirectPieceDestroy,
            // or the piece's own break, takes a non-normal piece out of it when that piece breaks.
            existSpecialPieceList.Add(createPiece);
        }

        return createPiece;
    }

    /// <summary>
    /// コンビネーションピースを作成
    /// </summary>
    /// <param name="index">位置インデックス</param>
    /// <param name="originPiece">元にするピース</param>
    /// <param name="type">スペシャルピースの形</param>
    /// <returns></returns>
    private PieceBase CreateCombinationPiece(int index, PieceBase originPiece, CombinationPieceType type)
    {
        // 記章を付ける
        // ビームなど
        GameObject emblem = Instantiate(specialPieceList[(int)type - 2], Vector3.zero, Quaternion.Euler(0, 0, 0)) as GameObject;

        // Always built on the normal piece prefab for the current difficulty, with the emblem
        // chosen as in CreateSpecialPiece, at specialPieceList index enum value minus 2.
        GameObject instance = Instantiate(normalPieceList[(int)Singleton<TestGlobalData>.Instance.gameDifficulty]
                                                , originPiece.transform.localPosition, Quaternion.Euler(0, 0, 0)) as GameObject;

        instance.transform.parent = this.piecesParent.transform; // スペシャルピースの親オブジェクト変更
        instance.transform.localPosition = originPiece.transform.localPosition;
        instance.transform.localScale = new Vector3(80 * activeMag, 80 * activeMag, 1.0f);
        emblem.transform.parent = instance.gameObject.transform;  // スペシャルピースそのものの親オブジェクト変更
        // The emblem sits at local z -3, one unit further along z than a special piece's emblem at
        // -2.
        emblem.transform.localPosition = new Vector3(0, 0, -3);

        // Only CrossBeam plays a creation sound. There is no pre-create option, so every
        // combination piece ends up in existSpecialPieceList.
        switch (type)
        {
            case CombinationPieceType.CrossBeam:
                instance.AddComponent<CrossBeamPiece>();
                SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_GOEMI);
                break;
            case CombinationPieceType.SuperCrossBeam:
                instance.AddComponent<SuperCrossBeamPiece>();
                break;
            case CombinationPieceType.SuperATField:
                instance.AddComponent<SuperATFieldPiece>();
                break;
        }

        // ピース移動は上スクリプト内で管理するのでオフ
        instance.GetComponent<TweenPosition>().enabled = false;

        PieceBase createPiece = instance.GetComponent<PieceBase>();
        createPiece.Initialize(index, originPiece, this);


        // 特殊ピースリストに追加
        existSpecialPieceList.Add(createPiece);

        return createPiece;
    }

    /// <summary>
    /// ピース落としを行うピース作成
    /// </summary>
    /// <param name="index">フィールドインデックス</param>
    /// <param name="createPosition">作成座標</param>
    /// <param name="dropPieceType">使用するピースのprefabタイプ</param>
    /// <returns>ピース落としピース</returns>
    private DropPiece CreateDropPiece(int index, Vector2 createPosition, DropPieceType dropPieceType)
    {
        // baseDropPiece is indexed by the enum value minus 1, so a DropPieceType of 1 maps to slot
        // 0. The piece is placed at createPosition in piecesParent's local space and enters the
        // Wait state like a normal piece.
        GameObject createObj = NGUITools.AddChild(piecesParent, baseDropPiece[(int)dropPieceType - 1]);
        createObj.transform.localPosition = createPosition;
        DropPiece createPiece = createObj.GetComponent<DropPiece>();
        createPiece.Initialize(index, dropPieceType, this);
        SetPieceStateWait(createPiece);

        return createPiece;
    }

    /// <summary>
    /// 属性のランダムを行う
    /// </summary>
    /// <returns>色属性</returns>
    private StageData.PieceAttribute GetRandomPieceAttribute()
    {
        // The integer Random.Range excludes its upper bound, so the result is one of the attribute
        // values 1 to 6 with equal chance; 0 and 7 or above never occur.
        return (StageData.PieceAttribute)UnityEngine.Random.Range(1, 7);
    }

    /// <summary>
    /// ピースを取得する
    /// </summary>
    /// <param name="index">対象のインデックス</param>
    /// <returns>取得したピース</returns>
    private PieceBase GetPieceBase(int index)
    {
        // Out-of-range indexes give null instead of throwing, which lets the neighbour checks
        // probe index - 1, index + fieldWidth and so on without their own bounds checks; a slot
        // may also hold null after RemovePiece.
        if (index < 0 || index >= pieces.Count)
        {
            return null;
        }
        return pieces[index];
    }

    /// <summary>
    /// FieldAssetを取得する
    /// </summary>
    /// <param name="index">対象のインデックス</param>
    /// <returns>取得したField</returns>
    private Field GetField(int index)
    {
        // Same range guard as GetPieceBase, applied to fields.
        if (index < 0 || index >= fields.Count)
        {
            return null;
        }
        return fields[index];
    }

    /// <summary>
    /// ピースのインデックスを取得
    /// </summary>
    /// <param name="piece">対象ピース</param>
    /// <returns>ピースのインデックス</returns>
    private int GetPieceIndex(PieceBase piece)
    {
        // Compares by reference and returns -1 when the piece is in no slot, for example after
        // RemovePiece has cleared it.
        return pieces.FindIndex((index) => index == piece);
    }

    /// <summary>
    /// ピースをセットする
    /// </summary>
    /// <param name="index">対象のインデックス</param>
    /// <param name="piece">上書きするピース</param>
    /// <returns>セット成功の可否</returns>
    private bool SetPiece(int index, PieceBase piece)
    {
        // Writing null is allowed and is how RemovePiece empties a slot; only a non-null piece is
        // renamed for its new index, so object names follow board positions.
        if (index < 0 || index >= pieces.Count)
        {
            return false;
        }
        pieces[index] = piece;

        if (piece != null)
        {
            piece.SetPieceName(index);
        }

        return true;
    }

    /// <summary>
    /// ピースをnullにセットし実質削除する
    /// </summary>
    /// <param name="index">対象のインデックス</param>
    private void RemovePiece(int index)
    {
        // Clears only the board slot and leaves the GameObject in the scene; SetPiece's false
        // result for an out-of-range index is ignored.
        SetPiece(index, null);
    }

    /// <summary>
    /// ピースを壊す
    /// </summary>
    /// <param name="piece">壊したいピース</param>
    private void DirectPieceDestroy(PieceBase piece, bool isPieceDeletedBetweenTime = false)
    {
        // ピース削除時のキラキラ読み込み
        // Stay版
        GameObject createEfc = NGUITools.AddChild(piece.gameObject, this.pieceDestroyEffectPrefab_Stay);
        // The sparkle effect is a child of the piece and is started from the piece's world
        // position, following its transform.
        createEfc.transform.localScale = new Vector3(0.013f, 0.013f, 1f);
        createEfc.GetComponent<SplineCurveMove>().Initialize(piece.transform.position, piece.transform, SplineCurveMove.PositionType.Position);

        // ピース交換停止
        SetPieceStateActive(piece, PieceState.Break);

        //ピースが生成物の場合
        if (piece.SpecialPieceType != SpecialPieceType.Normal)
        {
            // Any type other than Normal is removed from existSpecialPieceList here, including
            // pre-created specials that were never added to it.
            RemoveExistSpecialPieceList(piece);
        }

        // 破壊通知
        if (piece.Attribute != StageData.PieceAttribute.Charge)
        {
            // Charge pieces break without a damage display; every other attribute reports through
            // DispPieceDamage before PieceDestroy runs.
            DispPieceDamage(piece);
        }

        // ピース削除時の処理
        PieceDestroy(piece, isPieceDeletedBetweenTime);
    }


    /// <summary>
    /// 破壊待機中のピースリストから任意のピースを削除
    /// </summary>
    /// <param name="pieceObject"></param>
    private void RemoveBreakWaitPiece(GameObject pieceObject)
    {
        // Removes the first matching entry from breakWaitPieceList; an object that is not in the
        // list leaves it unchanged.
        this.breakWaitPieceList.Remove(pieceObject);
    }

    // ************************************* チェック関数 *************************************


    /// <summary>
    /// 横方向に３つ同じ属性が並んでいるかチェック
    /// </summary>
    /// <param name="index">チェックを行うインデックス</param>
    /// <returns>消せるかどうか</returns>
    private bool CheckHorizon(int index)
    {
        // 端にいるピースは横方向にピースがなくなるため除く．
        if (index % fieldWidth == 0 || index % fieldWidth == fieldWidth - 1)
        {
            // Index is the middle of the three, so a piece in column 0 or the last column has no
            // left or right neighbour in its row. With fieldWidth 7, index 14 is column 0 and is
            // rejected, while index 15 compares 14, 15 and 16.
            return false;
        }

        // 隣接しているピースを取得
        PieceBase myPiece = GetPieceBase(index);
        PieceBase pieceL = GetPieceBase(index - 1);
        PieceBase pieceR = GetPieceBase(index + 1);

        // 回転しているピースは現在消せないとしてはじく
        if (!myPiece || !pieceL || !pieceR
            || myPiece.IsSpecialAttributes() || pieceL.IsSpecialAttributes() || pieceR.IsSpecialAttributes())
        {
            // Empty cells and pieces with special attributes never count toward a match, whatever
            // their attribute value.
            return false;
        }

        // すべて同じ属性だった場合
        return (myPiece.Attribute == pieceL.Attribute && myPiece.Attribute == pieceR.Attribute);
    }

    /// <summary>
    /// 縦方向に３つ同じ属性が並んでいるかチェック
    /// </summary>
    /// <param name="index">チェックを行うインデックス</param>
    /// <returns>消せるかどうか</returns>
    private bool CheckVertical(int index)
    {
        // 端にいるピースは縦方向にピースがなくなるため除く．
        if (index < fieldWidth || index >= fieldWidth * (fieldHeight - 1))
        {
            // Index is again the middle piece, so the first and last rows are excluded: with
            // fieldWidth 7 and fieldHeight 9 only indexes 7 to 55 are checked, each against index
            // - 7 and index + 7.
            return false;
        }

        // 隣接しているピースを取得
        PieceBase myPiece = GetPieceBase(index);
        PieceBase pieceU = GetPieceBase(index + fieldWidth);
        PieceBase pieceD = GetPieceBase(index - fieldWidth);

        // 回転しているピースは現在消せないとしてはじく
        if (!myPiece || !pieceU || !pieceD
         || myPiece.IsSpecialAttributes() || pieceU.IsSpecialAttributes() || pieceD.IsSpecialAttributes())
        {
            return false;
        }

        // すべて同じ属性だった場合
        return (myPiece.Attribute == pieceU.Attribute && myPiece.Attribute == pieceD.Attribute);
    }

    /// <summary>
    /// ピースが動かせるかどうかをチェックする
    /// </summary>
    /// <param name="pieceIndex">対象ピースのインデックス</param>
    /// <returns>動かせるかどうか</returns>
    private bool CheckPieceMovable(int pieceIndex)
    {
        PieceBase piece = GetPieceBase(pieceIndex);
        if (piece == null)
        {
            return false;
        }

        // Only pieces in the Wait state can move; an empty slot or an out-of-range index is never
        // movable.
        return piece.CheckPieceStateFlag(PieceState.Wait);
    }

    /// <summary>
    /// ピースが削除可能な状態かどうかをチェックする
    /// </summary>
    /// <param name="pieceIndex">対象ピースのインデックス</param>
    /// <returns>削除可能かどうか</returns>
    private bool CheckPieceDeletable(int pieceIndex)
    {
        PieceBase piece = GetPieceBase(pieceIndex);
        if (piece == null)
        {
            return false;
        }
        // A piece can be removed while waiting, or while flicking once its local position equals
        // its field's position plus the fixed (44, 45, 0) offset; Unity's Vector3 equality is
        // approximate, so tiny float differences still count as equal.
        if (piece.CheckPieceStateFlag(PieceState.Wait) ||
            (
                piece.CheckPieceStateFlag(PieceState.Flicking)
             && piece.transform.localPosition == GetField(pieceIndex).transform.localPosition + new Vector3(44, 45, 0)
            ))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// タッチ操作開始時の処理
    /// </summary>
    private void OnTouchControl()
    {
        // The old highlights are cleared while both indexes still hold their old values, before
        // both are reset to -1.
        DebugShowCurrentPiece(currentSelectedPieceIndex, false);
        DebugShowCurrentPiece(prevSelectedPieceIndex, false);

        prevSelectedPieceIndex = currentSelectedPieceIndex = -1;
        isTouchControl = true;
    }

    /// <summary>
    /// タッチ操作終了時の処理
    /// </summary>
    private void OnTouchRelease()
    {
        // The released selection is kept in prevSelectedPieceIndex, so it survives until the next
        // touch starts.
        prevSelectedPieceIndex = currentSelectedPieceIndex;
        currentSelectedPieceIndex = -1;

        isTouchControl = false;
    }

    /// <summary>
    /// 指定したピースと交換動作を開始する処理
    /// </summary>
    /// <param name="currentIndex">交換する起点ピースインデックス</param>
    /// <param name="targetIndex">交換する対象ピースインデックス</param>
    /// <returns>その交換が可能だったかどうか</returns>
    private bool PieceReplaceFlow(int currentIndex, int targetIndex)
    {
        // 交換時にPieceが動かせる状態であるかをチェック(Flicking中のPieceの場合、それ以上動しては駄目、など)
        if (!CheckPieceMovable(targetIndex))
        {
            // Only the target's state is checked here; the starting piece is not checked again in
            // this method.
            return false;
        }

        bool isCorrectIndex = false;

        // 交換した時にも隣接位置に来るようにする
        List<int> indexCheckList = new List<int>();
        // Allowed targets are the four orthogonal neighbours by index. The ±1 entries can wrap
        // across rows: with fieldWidth 7, indexes 6 and 7 pass this test though they sit at
        // opposite ends of adjacent rows.
        indexCheckList.Add(currentIndex - 1);
        indexCheckList.Add(currentIndex + 1);
        indexCheckList.Add(currentIndex - fieldWidth);
        indexCheckList.Add(currentIndex + fieldWidth);

        for (int i = 0; i < indexCheckList.Count; i++)
        {
            if (targetIndex == indexCheckList[i])
            {
                isCorrectIndex = true;
                break;
            }
        }
        // フリックが無効である
        if (!isCorrectIndex) return false;

        //座標が離れすぎている場合は入れ替えを無効にする
        float indexDistanceVerticl = Mathf.Abs(GetPieceBase(currentIndex).transform.localPosition.x - GetPieceBase(targetIndex).transform.localPosition.x);
        float indexDistanceLateral = Mathf.Abs(GetPieceBase(currentIndex).transform.localPosition.y - GetPieceBase(targetIndex).transform.localPosition.y);
        // The swap is refused only when the two pieces differ by more than 3 on both x and y,
        // which holds for the wrapped pair above but not for neighbours that share a row or
        // column.
        if (indexDistanceVerticl > 3 && indexDistanceLateral > 3)
        {
            return false;
        }

        // PieceReplace can still return without moving anything, yet this method reports true once
        // the checks above pass.
        PieceReplace(currentIndex, targetIndex);

        return true;
    }

    /// <summary>
    /// 指定したピース同士を交換する
    /// </summary>
    /// <param name="currentIndex">交換する起点ピースインデックス</param>
    /// <param name="targetIndex">交換する対象ピースインデックス</param>
    /// <param name="isPieceDeleteJudge">交換後にピースの削除判定を行うかどうかのフラグ</param>
    private void PieceReplace(int currentIndex, int targetIndex, bool isPieceDeleteJudge = true)
    {
        // ダイアログが出てたら消す（ＤＰ購入からのパズルへの移行）
        SingletonMonoBehaviour<AlertDialog>.Instance.CloseDialog();

        // シャッフル中なら他操作禁止
        if (deletableHintEvent == DeletableHintEvent_ShowShufflePiece)
        {
            return;
        }

        // The swap sound plays and the hint is locked before the null check below, so a call with
        // an empty slot still does both.
        SingletonMonoBehaviour<CommonSE>.Instance.ChangeSE(CommonSE.SE_MOVEPIECE);

        // 削除のヒント（強調表示）を無効
        LockDeletableHint();

        PieceBase currentPiece = GetPieceBase(currentIndex);
        PieceBase targetPiece = GetPieceBase(targetIndex);

        // ピース交換
        if (currentPiece == null || targetPiece == null)
        {
            return;
        }

        // 交換した時に、フリックの再確認をさせないようにする
        SetPieceStateActive(currentPiece, PieceState.Flicking);
        SetPieceStateActive(targetPiece, PieceState.Flicking);

        // The callback is found by method name, so PieceReplaceCallback must take three parameters
        // in this order: the two indexes and the delete-judge flag.
        EventDelegate callback = new EventDelegate(this, "PieceReplaceCallback");
        callback.parameters[0].value = currentIndex;
        callback.parameters[1].value = targetIndex;
        callback.parameters[2].value = isPieceDeleteJudge;

        // Both end positions are read before either tween starts, and both tweens share one
        // duration; only the starting piece's tween carries the callback, so it runs once per
        // swap.
        currentPiece.TwnPosBegin(this.pieceReplaceAnimationDuration, targetPiece.transform.localPosition, callback);
        targetPiece.TwnPosBegin(this.pieceReplaceAnimationDuration, currentPiece.transform.localPosition);
    }

    /// <summary>
    /// ピース削除判定を行い、削除可能なインデックスを取得する
    /// </summary>
    /// <param name="deleteIndexList">削除ピースリスト</param>
    private void CheckDeletePossibleIndex(ref List<int[]> deleteIndexList)
    {
        // judgedIndex is shared by both passes and emptied after each row and each column, so what
        // CheckDeletePieceRetention records never carries over between lines.
        HashSet<int> judgedIndex = new HashSet<int>();

        // 横方向3マッチ
        for (int i = 0; i < fieldHeight; ++i)
        {
            // Each row yields fieldWidth - 1 neighbour pairs: with fieldWidth 7, row 1 gives (7,
            // 8) through (12, 13).
            for (int j = 0; j < (fieldWidth - 1); ++j)
            {
                int myIndex = i * fieldWidth + j;
                int rightIndex = i * fieldWidth + (j + 1);
                CheckDeletePieceRetention(myIndex, rightIndex, ref judgedIndex, ref deleteIndexList);
            }
            judgedIndex.Clear();
        }

        // 縦方向3マッチ
        for (int i = 0; i < fieldWidth; ++i)
        {
            // Columns are walked upward by adding fieldWidth: with fieldWidth 7, column 2 gives
            // (2, 9), (9, 16) and so on to the top row. Results are added to deleteIndexList,
            // which is never cleared here.
            for (int j = 0; j < fieldHeight - 1; ++j)
            {
                int myIndex = j * fieldWidth + i;
                int upperIndex = (j + 1) * fieldWidth + i;
                CheckDeletePieceRetention(myIndex, upperIndex, ref judgedIndex, ref deleteIndexList);
            }
            judgedIndex.Clear();
        }
    }
}
