/*
 * Clears concrete and erosion fields hit by impacts and beams by stepping through cell indices in
 * squares, rows and columns, and finds or forces a playable move. OnCheckDeletableHint waits for
 * the pieces to settle. CheckDeletableHint then gathers candidates through
 * CheckDeletablePieceIndexReserve and CheckDeletablePieceIndexRetention, turns the first workable
 * one into showDeleteHintList and installs a per-frame handler through SetDeletableHintEvent. When
 * no candidate works, StartShuffle rearranges the movable pieces until no line is already formed,
 * then calls CheckDeletableHint again, with shuffleLoopCount limiting the chain. pieceShuffleList
 * and showDeleteHintList are shared by the shuffle, the reveal handler and LockDeletableHint,
 * while GameProgressManagementEvent_TimeCount runs the stage countdown.
 */
using System.Collections.Generic;
using pumpkin.swf;
using pumpkin.display;
using UnityEngine;
using System.Collections;

/// <summary>
/// パズル管理クラス.
/// </summary>
public partial class PazzleManager : MonoBehaviour
{
    #region メソッド

    /// <summary>
    /// 「激重×8個」もしくは「エロス」を消滅させる.
    /// </summary>
    /// <param name="impactIndex">激重の位置.</param>
    /// <param name="isSuperATF">スーパー激重フラグ.</param>
    private void DeleteConcreteOrErosionATF( int impactIndex, bool isSuperATF = false )
    {
        int index = 0;

        if( isSuperATF == true )
        {
            // Going back 16 cells reaches the top-left corner of a 5×5 square when the row stride
            // fieldHeight is 7, because 16 = 2*7 + 2 is two rows up and two columns left. For
            // example, impact 24 gives start 8, and the square covers 8–12, 15–19, 22–26, 29–33
            // and 36–40, with 24 at its centre.
            impactIndex -= 16;

            for( int i = 0; i < 5; i++ )
            {
                for( int j = 0; j < 5; j++ )
                {
                    index = impactIndex;
                    // Each row of the square starts fieldHeight indices after the previous one, so
                    // i picks the row and j the column offset.
                    index += i * fieldHeight + j;

                    // A column past the left or right edge is skipped, so the square does not wrap
                    // into the row beside it.
                    int column = ( impactIndex + 16 ) % fieldWidth + j - 2;
                    if( column < 0 || column >= fieldWidth )
                    {
                        continue;
                    }

                    Field field = this.GetField( index );

                    // Cells for which GetField returns null are skipped. Only concrete or erosion
                    // fields are broken; other fields inside the square are left alone.
                    if( field != null )
                    {
                        if( field.IsConcrete() == true || field.IsErosion() == true )
                        {
                            field.FieldBreak( field.gameObject );
                        }
                    }
                }
            }
        }
        else
        {
            // 8 = 7 + 1 is one row up and one column left, which gives the top-left of a 3×3
            // square around the impact when the stride is 7. For example, impact 24 gives start 16
            // and covers cells 16–18, 23–25 and 30–32.
            impactIndex -= 8;

            for( int i = 0; i < 3; i++ )
            {
                for( int j = 0; j < 3; j++ )
                {
                    index = impactIndex;
                    index += i * fieldHeight + j;

                    int column = ( impactIndex + 8 ) % fieldWidth + j - 1;
                    if( column < 0 || column >= fieldWidth )
                    {
                        continue;
                    }

                    Field field = this.GetField( index );

                    if( field != null )
                    {
                        if( field.IsConcrete() == true || field.IsErosion() == true )
                        {
                            field.FieldBreak( field.gameObject );
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 任意の方向の「激重×8個」の範囲の「コンクリート」もしくは「エロス」を消滅させる.
    /// </summary>
    /// <param name="beamIndex">ビームを発射した地点.</param>
    /// <param name="direction">発射方向(true=横方向/false=縦方向).</param>
    private void DeleteConcreteOrErosionBeam( int beamIndex, bool direction = false )
    {
        int index = 0;

        if( direction == true )
        {
            for( int i = 0; i < fieldWidth; i++ )
            {
                // Integer division by 7, multiplied back, gives the first index of the beam's row.
                // For example, beamIndex 17 gives 14, so the loop visits 14 up to 14 + fieldWidth
                // - 1.
                index = ( beamIndex / 7 * 7 ) + i;

                Field field = this.GetField( index );

                if( field != null )
                {
                    if( field.IsConcrete() == true || field.IsErosion() == true )
                    {
                        field.FieldBreak( field.gameObject );
                    }
                }
            }
        }
        else
        {
            for( int i = 0; i < fieldHeight; i++ )
            {
                // beamIndex % 7 is the beam's column, and adding i*7 walks down it. For example,
                // beamIndex 17 gives 3, 10, 17, 24 and so on for fieldHeight cells.
                index = ( beamIndex % 7 ) + ( i * 7 );

                Field field = this.GetField( index );

                if( field != null )
                {
                    if( field.IsConcrete() == true || field.IsErosion() == true )
                    {
                        field.FieldBreak( field.gameObject );
                    }
                }
            }
        }
    }

    /// <summary>
    /// 「トリプルクロスビーム」もしくは、「クロスビーム」の範囲の「コンクリート」もしくは「エロス」を消滅させる.
    /// </summary>
    /// <param name="beamIndex">ビームを発射した地点. </param>
    /// <param name="isTripleCross">トリプルクロスビームのフラグ.</param>
    private void DeleteConcreteOrErosionCrossBeam( int beamIndex, bool isTripleCross = false )
    {
        int index = 0;

        // トリプルクロスビーム.
        if( isTripleCross == true )
        {
            // 横方向.
            for( int i = -1; i < 2; i++ )
            {
                for( int j = 0; j < fieldWidth; j++ )
                {
                    // Row offset i of -1, 0 and 1 covers the beam row plus the rows above and
                    // below. For example, beamIndex 17 gives rows starting at 7, 14 and 21.
                    index = ( ( beamIndex / 7 ) + i ) * 7 + j;

                    Field field = this.GetField( index );

                    if( field != null )
                    {
                        if( field.IsConcrete() == true || field.IsErosion() == true )
                        {
                            field.FieldBreak( field.gameObject );
                        }
                    }
                }
            }

            // 縦方向.
            for( int i = -1; i < 2; i++ )
            {
                // A column past the left or right edge is skipped, so it does not wrap to the far
                // column.
                if( ( beamIndex % 7 ) + i < 0 || ( beamIndex % 7 ) + i >= fieldWidth )
                {
                    continue;
                }

                for( int j = 0; j < fieldHeight; j++ )
                {
                    // Column offset i shifts the column left and right. For example, beamIndex 17
                    // with i = -1 walks column 2: 2, 9, 16 and onward.
                    index = ( beamIndex % 7 ) + i + ( j * 7 );

                    Field field = this.GetField( index );

                    if( field != null )
                    {
                        if( field.IsConcrete() == true || field.IsErosion() == true )
                        {
                            field.FieldBreak( field.gameObject );
                        }
                    }
                }
            }
        }
        // クロスビーム.
        else
        {
            // 横方向.
            for( int i = 0; i < fieldWidth; i++ )
            {
                // A plain cross: the full row through beamIndex, then the full column, with the
                // same arithmetic as DeleteConcreteOrErosionBeam.
                index = ( beamIndex / 7 * 7 ) + i;

                Field field = this.GetField( index );

                if( field != null )
                {
                    if( field.IsConcrete() == true || field.IsErosion() == true )
                    {
                        field.FieldBreak( field.gameObject );
                    }
                }
            }

            // 縦方向.
            for( int i = 0; i < fieldHeight; i++ )
            {
                // Column pass of the plain cross. The cell at beamIndex is visited in both passes.
                index = ( beamIndex % 7 ) + ( i * 7 );

                Field field = this.GetField( index );

                if( field != null )
                {
                    if( field.IsConcrete() == true || field.IsErosion() == true )
                    {
                        field.FieldBreak( field.gameObject );
                    }
                }
            }
        }
    }

    #endregion


    #region デリゲート

    /// <summary>
    /// 「消せるヒント」のイベントを変更する.
    /// </summary>
    /// <param name="setEvent">変更するイベント.</param>
    private void SetDeletableHintEvent( System.Action setEvent )
    {
        // The stored action replaces any earlier one. Passing Event_None is how the hint and
        // shuffle-reveal handlers stop themselves once they finish.
        deletableHintEvent = setEvent;
    }

    #endregion


    #region イベント

    /// <summary>
    /// 「消せるヒント」のイベント中の処理.
    /// </summary>
    private void DeletableHintEvent_ShowHintCount()
    {
        // Hints run only while TutorialController.nowStage equals DROP_TUTORIAL_START; in any
        // other state the timer does not advance at all.
        if( TutorialController.nowStage != TutorialController.TutorialStage.DROP_TUTORIAL_START )
        {
            return;
        }

        // Time builds up across frames. The hint appears on the first frame after showHintTime is
        // exceeded, and the event then switches to Event_None, so it shows once per
        // CheckDeletableHint result.
        if( showHintTimeCount > showHintTime )
        {
            foreach( int index in showDeleteHintList )
            {
                this.GetPieceBase( index ).ShowHint();
            }

            this.showHintTimeCount = 0.0f;
            SetDeletableHintEvent( Event_None );

            return;
        }
        else
        {
            this.showHintTimeCount += Time.deltaTime;
        }
    }

    /// <summary>
    /// 「消せるヒント」のイベント中の処理.
    /// </summary>
    private void DeletableHintEvent_ShowShufflePiece()
    {
        // StartShuffle sets pieceShuffleWaitTimeCache to 0 for an initial shuffle and to
        // pieceShuffleWaitTime otherwise. So the reveal either fires on the next frame or waits
        // for the shrink tween.
        if( this.pieceShuffleWaitTimeCount > this.pieceShuffleWaitTimeCache )
        {
            // The event is cleared before the reveal, so this block runs only once.
            this.SetDeletableHintEvent( Event_None );

            // ヒント表示を、シャッフル結果を表示.
            foreach( PieceBase piece in this.pieceShuffleList )
            {
                if( piece == null )
                {
                    continue;
                }

                // 非ヒント表示から、ヒント表示へ.
                if( piece.gameObject.activeSelf == false )
                {
                    piece.gameObject.SetActive( true );
                }
                // ヒント対象外ピースを、ヒント対象のピースへ.
                else if( piece.SpecialPieceType == SpecialPieceType.Normal &&
                         piece.Attribute != StageData.PieceAttribute.DropPiece &&
                         piece.Attribute != StageData.PieceAttribute.Impact )
                {
                    // Pieces shrunk to zero by a regular shuffle get their collider back and grow
                    // to 80 × activeMag over 0.6 s. This undoes the collider disable and
                    // scale-down done in StartShuffle.
                    piece.GetComponent<BoxCollider2D>().enabled = true;

                    TweenScale.Begin(
                        piece.gameObject,
                        0.6f,
                        new Vector3( 80.0f * this.activeMag, 80.0f * this.activeMag, 1.0f ) );
                }
            }

            // Emptying pieceShuffleList makes the next CheckDeletableHint result count as a plain
            // hint, not a shuffle reveal.
            this.pieceShuffleList.Clear();
            this.showDeleteHintList.Clear(); // なくなるはず.

            // 待Q時間をリセットし、シャッフル終了時のコールバックの呼び出しコルーチンを開始する.
            this.pieceShuffleWaitTimeCount = 0.0f;
            // The callback coroutine waits 0.6 s, the same length as the grow tween above.
            StartCoroutine( CallStartShuffleCallback() );

            return;
        }
        else
        {
            this.pieceShuffleWaitTimeCount += Time.deltaTime;
        }
    }

    /// <summary>
    /// シャッフル終了時のコールバックの呼び出しコルーチン.
    /// </summary>
    /// <returns>The start shuffle callback.</returns>
    private IEnumerator CallStartShuffleCallback()
    {
        // The wait matches the 0.6 s grow tween, so the callback runs after the pieces are full
        // size.
        yield return new WaitForSeconds( 0.6f );

        if( this.shuffleFinishedCallback != null )
        {
            this.shuffleFinishedCallback();
        }

        // The callback is cleared after the call, so it runs at most once per shuffle.
        // GameProgressManagementEvent_TimeCount also clears it at time-over, in which case nothing
        // is called here.
        this.shuffleFinishedCallback = null;
    }

    #endregion


    #region デリゲートメソッド

    /// <summary>
    /// 指定されたピースから判定して、消せるピースのインデックスのリストを取得する.
    /// </summary>
    /// <returns>消せるピースのインデックスのリスト.</returns>
    /// <param name="checkIndex">判定対象のピースのインデックス.</param>
    /// <param name="dir">判定方向.</param>
    private List<int> CheckDeletablePiece( int checkIndex, int dir )
    {
        List<int> resultList = new List<int>();

        int nowLine = checkIndex / fieldWidth;
        // The piece at checkIndex is treated as moved one step by dir to nextIndex. A step of ±1
        // must stay in the same row.
        int nextIndex = checkIndex + dir;

        // 範囲外ならnull.
        if( Mathf.Abs( dir ) == fieldHeight &&
            ( nextIndex < 0 || nextIndex > ( fieldWidth * fieldHeight ) - 1 ) )
        {
            // Vertical steps are rejected when nextIndex falls off the board. Sideways steps are
            // rejected when nextIndex leaves checkIndex's row: with fieldWidth 7, checkIndex 13
            // and dir 1 give 14, which begins the next row.
            return null;
        }
        // 範囲外ならnull.
        else if( Mathf.Abs( dir ) == 1 &&
                 ( nextIndex < ( nowLine * fieldWidth ) ||
                   nextIndex >= ( ( nowLine * fieldWidth ) + fieldWidth ) ) )
        {
            return null;
        }

        // 置ける状態でなければnull.
        if( this.GetField( nextIndex ).IsFlickPossible() == false )
        {
            // The destination field must allow a flick and must hold a piece, otherwise no move is
            // reported.
            return null;
        }

        // 変更後のピースがなければnull.
        PieceBase changePiece = this.GetPieceBase( nextIndex );

        if( changePiece == null )
        {
            return null;
        }

        // From here on nowLine is the destination's row, used to bound the sideways neighbours of
        // nextIndex.
        nowLine = nextIndex / fieldWidth;

        // 変更後のピースから判定する.
        int[] checkIndexList =
        {
            fieldWidth,  //下.
			-fieldWidth, //上.
			-1,                 //左.
			1,                  //右.
		};

        for( int i = 0; i < checkIndexList.Length; i++ )
        {
            // Each neighbour of the destination is compared with the moving piece still at
            // checkIndex. For example, fieldWidth 7, checkIndex 10 and dir 1 give nextIndex 11;
            // its neighbours 18, 4 and 12 are compared, and 10 is skipped as the origin.
            int index = nextIndex + checkIndexList[ i ];

            // 移動元なら判定しない.
            if( index == checkIndex )
            {
                // The origin is skipped, otherwise the moving piece would match itself.
                continue;
            }

            // 範囲外なら判定しない.
            if( Mathf.Abs( checkIndexList[ i ] ) == fieldHeight )
            {
                if( index < 0 || index > ( fieldWidth * fieldHeight ) - 1 )
                {
                    continue;
                }
            }
            // 範囲外なら判定しない.
            else if( index < ( nowLine * fieldWidth ) ||
                     index >= ( ( nowLine * fieldWidth ) + fieldWidth ) )
            {
                continue;
            }

            PieceBase piece = this.GetPieceBase( index );

            if( this.GetField( index ).IsFlickPossible() == false )
            {
                continue;
            }

            PieceBase changeWaitPiece = this.GetPieceBase( checkIndex );

            if( changeWaitPiece == null ||
                piece == null )
            {
                continue;
            }

            // Neighbours with a matching attribute are collected. The result is empty, not null,
            // when the move is possible but nothing matches.
            if( changeWaitPiece.Attribute == piece.Attribute )
            {
                resultList.Add( index );
            }
        }

        return resultList;
    }

    /// <summary>
    ///「消せるヒント」を構成するピース番号列の取得.
    /// </summary>
    /// <param name="deletableHintInfoList">「消せるヒント」構成するピース番号列のリスト参照.</param>
    private void CheckDeletablePieceIndexReserve( ref List<DeletableHintInfo> deletableHintInfoList )
    {
        // One scratch list is shared by every CheckDeletablePieceIndexRetention call and by the
        // special-piece pass. Each stored hint takes its own copy, so later Clear calls do not
        // change saved entries.
        List<int> deletablePieceIndexListTemporary = new List<int>();

        // 一列一列.
        for( int i = 0; i < fieldHeight; i++ )
        {
            for( int j = 0; j < fieldWidth - 1; j++ )
            {
                int nowIndex = i * fieldWidth + j;
                int nextIndex = i * fieldWidth + ( j + 1 );
                int nextToNextIndex = i * fieldWidth + ( j + 2 );

                // 範囲外なら判定しない.
                if( ( j + 2 ) > ( fieldWidth - 1 ) )
                {
                    // Each step looks at a run of three along the row: j, j + 1 and j + 2. At the
                    // second-to-last column j + 2 is past the edge, so -1 marks it missing; for
                    // example, fieldWidth 7, row 0 and j 5 give 5, 6 and -1.
                    nextToNextIndex = -1;
                }

                CheckDeletablePieceIndexRetention(
                    nowIndex,
                    nextIndex,
                    nextToNextIndex,
                    deletablePieceIndexListTemporary,
                    deletableHintInfoList );
            }
        }

        for( int i = 0; i < fieldWidth; i++ )
        {
            for( int j = 0; j < fieldHeight - 1; j++ )
            {
                // The same scan runs down each column, stepping by fieldWidth. For example, column
                // 2 with fieldWidth 7 starts with 2, 9 and 16.
                int nowIndex =  j * fieldWidth + i;
                int nextIndex = (j + 1) * fieldWidth + i;
                int nextToNextIndex =  (j + 2) * fieldWidth+ i;
                
                // 範囲外なら判定しない.
                if( ( j + 2 ) > ( fieldHeight - 1 ) )
                {
                    // The bottom-most run of each column has no third cell, so -1 marks it
                    // missing.
                    nextToNextIndex = -1;
                }

                CheckDeletablePieceIndexRetention(
                    nowIndex,
                    nextIndex,
                    nextToNextIndex,
                    deletablePieceIndexListTemporary,
                    deletableHintInfoList );
            }
        }
        
        // 特殊ピースである時.
        for( int i = 0; i < this.pieces.Count; i++ )
        {
            // Every special piece other than Impact becomes its own one-index candidate tagged
            // AdjacentSpecialPiece. CheckDeletableHint later looks around it for another special
            // piece.
            PieceBase piece = this.pieces[ i ];

            if( piece == null )
            {
                continue;
            }

            if( piece.SpecialPieceType == SpecialPieceType.Normal ||
                piece.SpecialPieceType == SpecialPieceType.Impact )
            {
                continue;
            }
                
            deletablePieceIndexListTemporary.Clear();
            deletablePieceIndexListTemporary.Add( this.GetPieceIndex( piece ) );
            
            // DeletableHintInfo is declared without new and is usable only because all its fields
            // are set below. So it is a struct, stored by value in the list.
            DeletableHintInfo deletableHintInfo;
            
            if (piece.SpecialPieceType == SpecialPieceType.Impact)
            {
                deletableHintInfo.tag = DeletableHintTag.Impact;
            }
            else
            {
                deletableHintInfo.tag = DeletableHintTag.AdjacentSpecialPiece;
            }
            
            // A copy is stored because the scratch list is cleared and reused for the next piece.
            deletableHintInfo.deletablePieceIndexReserveList = new List<int>( deletablePieceIndexListTemporary );
            deletableHintInfoList.Add( deletableHintInfo );
        }
    }

    /// <summary>
    /// 消せる配置部品のインデックスリストの保留メソッド.
    /// </summary>
    /// <param name="nowPieceIndex">対象ピースのインデックス.</param>
    /// <param name="nextPieceIndex">次のピースのインデックス.</param>
    /// <param name="nextToNextPieceIndex">参照するもう片方のピースのインデックス.</param>
    /// <param name="deletablePieceIndexListTemporary">対象ピースと、そのピースと一緒に判定に参加するピースのインデックスのリスト.</param>
    /// <param name="deletableHintInfoList">消せるピースのインデックスのリスト.</param>
    private void CheckDeletablePieceIndexRetention(
        int nowPieceIndex,
        int nextPieceIndex,
        int nextToNextPieceIndex,
        List<int> deletablePieceIndexListTemporary,
        List<DeletableHintInfo> deletableHintInfoList )
    {
        // Judges one run of up to three cells that starts at nowPieceIndex, and appends any
        // candidate hints to deletableHintInfoList.
        PieceBase piece = this.GetPieceBase( nowPieceIndex );

        if( piece != null &&
            piece.Attribute == StageData.PieceAttribute.Impact )
        {
            // An Impact piece is a candidate on its own. It is added for every run it starts, so
            // one Impact piece can produce several Impact entries across the row and column scans.
            deletablePieceIndexListTemporary.Add( nowPieceIndex );

            var deletableHintInfo = new DeletableHintInfo();

            deletableHintInfo.tag = DeletableHintTag.Impact;
            deletableHintInfo.deletablePieceIndexReserveList = new List<int>( deletablePieceIndexListTemporary );

            deletableHintInfoList.Add( deletableHintInfo );

            deletablePieceIndexListTemporary.Clear();
            return;
        }
        else if( piece != null )
        {
            // DropPiece pieces never start a candidate. An empty cell at nowPieceIndex still goes
            // on to the comparisons below.
            if( piece.Attribute == StageData.PieceAttribute.DropPiece ||
                piece.Attribute == StageData.PieceAttribute.Impact )
            {
                return;
            }
        }

        // 隣接を含んだパターンから判定.
        int[] indexes =
        {
            nextPieceIndex,
            nextToNextPieceIndex,
        };

        // Position 0 compares with the adjacent cell and position 1 with the cell two away. An
        // index of -1 means the run was cut off by the edge.
        for( int i = 0; i < indexes.Length; i++ )
        {
            int index = indexes[ i ];

            // 範囲外なら判定しない.
            if( index == -1 )
            {
                continue;
            }

            var deletableHintInfo = new DeletableHintInfo();

            if( PieceAttributeSameCheck( nowPieceIndex, index ) )
            {
                // On a match the candidate list starts with nowPieceIndex, so the first entry is
                // always the run's start.
                deletablePieceIndexListTemporary.Add( nowPieceIndex );

                // 特定の距離を持つ同属性の処理.
                if( i == ( int )TriplePieceType.CENTER )
                {
                    // 判定せずそのまま保留.
                    if( this.GetPieceBase( nextPieceIndex ) == null )
                    {
                        deletablePieceIndexListTemporary.Clear();
                        continue;
                    }

                    // For the comparison two cells away, the list ends up as start, middle and far
                    // cell, in that order. The candidate is dropped when no piece sits in the
                    // middle.
                    deletableHintInfo.tag = DeletableHintTag.CenterDifferAttribute;

                    deletablePieceIndexListTemporary.Add( nextPieceIndex );
                }

                deletablePieceIndexListTemporary.Add( index );

                // 隣接する同属性のピースだった場合はラインを消すヒント.
                if( i == ( int )TriplePieceType.TARGET )
                {
                    // An adjacent matching pair is tagged AdjacentSameAttribute. Half the time the
                    // pair is reversed, and CheckDeletableHint uses the first entry minus the
                    // second as the move direction: [10, 11] gives -1, while [11, 10] gives 1.
                    deletableHintInfo.tag = DeletableHintTag.AdjacentSameAttribute;

                    // 消してしまう方向を変える.
                    if( Random.Range( 0, 2 ) == 0 )
                    {
                        deletablePieceIndexListTemporary.Reverse();
                    }
                }

                deletableHintInfo.deletablePieceIndexReserveList =
                    new List<int>( deletablePieceIndexListTemporary );

                deletableHintInfoList.Add( deletableHintInfo );
            }

            // The scratch list is emptied after each comparison so the two comparisons do not mix.
            deletablePieceIndexListTemporary.Clear();
        }
    }
    
    /// <summary>
    /// If any index in deleteList holds a DividePiece or SecondImpact piece, the hint shrinks to
    /// that single index, the first one found in list order. Otherwise the same list object is
    /// returned unchanged.
    /// </summary>
    private List<int> CheckSpecialPieceInHint(List<int> deleteList)
    {
        foreach (int index in deleteList)
        {
            PieceBase piece = this.GetPieceBase(index);
            if (piece != null)
            {
                if (piece.SpecialPieceType == SpecialPieceType.DividePiece ||
                    piece.SpecialPieceType == SpecialPieceType.SecondImpact)
                {
                    List<int> retList = new List<int>();
                    retList.Add(index);
                    return retList;
                }
            }
        }
        
        return deleteList;        
    }


    /// <summary>
    /// 消せるヒントのチェック.
    /// </summary>
    private void CheckDeletableHint()
    {
        // 同時押し爆発ならリターン.
        if( this.isSecondImpactDuringExplosion == true )
        {
            // Nothing is cleared or shown while isSecondImpactDuringExplosion is set; the previous
            // hint list stays as it is.
            return;
        }

        // ひとまず先にクリア.
        showDeleteHintList.Clear();

        // 1枚消せば消せるピースのインデックス.
        List<DeletableHintInfo> deletableHintInfoList= new List<DeletableHintInfo>();

        // 全ピースを全方向チェックし、リストを返す.
        this.CheckDeletablePieceIndexReserve( ref deletableHintInfoList );

        // Candidates pass through ListValueShuffle, so the hint chosen is not tied to scan order.
        this.ListValueShuffle( ref deletableHintInfoList );

        // Candidates are tried in turn, and the first one that leaves showDeleteHintList non-empty
        // sets a hint event and returns. A failing candidate leaves the list empty, so the next
        // one starts clean.
        foreach( DeletableHintInfo deletableHintInfo in deletableHintInfoList )
        {
            List<int> indexList = deletableHintInfo.deletablePieceIndexReserveList;

            // インデックスリストの先頭が移動方向になる.
            switch( deletableHintInfo.tag )
            {
                // 同属性が隣接したピースがあれば、ヒントリストに追加.
                case DeletableHintTag.AdjacentSameAttribute:
                {
                    // The direction is the first entry minus the second, pointing outward past the
                    // first entry. For example, [11, 10] gives dir 1, so 11 is tried first moving
                    // to 12.
                    int dir = indexList[ 0 ] - indexList[ 1 ];

                    // 三つの内どれか一つの方向を向いて残っていれば採用.
                    foreach( int index in indexList )
                    {
                        var movableList = this.CheckDeletablePiece( index, dir );

                        if( movableList == null ||
                            movableList.Count == 0 )
                        {
                            // A failed try flips dir before the next index, so each end of the
                            // pair is tried moving away from the other. For example, [11, 10]
                            // tries 11 → 12, then 10 → 9.
                            dir = -dir;
                            continue;
                        }

                        this.ListValueShuffle( ref movableList );

                        // The hint shows the pair plus one randomly picked neighbour that would
                        // match after the move. The break below leaves only the inner foreach.
                        showDeleteHintList.AddRange( indexList );
                        showDeleteHintList.Add( movableList[ 0 ] );

                        break;
                    }
                }

                break;


                // 特定の距離をあけて同属性だった場合にヒントリストに追加.
                case DeletableHintTag.CenterDifferAttribute:
                {
                    // 端から出てしまわないように方向を設定.
                    int dir = ( Mathf.Abs( indexList[ 0 ] - indexList[ 1 ] ) == fieldWidth ? 1 : fieldWidth );
                    // The move runs across the run's line: a vertical run, whose first two entries
                    // are fieldWidth apart, tries sideways moves of ±1, and a horizontal run tries
                    // ±fieldWidth. The sign is random; for example, fieldWidth 7 and run [14, 15,
                    // 16] give dir 7 or -7.
                    dir *= System.Convert.ToBoolean( Random.Range( 0, 2 ) ) ? 1 : -1;

                    // The middle cell of the run is the one whose neighbour is sought.
                    int index = indexList[ ( int )TriplePieceType.CENTER ];

                    if( this.GetField( index ).IsFlickPossible() == false )
                    {
                        // continue here goes to the next candidate of the outer foreach, skipping
                        // the final check and event setup below.
                        continue;
                    }

                    int nowLine = index / fieldWidth;

                    // Each direction is tried at most once, because a failed or out-of-range try
                    // flips dir. For example, middle 15 with dir 7 checks 22, then 8.
                    for( int i = 0; i < 2; i++ )
                    {
                        int nextIndex = index + dir;

                        // 範囲外なら同じ方向に方向を反転して判定.
                        if( Mathf.Abs( dir ) == fieldHeight &&
                            ( nextIndex < 0 || nextIndex > ( fieldWidth * fieldHeight ) - 1 ) )
                        {
                            dir = -dir;
                            continue;
                        }
                        else if( Mathf.Abs( dir ) == 1 &&
                                 ( nextIndex < ( nowLine * fieldWidth ) ||
                                   nextIndex >= ( ( nowLine * fieldWidth ) + fieldWidth ) ) )
                        {
                            dir = -dir;
                            continue;
                        }

                        PieceBase piece = this.GetPieceBase( nextIndex );
                        PieceBase stayPiece = this.GetPieceBase( indexList[ 0 ] );

                        // The neighbour must be flickable and hold a piece with the same attribute
                        // as the run's first piece.
                        if( this.GetField( nextIndex ).IsFlickPossible() == false ||
                            piece == null ||
                            stayPiece == null ||
                            piece.Attribute != stayPiece.Attribute )
                        {
                            dir = -dir;
                            continue;
                        }

                        // The hint lists the run entries at TriplePieceType.TARGET and NEXT, with
                        // the matching neighbour cell between them.
                        showDeleteHintList.Add( indexList[ ( int ) TriplePieceType.TARGET ] );
                        showDeleteHintList.Add( nextIndex );
                        showDeleteHintList.Add( indexList[ ( int ) TriplePieceType.NEXT ] );

                        break;
                    }
                }

                break;
                // 特殊ピースに隣接している場合ヒントリストに追加.
                case DeletableHintTag.AdjacentSpecialPiece:
                {
                    // 利用するリストを一度だけシャッフル.
                    int[] checkIndexList =
                    {
                        fieldWidth,  //下.
                        -fieldWidth, //上.
                        -1,          //左.
                        1,           //右.
                    };

                    List<int> checkIndexListCopy = new List<int>(checkIndexList);
                    // The four directions are shuffled on a copy, so the neighbour checked first
                    // varies from call to call.
                    ListValueShuffle(ref checkIndexListCopy);
                        
                    // For this tag indexList holds only the special piece's own index.
                    int checkIndex = indexList[ 0 ];
                    
                    if( this.GetField( checkIndex ).IsFlickPossible() == false )
                    {
                        // As above, continue moves on to the next candidate and skips the event
                        // setup.
                        continue;
                    }

                    int nowLine = checkIndex / fieldWidth;

                    for( var i = 0; i < checkIndexListCopy.Count; i++ )
                    {
                        int targetIndex = checkIndex + checkIndexListCopy[ i ];

                        // Empty neighbours are skipped before the range checks.
                        if( GetPieceBase(targetIndex) == null )
                        {
                            continue;
                        }

                        // 範囲外なら処理しない.
                        if( Mathf.Abs( checkIndexListCopy[ i ] ) == fieldWidth )
                        {
                            // Up and down steps are rejected outside the board, sideways steps
                            // outside the special piece's row.
                            if( targetIndex < 0 || targetIndex > ( fieldWidth * fieldHeight ) - 1 )
                            {
                                continue;
                            }
                        }
                        // 範囲外なら処理しない.
                        else if( targetIndex < ( nowLine * fieldWidth ) ||
                                targetIndex >= ( ( nowLine * fieldWidth ) + fieldWidth ) )
                        {
                            continue;
                        }

                        // 置ける状態でなければ処理しない.
                        if( this.GetField( targetIndex ).IsFlickPossible() == false )
                        {
                            continue;
                        }

                        // 激重は、スーパーと通常に判定しない.
                        if (deletableHintInfo.tag != DeletableHintTag.Impact)
                        {

                            // The tag in this case is always AdjacentSpecialPiece, so this test
                            // always runs. The neighbour must itself be a special piece that is
                            // neither Normal nor Impact.
                            if (GetPieceBase(targetIndex).SpecialPieceType == SpecialPieceType.Normal)
                            {
                                continue;
                            }
                            if (GetPieceBase(targetIndex).SpecialPieceType == SpecialPieceType.Impact)
                            {
                                continue;
                            }
                        }

                        // 処理.
                        showDeleteHintList.Add( checkIndex );
                        // The hint is the pair of special pieces, and the first pair found ends
                        // the search.
                        showDeleteHintList.Add( targetIndex );
                        break;
                    }
                }

                break;

                // 激重はそのままヒントリストに追加.
                case DeletableHintTag.Impact:
                {
                    // Impact candidates show only their own cell.
                    showDeleteHintList.Add( indexList[ 0 ] );
                }

                break;
            }
            
            // ここで最終チェック.
            showDeleteHintList = this.CheckSpecialPieceInHint(showDeleteHintList);

            // A non-empty pieceShuffleList means a shuffle has just run, so the reveal handler is
            // chosen and its wait reset; otherwise the normal delayed hint is used. An empty hint
            // list selects nothing, and the next candidate is tried.
            System.Action setEvent = null;
            if( this.pieceShuffleList.Count != 0 )
            {
                if( showDeleteHintList.Count != 0 )
                {
                    this.pieceShuffleWaitTimeCount = 0.0f;
                    setEvent = DeletableHintEvent_ShowShufflePiece;
                }
            }
            else
            {
                if( showDeleteHintList.Count != 0 )
                {
                    this.showHintTimeCount = 0.0f;
                    setEvent = DeletableHintEvent_ShowHintCount;
                }
            }

            if( setEvent != null )
            {
                this.SetDeletableHintEvent( setEvent );
                
                // Any shuffle banner still on screen is played out, and the shuffle retry count
                // starts over.
                StartCoroutine( EndShuffleTelopCoroutine() );
                shuffleLoopCount = 0;
                return;
            }
        }
        
        // When no candidate gave a hint and CheckEjection returns true, the method ends here
        // without shuffling.
        if(battleManager.CheckEjection())
        {
            StartCoroutine( EndShuffleTelopCoroutine() );
            shuffleLoopCount = 0;
            return;
        }
        
        // Otherwise the board is reshuffled. StartShuffle calls CheckDeletableHint again at its
        // end, so this chain recurses: counts 0, 1 and 2 each shuffle, and at 3 the count resets
        // and the board is left as it is.
        if(shuffleLoopCount >= 3)
        {
            // 無限ループ処理
            shuffleLoopCount = 0;
        }
        else
        {
            shuffleLoopCount++;
            StartShuffle();
        }
        
    }
    
    
    /// <summary>
    /// Dialog callback that accepts any status and button by returning true.
    /// </summary>
    private bool ShuffleLimitTelop(AlertDialog.CurrentStatus sts, int buttonIndex)
    {
        return true;
    }
    
    private IEnumerator ShowYuru()
    {
        // After 0.3 s the object named PlayerYurushito is looked up by name and its renderer
        // switched on.
        yield return new WaitForSeconds(0.3f);
        GameObject shitoObj = GameObject.Find("PlayerYurushito");
        shitoObj.renderer.enabled = true;
    }
    
    private IEnumerator CallStartShuffle()
    {
        // Delays StartShuffle by one frame.
        yield return null;
        StartShuffle();
    }

    private IEnumerator EndShuffleTelopCoroutine()
    {
        //スタートタイミングあわないので下記で確認
        GameObject telop = GameObject.Find("ShuffleTelop(Clone)");
        // Unity appends (Clone) to the names of instantiated copies, which is the name looked up
        // here. If nothing is found, the coroutine ends and _isInShuffleMovie is left unchanged.
        if(telop == null)
        {
            yield break;
        }
        MovieClipBehaviour mcb = telop.GetComponent<MovieClipBehaviour>();
        // The exit animation is polled every frame until it reaches the Out_end label. Only then
        // is _isInShuffleMovie cleared and the banner destroyed, which lets StartShuffle show a
        // new banner.
        mcb.movieClip.gotoAndPlay( "Out" );
        
        while(true)
        {
            if( mcb.movieClip.currentLabel == "Out_end" )
            {
                _isInShuffleMovie = false;
                Destroy(telop);
                telop = null;
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// フィールドのシャッフルを開始するメソッド.
    /// </summary>
    private void StartShuffle()
    {
        // A regular shuffle waits until CheckWaitUntilPiece is true, polled each frame by
        // ShuffleWaitCoroutine, which calls back into this method. The initial shuffle skips the
        // wait.
        if( this.CheckWaitUntilPiece() == false && this.isInitializeShuffle == false )
        {
            StartCoroutine( ShuffleWaitCoroutine() );
            return;
        }

        // シャッフル中はゲームを止める.
        if( this.isInitializeShuffle == true )
        {
            // Initial shuffle: no reveal delay and no resume callback.
            this.pieceShuffleWaitTimeCache = 0.0f;
        }
        else
        {
            // Regular shuffle: wait pieceShuffleWaitTime, then CallStartShuffleCallback runs
            // ShuffleFinished_GameResume.
            this.pieceShuffleWaitTimeCache = this.pieceShuffleWaitTime;
            this.shuffleFinishedCallback = ShuffleFinished_GameResume;
        }

        // While the board is rearranged, the main event is set to Event_None, and so is the
        // countdown in time-limited stages.
        SetMainEvent( Event_None );

        if( this.stageInfo.StageType == StageData.StageType.TimeLimit )
        {
            SetGameProgressManagementEvent( Event_None );
        }

        // The banner is spawned only for a regular shuffle, outside a second-impact explosion, and
        // only when none is already up; EndShuffleTelopCoroutine clears _isInShuffleMovie.
        if( this.isSecondImpactDuringExplosion == false &&
            this.isInitializeShuffle == false &&
            _isInShuffleMovie == false )
        {
            _isInShuffleMovie = true;
            //シャッフルテロップ描画
            var obj = UnityEngine.Object.Instantiate( this.shuffleTelop ) as GameObject;
            MovieClipBehaviour mcb = obj.GetComponent<MovieClipBehaviour>();
            mcb.movieClip.gotoAndPlay( "Display" );
        }

        // 一旦ピースはクリア.
        this.pieceShuffleList.Clear();

        // 元の位置に戻すディクショナリー.
        var existInputPosition = new Dictionary<int, PieceBase>();

        // Repeats until an arrangement passes the match check. Each pass rebuilds both collections
        // from the current board, which earlier passes have already rearranged.
        do
        {
            existInputPosition.Clear();
            this.pieceShuffleList.Clear();

            // 現在入っているピース以外を列挙.
            for( int i = 0; i < pieces.Count; i++ )
            {
                PieceBase piece = this.GetPieceBase(i);

                // 初期化時のシャッフルは、常にActiveを落とす.
                if( this.isInitializeShuffle == true )
                {
                    // An initial shuffle moves pieces on any flickable field and hides them. A
                    // regular shuffle moves only pieces on fields where IsNormalOnly is true,
                    // turning their collider off and shrinking them to zero over 0.6 s. In both
                    // cases only Normal, non-DropPiece pieces move.
                    if( this.GetField( i ).IsFlickPossible() == true &&
                         piece != null &&
                         piece.SpecialPieceType == PazzleManager.SpecialPieceType.Normal &&
                         piece.Attribute != StageData.PieceAttribute.DropPiece )
                    {
                        piece.gameObject.SetActive( false );

                        this.pieceShuffleList.Add( piece );

                        continue;
                    }
                }
                else
                {
                    if( this.GetField( i ).IsNormalOnly() == true &&
                        piece != null &&
                        piece.SpecialPieceType == PazzleManager.SpecialPieceType.Normal &&
                        piece.Attribute != StageData.PieceAttribute.DropPiece )
                    {
                        piece.GetComponent<BoxCollider2D>().enabled = false;

                        TweenScale.Begin(
                            piece.gameObject,
                            0.6f,
                            Vector3.zero );

                        this.pieceShuffleList.Add( piece );

                        continue;
                    }
                }

                // Every other index stays where it is, including empty cells holding a null piece.
                existInputPosition.Add( i, piece );
            }

            this.ListValueShuffle( ref pieceShuffleList );

            // おいていたピースを挿入.
            foreach( KeyValuePair<int, PieceBase> kvp in existInputPosition )
            {
                // Kept pieces are inserted at their own index. Keys were added in ascending order,
                // so if the dictionary returns them in that order each lands back where it was.
                // For example, pieces kept at 2 and 5 with movables [a, b, c, d] give [a, b, K2,
                // c, d, K5].
                this.pieceShuffleList.Insert( kvp.Key, kvp.Value );
            }

            // シャッフル.
            for( int i = 0; i < pieceShuffleList.Count; i++ )
            {
                // SetPiece writes the whole arrangement back into the board, index by index.
                SetPiece( i, this.pieceShuffleList[ i ] );
            }

            // 揃った状態をチェック.
            bool allcheck = true;

            for( int i = 0; i < this.pieceShuffleList.Count; i++ )
            {
                // 揃っている箇所があればやり直し.
                if( CheckHorizon( i    ) == true ||
                    CheckHorizon( i - 1 ) == true ||
                    CheckVertical( i - this.fieldWidth   ) == true ||
                    CheckVertical( i    ) == true)
                {
                    allcheck = false;
                    break;
                }
            }

            // 揃っていなければ配置して終了.
            if( allcheck == true )
            {
                // 上から降ってくる = 縦持ちのピースなので、
                // 列に合わせた縦持ち変位を足しています.
                if( isInitializeShuffle == true )
                {
                    for( var i = 0; i < this.pieceShuffleList.Count; i++ )
                    {
                        if( pieceShuffleList[ i ] == null )
                        {
                            continue;
                        }

                        // Initial shuffle: each piece is placed by column and row, one board
                        // height above its final spot, so PieceRegenerateStart can drop them in.
                        // For example, on a 7×7 board index 9 is placed at x = 2·pieceSize, y =
                        // 8·pieceSize.
                        this.pieceShuffleList[ i ].transform.localPosition =
                            new Vector2( ( i % this.fieldWidth ) * this.pieceSize,
                                        ( i / this.fieldHeight ) * this.pieceSize + ( this.pieceSize * this.fieldHeight ) );
                    }

                    PieceRegenerateStart();
                }
                // 下から上に行くので調整.
                else
                {
                    for( var i = 0; i < this.pieceShuffleList.Count; i++ )
                    {
                        if( this.pieceShuffleList[ i ] == null )
                        {
                            continue;
                        }

                        // Regular shuffle: pieces are placed straight at their new cell by column
                        // and row, plus fixed x and y offsets.
                        this.pieceShuffleList[ i ].transform.localPosition =
                            new Vector2( ( ( i % this.fieldWidth ) * this.pieceSize ) + 44.0f,
                                        ( ( i / this.fieldWidth ) * this.pieceSize ) + 47.0f );
                    }
                }

                // Leaves the do-while. The closing CheckDeletableHint call then looks for a hint
                // on the new board, and picks the reveal handler because pieceShuffleList is
                // filled.
                break;
            }
        } while( true );

        // 消せるヒントの確認.
        this.CheckDeletableHint();
    }

    private IEnumerator ShuffleWaitCoroutine()
    {
        // Checks CheckWaitUntilPiece once per frame. Each failed check starts a fresh copy of this
        // coroutine for the next frame instead of looping.
        yield return null;
        if( CheckWaitUntilPiece() == true )
        {
            StartShuffle();
            yield break;
        }
        StartCoroutine( ShuffleWaitCoroutine() );
        yield break;
    }

    /// <summary>
    /// 消せるヒントをチェックする前にロックしているかチェックするメソッド.
    /// </summary>
    private void OnCheckDeletableHint()
    {
        // _debugA counts every call, including the ones rejected below.
        _debugA++;
        // isExclusiveCheckDeletableHint allows only one pending wait at a time; later calls return
        // until the callback below clears the flag.
        if( this.isExclusiveCheckDeletableHint == true )
        {
            return;
        }

        if( this.isForeverLock == true )
        {
            return;
        }

        if( this.isSecondImpactDuringExplosion == true )
        {
            return;
        }

        isExclusiveCheckDeletableHint = true;
        SetPieceDeletedWaitEvent( PieceDeletedWait );

        // Once WaitUntilPieceStop2 calls back, the lock and IsCancelCheckDeletableHint are checked
        // again because they can change during the wait. Every path clears the exclusive flag.
        StartCoroutine(WaitUntilPieceStop2(
        () =>
        {
            if( this.isForeverLock == true )
            {
                isExclusiveCheckDeletableHint = false;
                return;
            }

            if( IsCancelCheckDeletableHint() == true )
            {
                isExclusiveCheckDeletableHint = false;
                return;
            }

            CheckDeletableHint();
            isExclusiveCheckDeletableHint = false;
            return;
        } ));
    }

    /// <summary>
    /// 「消せるヒント」表示にロックをかける.
    /// </summary>
    private void LockDeletableHint()
    {
        // The event is stopped first so a pending hint cannot appear after the list is cleared.
        SetDeletableHintEvent( Event_None );

        foreach( int index in showDeleteHintList )
        {
            if( this.GetPieceBase( index ) == null )
            {
                continue;
            }

            if( this.GetPieceBase( index ) != null )
            {
                this.GetPieceBase( index ).HideHint();
            }
        }

        // With the list empty, a later LockDeletableHint has nothing to hide.
        this.showDeleteHintList.Clear();
    }


    /// <summary>
    /// ゲーム進行管理のイベントを変更する.
    /// </summary>
    /// <param name="setEvent">変更するイベント.</param>
    private void SetGameProgressManagementEvent( System.Action setEvent )
    {
        gameProgressManagementEvent = setEvent;
    }

    #endregion

    /// <summary>
    /// Dialog callback: unpauses through NoticeGamePause(false, false), runs ClearCheck and returns
    /// true.
    /// </summary>
    public bool TutorialBonusEndCallback(AlertDialog.CurrentStatus sts, int buttonIndex)
    {
        NoticeGamePause( false, false );
        ClearCheck();
        return true;
    }
    
    public void ShowStageClear()
    {
        // Plays the stage-clear movie from its Start label.
        _stageClearMovie.gotoAndPlay("Start");
    }
    
    #region デリゲートイベント

    /// <summary>
    /// カウンター計算.
    /// </summary>
    private void GameProgressManagementEvent_TimeCount()
    {
        if (isInitializeShuffle == true)
        {
            // While the initial shuffle runs, the counter is held at the stage's StageParameter,
            // so no time drains before play starts.
            gameProgressManagementCounter = stageInfo.StageParameter;
        }
        
        // Outside DROP_TUTORIAL_START the counter neither counts down nor times out.
        if(TutorialController.nowStage != TutorialController.TutorialStage.DROP_TUTORIAL_START )
        {
            return;
        }

        // Rounding up means time-over fires only once the counter reaches zero or below. For
        // example, 0.3 rounds to 1 and keeps counting, while -0.01 rounds to 0.
        int checkCount = ( int )Mathf.Ceil( gameProgressManagementCounter );

        // タイムオーバー.
        if( checkCount <= 0.0f )
        {
            gameProgressManagementCounter = 0.0f;
            // Clearing shuffleFinishedCallback stops a running shuffle from resuming the game
            // after time is up.
            shuffleFinishedCallback = null;

            LockGame();

            // 終了時に同時爆発が発生していたら消え遅延.
            if( isSecondImpactDuringExplosion == true )
            {
                // If a second-impact explosion is still running, the countdown stops and
                // WaitSecondImpactDuringExplosionFin takes over; otherwise the time-up banner
                // starts at once.
                SetGameProgressManagementEvent( Event_None );
                StartCoroutine( WaitSecondImpactDuringExplosionFin() );
            }
            else
            {
                TelopUp();
                SetGameProgressManagementEvent( GameProgressManagementEvent_InShowTimeUp );
            }
        }


        // カウントダウン.
        else
        {
            // Counts down by the frame time and pushes the new value to the counter display.
            gameProgressManagementCounter -= Time.deltaTime;

            SetCounterManagerCount();
        }
    }
    
    #endregion

    #region ユーティリティメソッド
    
    /// <summary>
    /// 特定ピースが１つでもレベルにあるかどうか
    /// </summary>
    /// <param name="pieceType">
    /// A <see cref="PazzleManager.SpecialPieceType"/>
    /// </param>
    /// <returns>
    /// A <see cref="PieceBase"/>
    /// </returns>
    private PieceBase HasSpecialPiece( PazzleManager.SpecialPieceType pieceType )
    {
        // Returns the first piece of the given type in pieces order, or null when none matches or
        // pieces is empty. An exception from any entry, such as a null one, is swallowed and the
        // scan continues.
        foreach( var piece in this.pieces )
        {
            try
            {
                // ピースあった
                if( piece.SpecialPieceType == pieceType )return piece;
            }
            catch
            {
            }
        }
        return null;
    }
    
    /// <summary>
    /// 特定ピース以外の特殊ピースが１つもレベルに無いかどうか
    /// </summary>
    /// <param name="pieceType">
    /// A <see cref="PazzleManager.SpecialPieceType"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.Boolean"/>
    /// </returns>
    private bool HasNoSpecialPiece(PazzleManager.SpecialPieceType pieceType)
    {
        // Returns true only when every piece is Normal or of the excluded type. An empty pieces
        // list gives true, and any exception gives false at once.
        foreach( var piece in this.pieces )
        {
            try
            {
                // 特定ピースは対象外
                if( piece.SpecialPieceType == pieceType )continue;
                if( piece.SpecialPieceType != PazzleManager.SpecialPieceType.Normal )return false;
            }
            catch
            {
                //　クラッシュするときは既に削除済み
                return false;
            }
        }
        return true;
    }
    
    #endregion
}
