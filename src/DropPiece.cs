/*
 * Represents a drop piece on the puzzle board: it reports the DropPiece attribute and the Normal
 * special kind, keeps the DropPieceType it was given, never reports an ongoing invocation and does
 * nothing on break. Its own two Initialize overloads store the type and the manager; the inherited
 * overloads taking an attribute or an original piece leave the piece as it is.
 */
using StageData;
using UnityEngine;

/// <summary>
/// ドロップピース(落ちてくる爆弾)の処理。
/// </summary>
public class DropPiece : PieceBase {

    /// <summary>
    /// 落ちてくるドロップピースの属性
    /// </summary>
    public DropPieceType DropPieceType { get; set; }

    public override PazzleManager.SpecialPieceType SpecialPieceType {
        get {
            return PazzleManager.SpecialPieceType.Normal;
        }
    }

	public override StageData.PieceAttribute Attribute { get { return StageData.PieceAttribute.DropPiece;} }

	public void Initialize(DropPieceType dropPiece) {
		DropPieceType = dropPiece;
		SetPazzleManager (null);
		Debug_SetDropPieceColor (dropPiece);
	}

	public void Initialize(int index, DropPieceType dropPiece, PazzleManager manager) {
		DropPieceType = dropPiece;
        // DropPieceType is set first because SetPieceName builds the name from it, so index 3
        // gives "3_" followed by the type's text.
        SetPieceName(index);
		SetPazzleManager(manager);
		Debug_SetDropPieceColor (dropPiece);
	}

	public override void Initialize (PieceAttribute attribute) {
	}

    public override void Initialize( int index, PieceAttribute attribute, PazzleManager manager ) {
    }

	public override void Initialize (int index, PieceBase originalPiece, PazzleManager manager) {
	}

    public override void SetPieceName(int index) {
        name = string.Format("{0}_{1}", index, DropPieceType.ToString ());
    }

    public override void OnBreak() {
    }

    public override bool IsDuringInvocation() {
        return false;
	}

	void Awake() {
	}

	public void Debug_SetDropPieceColor(DropPieceType dropPiece) {
   	}
}
