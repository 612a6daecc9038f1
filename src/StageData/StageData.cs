using System.Collections.Generic;

namespace StageData {

	/// <summary>
	/// ネクストアドベントの情報
	/// </summary>
	public class NextAdventDeletePieceNumberList {
        /// <summary>
        /// ネクストアドベントの次の中身の駒の情報
        /// </summary>
		public DropPieceType ID;

        /// <summary>
        /// 何個ネクストアドベントを消すと出現するか
        /// </summary>
		public int NextAdventDeletePieceNumber;
	}

	/// <summary>
	/// どのタイミングで落ちてくるドロップピースのタイプのを格納するクラス
	/// </summary>
	public class DropPieceList {
        /// <summary>
        /// 落ちてくるドロップピースの種類
        /// </summary>
		public DropPieceType ID;

        /// <summary>
        /// 何個の技で出現するか
        /// </summary>
		public int InitialIndex;
	}

	/// <summary>
	/// ドロップピースのパラメーター情報
	/// </summary>
	public class DropPieceParameter {
		/// <summary>
		/// Keyed by how many next-advent pieces have been cleared; each entry names the piece that
		/// appears at that count.
		/// </summary>
		public List<NextAdventDeletePieceNumberList> NextAdventDeletePieceNumberList;
		/// <summary>
		/// Keyed by technique count through InitialIndex rather than by cleared pieces.
		/// </summary>
		public List<DropPieceList> DropPieceList;
	}

	/// <summary>
	/// ワープゾーンにワープするときの情報。
	/// EntranceIndexのワープゾーンに入ったら、ExitIndexのワープゾーンに転送される
	/// </summary>
	public class WarpZoneSet {
		/// <summary>
		/// Both values are warp zone indices; entering EntranceIndex moves the piece to ExitIndex.
		/// </summary>
		public int EntranceIndex;
		public int ExitIndex;
	}

	/// <summary>
	/// クエストで必要な情報
	/// </summary>
	public class QuestParameter {
		/// <summary>
		/// Quests here are keyed by SubQuestType; ID and Number are read together with that type.
		/// </summary>
		public int GoalScore;
		public SubQuestType SubQuestType;
		public int ID;
		public int Number;
	}

	/// <summary>
	/// ステージ全体の情報
	/// </summary>
	public class StageInformation {
        /// <summary>
        /// ステージのID
        /// </summary>
		public int StageID;
        
        /// <summary>
        /// ステージの背景Spriteを指定するIDのリスト
        /// </summary>
		public List<string> StageBackgroundSpriteIDList;
        
        /// <summary>
        /// ステージのタイプ
        /// </summary>
		public StageType StageType;

        /// <summary>
        /// ステージタイプのパラメータ
        /// </summary>
        public int StageParameter;
        
        /// <summary>
        /// 戦うゆるキャラのID
        /// </summary>
		public int EnemyID;

        /// <summary>
        /// クエストのリスト
        /// </summary>
		public List<QuestInfomation> QuestList;

        /// <summary>
        /// フィールドの配置情報
        /// </summary>
		public List<List<int>> FieldList;

        /// <summary>
        /// 落ちてくるドロップピースの種類と数、そのタイミングを格納するクラス
        /// </summary>
		public DropPieceParameter DropPieceParameter;
        
        /// <summary>
        /// ワープゾーンの情報のリスト。
        /// ネクストアドベントに設定した分以上の情報をいれておくこと
        /// </summary>
		public List<WarpZoneSet> WarpZoneSetList;
	}

	/// <summary>
	/// One quest slot of a stage; Index orders it within StageInformation.QuestList.
	/// </summary>
	public class QuestInfomation {
		public int Index;
		public QuestType QuestType;
		public List<QuestParameter> QuestParameterList;
	}

	/// <summary>
	/// Colour of a piece. The six plain colours are 1 to 6 and come from casting the stage's piece
	/// kind (PazzleManager draws them with Random.Range(1, 7)); the named values mark pieces that
	/// do not match by colour.
	/// </summary>
	public enum PieceAttribute {
		Impact = 7,
		Charge,
		DropPiece,
		DividePiece,
		SecondImpactPiece,
	}

	/// <summary>
	/// Kind of a board cell. The values are one-based positions in Field's flag list
	/// (DeadZone 0x1, Normal 0x2, Galss 0x4, Amber 0x8, Concrete 0x10, Erosion 0x20), and the
	/// stage's FieldList gives them as type, durability pairs.
	/// </summary>
	public enum FieldType {
		DeadZone = 1,
		Normal,
		Galss,
		Amber,
		Concrete,
		Erosion,
	}

	/// <summary>
	/// Stage rule: StageParameter is a number of turns or of seconds.
	/// </summary>
	public enum StageType {
		MoveLimit = 1,
		TimeLimit,
	}

	/// <summary>
	/// Main quest kind; QuestProgressManager picks its gauge prefab at the value minus 1.
	/// </summary>
	public enum QuestType {
		GoalScore = 1,
		SubQuestMix,
	}

	/// <summary>
	/// Sub-quest kind; 0 marks an empty slot of a SubQuestMix quest.
	/// </summary>
	public enum SubQuestType {
		TargetPieceDelete = 1,
		DeleteHindranceField,
		DropPiece,
	}

	/// <summary>
	/// Prefab kind of a drop piece: PazzleManager's baseDropPiece holds the prefab of value n at
	/// n - 1, so the values start at 1.
	/// </summary>
	public enum DropPieceType {
	}
}
