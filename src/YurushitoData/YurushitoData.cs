using System.Collections.Generic;

namespace YurushitoData {
	/// <summary>
	///	ゆるキャラの共通情報。
	///	プレイヤー側、敵側ともにこのクラスを継承し使用している
	/// </summary>
	public class YurushitoBaseData {
        /// <summary>
        /// チラシ属性_春
        /// </summary>
        public const int Spring = 0x00000001;

        /// <summary>
        /// チラシ属性_夏
        /// </summary>
        public const int Summer = 0x00000002;

        /// <summary>
        /// チラシ属性_秋
        /// </summary>
        public const int Autumn = 0x00000004;

        /// <summary>
        /// チラシ属性_冬
        /// </summary>
        public const int Winter = 0x00000008;

        /// <summary>
        /// チラシ属性_月
        /// </summary>
        public const int Moon = 0x00000010;

        /// <summary>
        /// チラシ属性_太陽
        /// </summary>
        public const int Sun = 0x00000020;

        /// <summary>
        /// チラシ属性_全属性
        /// </summary>
        public const int All = 0x7fffffff;

        /// <summary>
        /// ゆるキャラID
        /// </summary>
        public int YurushitoID;

        /// <summary>
        /// ゆるキャラの名前
        /// </summary>
        public string YurushitoName;

        /// <summary>
        /// ゆるキャラの属性
        /// </summary>
        public int YurushitoType;

        /// <summary>
        /// ゆるキャラ属性 : 春
        /// </summary>
        /// <param name="type">属性値</param>
        /// <returns>属性値にビットフラグが立っている場合 true。 / 立ってない場合 false。</returns>
        public bool isSpring(int type) {
            // Each isX check masks one bit, so a type can carry several seasons at once, e.g. 0x05
            // is both Spring and Autumn.
            const int SpringBit = 0x00000001;
            if( (type & SpringBit) == SpringBit ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ゆるキャラ属性 : 夏
        /// </summary>
        /// <param name="type">属性値</param>
        /// <returns>属性値にビットフラグが立っている場合 true。 / 立ってない場合 false。</returns>
        public bool isSummer(int type) {
            const int SummerBit = 0x00000002;
            if( (type & SummerBit) == SummerBit ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ゆるキャラ属性 : 秋
        /// </summary>
        /// <param name="type">属性値</param>
        /// <returns>属性値にビットフラグが立っている場合 true。 / 立ってない場合 false。</returns>
        public bool isAutumn(int type) {
            const int AutumnBit = 0x00000004;
            if( (type & AutumnBit) == AutumnBit ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ゆるキャラ属性 : 冬
        /// </summary>
        /// <param name="type">属性値</param>
        /// <returns>属性値にビットフラグが立っている場合 true。 / 立ってない場合 false。</returns>
        public bool isWinter(int type) {
            const int WinterBit = 0x00000008;
            if( (type & WinterBit) == WinterBit ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ゆるキャラ属性 : 月
        /// </summary>
        /// <param name="type">属性値</param>
        /// <returns>属性値にビットフラグが立っている場合 true。 / 立ってない場合 false。</returns>
        public bool isMoon(int type) {
            // Matches the public Moon constant; keep the two in step if either changes.
            const int moon = 0x00000010;
            if( (type & moon) == moon ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ゆるキャラ属性 : 太陽
        /// </summary>
        /// <param name="type">属性値</param>
        /// <returns>属性値にビットフラグが立っている場合 true。 / 立ってない場合 false。</returns>
        public bool isSun(int type) {
            const int sun = 0x00000020;
            if( (type & sun) == sun ) {
                return true;
            }
            return false;
        }
	}

	/// <summary>
	/// プレイヤー用のゆるキャラデータクラス
	/// </summary>
	public class YurushitoPlayerData : YurushitoBaseData {
        /// <summary>
        /// キャラごとに固有の値 : ユニークID
        /// </summary>
		public int ID;

        /// <summary>
        /// 技の割合パラメータ
        /// </summary>
		public List<int> PowerList;

        /// <summary>
        /// 技の割合パラメータ
        /// </summary>
		public List<double> ChargeList;

        /// <summary>
        /// 星４つ時のゆるキャラの技威力割合
        /// </summary>
		public int StarCountForPower;

        /// <summary>
        /// 星４つ時のゆるキャラの技チャージ割合
        /// </summary>
		public int StarCountForCharge;
		
        /// <summary>
        /// キャラの捕獲状態
        /// </summary>
		public YurushitoCapturedType YurushitoCapturedType;

        /// <summary>
        /// ホーム画面で選択されているキャラならtrue
        /// </summary>
		public bool IsSelected;

        /// <summary>
        /// レアリティ
        /// </summary>
		public int Rarity;

        /// <summary>
        /// スキル設定用定数
        /// </summary>
		public int SkillType;

        /// <summary>
        /// キャラ経験値
        /// </summary>
		public int Experience;

		/// <summary>
		/// Defaults give a Spring, unknown and unselected character with ID 1. PowerList and
		/// ChargeList stay null until JSON or the copy constructor sets them.
		/// </summary>
		public YurushitoPlayerData() {
			this.YurushitoID		= 0;
			this.YurushitoName		= string.Empty;
			this.YurushitoType		= Spring;
			this.ID					= 1;
			this.YurushitoCapturedType = YurushitoCapturedType.UnKnown;
			this.IsSelected			= false;        
			this.Experience = 0;
		}

		/// <summary>
		/// The power and charge lists are copied into new lists, so changes to them do not reach
		/// the source. StarCountForPower and StarCountForCharge are not copied and reset to 0.
		/// </summary>
		public YurushitoPlayerData( YurushitoPlayerData source ) {
			this.YurushitoID = source.YurushitoID;
			this.YurushitoName = source.YurushitoName;
			this.YurushitoType = source.YurushitoType;
			this.ID = source.ID;
			// Throws if source.PowerList is null, and the same holds for ChargeList on the next
			// line.
			this.PowerList = new List<int>( source.PowerList );
			this.ChargeList = new List<double>( source.ChargeList );
			this.YurushitoCapturedType = source.YurushitoCapturedType;
			this.IsSelected = source.IsSelected;
			this.Rarity = source.Rarity;
			this.SkillType = source.SkillType;
			this.Experience = source.Experience;
		}

        /// <summary>
        /// 技の割合パラメータバージョン現在の技の割合。星数によって変動
        /// </summary>
		public int Power {
      		get {
                try {
                    // A null list or a star count outside the list yields 0 instead of throwing.
                    return PowerList[StarCountForPower];
                } catch {
					return 0;
				}				
			}

		}

        /// <summary>
        /// 技のチャージ量パラメータ。星数によって変動
        /// </summary>
		public double Charge {
			get {
                try {
                    // Same fallback as Power: a missing entry reads as 0.
                    return ChargeList[StarCountForCharge];
				} catch {
					return 0;
					
				}
			}
		}

        /// <summary>
        /// 技威力割合パラメータの星数サイズ
        /// </summary>
		public int StarCountForPowerMax {
            get {
				try {
                    // This is the highest valid star index, e.g. 5 entries give 4. An empty list
                    // gives -1; only a null list gives 0.
                    return PowerList.Count - 1;
				} catch {
					return 0;
				}
			}

		}

        /// <summary>
        /// 技チャージ量パラメータの星数サイズ
        /// </summary>
		public int StarCountForChargeMax {
			get {
				try {
					return ChargeList.Count - 1;
				} catch {
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// 敵用のゆるキャラクラス
	/// </summary>
	public class YurushitoEnemyData : YurushitoBaseData {
        /// <summary>
        /// 敵キャラのID
        /// </summary>
		public int ID;

        /// <summary>
        /// HP
        /// </summary>
		public int MaxLife;

        /// <summary>
        /// レアリティ
        /// </summary>
		public int Rarity;
	}

	/// <summary>
	/// Whether the player has met or captured a yurushito.
	/// </summary>
	public enum YurushitoCapturedType {
		UnKnown,
		Meeted,
		Captured,
	}

	/// <summary>
	/// Motion a yurushito plays: waiting, attacking or being hit in battle, walking on the map.
	/// </summary>
	public enum YurushitoMotion {
		Battle_Wait,
		Battle_Attack,
		Battle_UnderAttack,
		Map_Walk,
	}
}
