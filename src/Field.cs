/*
 * Models one puzzle-board cell. FieldParameter is a bitmask of InternalFieldParameter flags, and
 * fieldDurabilityDic holds the remaining hits for each obstacle type. Initialize parses an
 * alternating type/durability list into that state, names the object after its index, and spawns
 * main and sub obstacle objects whose animation frames follow durability. The Is* queries decide
 * whether pieces may sit, fall through, refill or be flicked here. FieldBreak removes one
 * durability point per hit and FieldAllBreak clears everything; both notify the manager, play
 * break animations, destroy finished objects and return the cell to normal once no obstacle is
 * left.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Field : MonoBehaviour {

	private const string AnimationParameterName = "FieldAnimation";
	private const string DurabilityParameterName = "Durability";
	private const string EndState = "Base Layer.EndState";
	
	[SerializeField]
	private UI2DSprite backgroundSprite = null;
	[SerializeField]
	private Sprite cornerSprite = null;

	[SerializeField]
	private List<GameObject> hindranceFieldObjList = null;

	[SerializeField]
	private GameObject hindranceFieldRoot = null;
	[SerializeField]
	private GameObject hindranceFieldObj_Main = null;
	[SerializeField]
	private GameObject hindranceFieldObj_Sub = null;

	private PazzleManager manager = null;
	/// <summary>
	/// Filled in Awake with the InternalFieldParameter values in declaration order, so index i
	/// holds the flag for the StageData.FieldType whose numeric value is i + 1; every
	/// GetInternalFieldParameter lookup needs Awake to have run first.
	/// </summary>
	private List<uint> cacheInternalFieldParameterList = null;

	/// <summary>
	/// Remaining hits per obstacle type. FieldBreak decrements through the indexer, so each
	/// obstacle type it meets needs an entry. An empty dictionary after a hit turns the cell
	/// normal.
	/// </summary>
	private Dictionary<StageData.FieldType , int > fieldDurabilityDic = new Dictionary<StageData.FieldType, int>();

	/// <summary>
	/// Each value is the angle in degrees by which Initialize rotates the corner sprite about the z
	/// axis.
	/// </summary>
	public enum CornerType {
		LowerRight = 90,
		LowerLeft  = -180,
		UpperRight = 0,
		UpperLeft  = -90
	}

	private enum HindranceFieldAnimation {
		Idling	= 1,	// 待機
		Break	= 2,	// 破壊
		Create	= 3		// 生成
	}

	/// <summary>
	/// Single-bit flags combined in FieldParameter. Declaration order matters because Awake caches
	/// them in that order and lookups index by type value minus one.
	/// </summary>
	private enum InternalFieldParameter : uint {
		DeadZone		= 0x1,
		Normal			= 0x2,
		Galss			= 0x4,
		Amber			= 0x8,
		Concrete		= 0x10,
		Erosion 		= 0x20
	}
	
	// パラメータ
	public uint FieldParameter {
		get;
		set;
	}

	#region ■メソッド(public)
	// フィールドの初期化
	public void Initialize( List<int> fieldTypeList )
	{
		SetFieldTypeList( fieldTypeList );

		SetPazzleManager( null );

		SetHindranceFieldAnimator();
	}

	/// <summary>
	/// A non-null corner swaps in the corner sprite and rotates it by the enum angle; for example,
	/// LowerRight turns it 90 degrees. Sub is always dropped so that SetHindranceFieldAnimator
	/// builds it fresh.
	/// </summary>
	public void Initialize( int index, List<int> fieldTypeList, PazzleManager manager, CornerType? corner = null )
	{
		if( corner != null ) {
			backgroundSprite.sprite2D = cornerSprite;
			backgroundSprite.transform.localRotation = Quaternion.AngleAxis( ( int )corner , Vector3.forward );
		}
        // This check runs before SetFieldTypeList, so it sees the previous FieldParameter, which
        // is 0 on a fresh component, making the check false.
        if( IsNormalOnly() ) {
            hindranceFieldObj_Main = null; 
        }
		hindranceFieldObj_Sub = null;

		SetFieldTypeList( fieldTypeList );

		SetPazzleManager( manager );

		// This must come before SetHindranceFieldAnimator, because erosion cells read their index
		// back from the name.
		SetFieldName( index );
		SetHindranceFieldAnimator();

		hindranceFieldRoot.SetActive( true );

		if( IsDeadZone() ) {
			backgroundSprite.gameObject.SetActive( false );
		}
	}

	public bool IsDeadZone()
	{
		return CheckFieldType( StageData.FieldType.DeadZone );
	}
	
	/// <summary>
	/// True whenever the Normal bit is set, whatever other bits are present.
	/// </summary>
	public bool IsNormalOnly() {
		return ( FieldParameter & ( uint )InternalFieldParameter.Normal ) == ( uint )InternalFieldParameter.Normal;
	}

	/// <summary>
	/// A piece may occupy normal, glass or amber cells, but never a cell carrying erosion.
	/// </summary>
	public bool IsCanExistPiece()
	{
		return ( IsNormalOnly() || IsGlass() || IsAmber() ) && !IsErosion();
	}

	public bool IsGlass()
	{
		return CheckFieldType( StageData.FieldType.Galss );
	}

	public bool IsAmber()
	{
		return CheckFieldType( StageData.FieldType.Amber );
	}

	public bool IsConcrete()
	{
		return CheckFieldType( StageData.FieldType.Concrete );
	}

	public bool IsErosion()
	{
		return CheckFieldType( StageData.FieldType.Erosion );
	}

	public bool IsWarp()
	{
		return false;
	}

	// 落下するピースがすり抜けることが可能かどうか
	public bool IsSlippedThroughFallenPiece()
	{
		// Falling pieces pass through normal, glass and dead-zone cells unless erosion is set.
		// Amber and concrete stop them.
		return ( IsNormalOnly() || IsGlass() || CheckFieldType( StageData.FieldType.DeadZone ) ) && !IsErosion();
	}

	// ピースを補充できるかどうか
	public bool IsRefillable()
	{
		// Erosion blocks refilling only on glass; a cell with the Normal bit set is refillable
		// regardless.
		return IsNormalOnly() || ( IsGlass() && !IsErosion() );
	}

	// フリック操作が可能かどうか
	public bool IsFlickPossible()
	{
		return IsNormalOnly() || IsGlass();
	}

	/// <summary>
	/// Acts only when the breaking piece sits at exactly this cell's local position. Dead zones and
	/// normal cells are ignored. Each set flag gets durability 0 and is reported to the manager,
	/// its objects are broken or destroyed as in FieldBreak's final step, and the cell is then made
	/// normal unconditionally.
	/// </summary>
	public void FieldAllBreak( GameObject breakPieceObject )
	{
		if( IsDeadZone() ) {
			return;
		}

		if (IsNormalOnly()) {
			return;
		}
        if ((this.transform.localPosition != breakPieceObject.transform.localPosition))
        { return; }

		// Index i maps to the type with value i + 1; for example, flag 0x8 at index 3 yields type
		// 4.
		for( int i = 0; i < cacheInternalFieldParameterList.Count; i++ ) {

			uint fieldParameter = cacheInternalFieldParameterList[i];
			uint parameter = FieldParameter & fieldParameter;

			if( parameter > 0 ) {
				StageData.FieldType type = ( StageData.FieldType )( i + 1 );

				
				// Zeroing first makes OnHindranceFieldBreak pass durability 0, which matches no
				// damage frame, so only the break label plays.
				fieldDurabilityDic[type] = 0;

				manager.SendDeleteHindranceFieldToQuestProgress( type );
				if (IsGlass() || IsAmber() || IsConcrete())
				{
					
					OnHindranceFieldBreak (hindranceFieldObj_Main, type, true);

					// Amber's overlay plays its break without finality, so it is not destroyed
					// here; any other sub object is destroyed at once.
					if (hindranceFieldObj_Sub != null)
					{
						if (IsAmber ())
						{
							OnHindranceFieldBreak (hindranceFieldObj_Sub, type, false);
						}
						else
						{
							Destroy (hindranceFieldObj_Sub);
							hindranceFieldObj_Sub = null;
						}
					}
				}
				else
				{
					if (hindranceFieldObj_Sub == null)
					{
						Destroy (hindranceFieldObj_Main);
						hindranceFieldObj_Main = null;
					}
					else
					{
						Destroy (hindranceFieldObj_Sub);
						hindranceFieldObj_Sub = null;
						// When a sub object exists the main one survives and the cell reverts to
						// glass only. Later iterations of this loop see the new value.
						FieldParameter = ( uint )InternalFieldParameter.Galss;
					}
				}
				fieldDurabilityDic.Remove( type );
			}
		}

		SetNormalField();
	}

	/// <summary>
	/// Applies one hit. Returns false for dead zones and true for normal cells. Otherwise every set
	/// flag loses one point, and the result is true whenever glass or concrete was set during the
	/// hit, whether or not it broke.
	/// </summary>
	public bool FieldBreak( GameObject breakPieceObject )
	{
		if( IsDeadZone() ) {
			return false;
		}

		if( IsNormalOnly() ) {
			return true;
		}
        Debug.Log("パリン");
		bool isConcreteDamage = false;

		for( int i = 0; i < cacheInternalFieldParameterList.Count; i++ ) {
			uint fieldParameter = cacheInternalFieldParameterList[i];
			uint parameter = FieldParameter & fieldParameter;

			if( parameter > 0 ) {
				StageData.FieldType type = ( StageData.FieldType )( i + 1 );

				// For example, concrete at 5 drops to 4 here.
				fieldDurabilityDic[type]--;
				if (IsGlass () || IsConcrete ()) {

					// Surviving glass or concrete shows its next crack frame. If an erosion sub
					// object sits on top, this hit also clears it: the manager is told, the
					// erosion entry and board index are removed, the sub is destroyed and the cell
					// becomes plain glass.
					if (fieldDurabilityDic [type] > 0) {
						OnHindranceFieldBreak (hindranceFieldObj_Main, type);
						if (hindranceFieldObj_Sub != null) {
							if( IsErosion() ) {
								manager.SendDeleteHindranceFieldToQuestProgress( StageData.FieldType.Erosion );
								fieldDurabilityDic.Remove( StageData.FieldType.Erosion );
								// The index is the part of the name before the first underscore;
								// for example, "12_36" gives 12.
								manager.DeleteErosionPieceIndex( int.Parse( this.name.Substring( 0, this.name.IndexOf( '_' ) ) ) );
							}
							
							Destroy (hindranceFieldObj_Sub);
							hindranceFieldObj_Sub = null;
							FieldParameter = ( uint )InternalFieldParameter.Galss;
						}
					}

					isConcreteDamage = true;
				}
				
				// Durability is used up, so objects break with finality and the main object is
				// destroyed after its end label plays.
				if( fieldDurabilityDic[type] <= 0 ) {

					manager.SendDeleteHindranceFieldToQuestProgress( type );
					
					if (IsGlass() || IsAmber() || IsConcrete())
					{

						OnHindranceFieldBreak (hindranceFieldObj_Main, type, true);

						if (hindranceFieldObj_Sub != null)
						{
							if (IsAmber ())
							{
								OnHindranceFieldBreak (hindranceFieldObj_Sub, type, false);
							}
							else
							{
								Destroy (hindranceFieldObj_Sub);
								hindranceFieldObj_Sub = null;
							}
						}
					}
					else
					{
						if (hindranceFieldObj_Sub == null)
						{
							Destroy (hindranceFieldObj_Main);
							hindranceFieldObj_Main = null;
						}
						else
						{
							Destroy (hindranceFieldObj_Sub);
							hindranceFieldObj_Sub = null;
							FieldParameter = ( uint )InternalFieldParameter.Galss;
						}
					}
					fieldDurabilityDic.Remove( type );
					// For example, "7_32" yields "7_", whose second character is an underscore, so
					// the index is 7; "12_32" yields "12", so the index is 12.
					if( IsErosion() ) {
						int index = 0;
						string number = this.name.Substring (0,2);
						if( number.Substring (1) == "_" ) {
							index = int.Parse( number.Substring (0,1) );
						} else {
							index = int.Parse( number );
						}
						manager.DeleteErosionPieceIndex( index );
					}
				}
			}
		}

		// The cell becomes normal only after every durability entry is gone; a partly broken stack
		// keeps its flags.
		if( fieldDurabilityDic.Count <= 0 ) {
			SetNormalField();
		}

		return isConcreteDamage;
	}

	// うざいフィールドにする
	public void SetErosionField()
	{
		// Glass alone becomes glass plus erosion (0x4 + 0x20 = 0x24); any other state is replaced
		// by erosion alone. No durability entry is added here.
		if( FieldParameter == GetInternalFieldParameter( StageData.FieldType.Galss ) ) {
			FieldParameter = (uint)InternalFieldParameter.Galss + (uint)InternalFieldParameter.Erosion;
		} else {
			FieldParameter = GetInternalFieldParameter( StageData.FieldType.Erosion );
		}
	}
	#endregion

	#region ■メソッド(private)
	void Awake()
	{
		Array values = Enum.GetValues(typeof(InternalFieldParameter));
		cacheInternalFieldParameterList = new List<uint>();
		foreach (uint parameter in values)
		{
			cacheInternalFieldParameterList.Add(parameter);
		}
	}

	/// <summary>
	/// Keeps the obstacle root active only while a main or sub object exists.
	/// </summary>
	void Start()
	{
		if( hindranceFieldRoot != null ) {
			bool isActive = hindranceFieldObj_Main != null || hindranceFieldObj_Sub != null;
			hindranceFieldRoot.SetActive( isActive );
		}
	}

	private void SetPazzleManager( PazzleManager manager )
	{
		this.manager = manager;
	}

	private void SetFieldName( int index )
	{
		// The name is the index, an underscore, then the flag value in decimal; for example, index
		// 12 with glass gives "12_4".
		this.name = index + "_" + FieldParameter.ToString();
	}

	// フィールドタイプリスト設定
	private void SetFieldTypeList( List<int> fieldTypeList )
	{
		// Even positions hold type values and odd positions hold the durability for the type just
		// read. For example, [3, 2] sets the flag at list index 2 (0x8) and stores durability 2
		// for type 3. A dead-zone type stops parsing before its durability is read.
		StageData.FieldType type = ( StageData.FieldType )0;

		for( int i = 0; i < fieldTypeList.Count; i++ ) {
			if( i % 2 == 0 ) {
				type = ( StageData.FieldType )fieldTypeList[i];
				if( !SetFieldType( GetInternalFieldParameter( type ) ) ) {
					break;
				}
			} else {
				fieldDurabilityDic[type] = fieldTypeList[i];
			}
		}
	}

	// フィールドタイプセット
	private bool SetFieldType(uint fieldParameter)
	{
		// A dead-zone flag replaces the whole value and returns false.
		if (CheckFieldType(fieldParameter, StageData.FieldType.DeadZone))
		{
			FieldParameter = 0;
			FieldParameter = fieldParameter;
			return false;
		}

		// The shift pair clears bit 0, the dead-zone bit, and keeps only the low eight bits before
		// ORing in the new flag. For example, 0x1 becomes 0, then 0x4 with glass.
		FieldParameter = (byte)(FieldParameter >> 1);
		FieldParameter = (byte)(FieldParameter << 1);
		FieldParameter |= fieldParameter;

		return true;
	}

	// 鬼門確認
	private bool CheckFieldType( StageData.FieldType type )
	{
		// Convert.ToBoolean is true for any non-zero masked value.
		return Convert.ToBoolean( FieldParameter & GetInternalFieldParameter( type ) );
	}

	private bool CheckFieldType( uint targetFieldParameter, StageData.FieldType type )
	{
		return Convert.ToBoolean( targetFieldParameter & GetInternalFieldParameter( type ) );
	}

	private uint GetInternalFieldParameter( StageData.FieldType type )
	{
		// Type value minus one indexes the cached list, so a type value of 0, or one above the
		// flag count, falls outside it.
		return cacheInternalFieldParameterList[( int )type - 1];
	}

	private void SetNormalField()
	{
		FieldParameter = GetInternalFieldParameter( StageData.FieldType.Normal );
        hindranceFieldRoot.SetActive( false );
	}

	/// <summary>
	/// Dead zones only get background depth 5. Erosion cells register their name-derived index with
	/// the manager. The loop runs type values from glass up to the count of FieldType values: the
	/// first set type becomes the main object and a later, different type becomes the sub object.
	/// </summary>
	private void SetHindranceFieldAnimator()
	{
		if( IsDeadZone() ) {
			backgroundSprite.depth = 5;
			return;
		}
		
		var cacheList = Enum.GetValues(typeof(StageData.FieldType));

		if( IsErosion() ) {
			int index = 0;
			string number = this.name.Substring (0,2);
			if( number.Substring (1) == "_" ) {
				index = int.Parse( number.Substring (0,1) );
			} else {
				index = int.Parse( number );
			}
			manager.AddErosionPieceIndex( index );
		}

		for( int i = ( int )StageData.FieldType.Galss; i <= cacheList.Length; i++ ) {
			
			// 鬼門セットされてない
			if( !CheckFieldType( ( StageData.FieldType )i ) ) {
				continue;
			}

			// -1 means no damage frame; otherwise this type's entry is required. Glass and
			// concrete are then forced to 3 and 5, which select the Glass_0 and Concrete_0 frames.
			int durability = fieldDurabilityDic.Count == 0 ? -1 : fieldDurabilityDic[( StageData.FieldType )i];
			if (i == ( int )StageData.FieldType.Galss) {
				// ガラスティーパーティーのガラスは耐久値が入らない
				durability = 3;
			}
			if (i == ( int )StageData.FieldType.Concrete) 
			{
				durability = 5;
			}
			// 鬼門(メイン)がNULL
			if( hindranceFieldObj_Main == null ) {
				// Prefabs are indexed by type value directly, unlike the flag cache, which uses
				// the value minus one.
				hindranceFieldObj_Main = Instantiate( hindranceFieldObjList[i] ) as GameObject;
				hindranceFieldObj_Main.transform.parent = this.gameObject.transform;
				GameObject pazzleRoot = GameObject.Find("Pazzle Root");
				// Height 1000 or more gives unit scale; below that the scale is height/999, so 800
				// gives about 0.80.
				if(pazzleRoot.GetComponent<UIRoot>().activeHeight/1000f >= 1f){
					hindranceFieldObj_Main.transform.localScale = new Vector3(1,1,1);
				}else{
					hindranceFieldObj_Main.transform.localScale = new Vector3(pazzleRoot.GetComponent<UIRoot>().activeHeight/999f,pazzleRoot.GetComponent<UIRoot>().activeHeight/999f,1);
				}
				hindranceFieldObj_Main.layer = 9;
				int _durability = durability;
				SetHindranceFieldAnimation( hindranceFieldObj_Main , HindranceFieldAnimation.Idling , false , _durability, false );
				// The main object sits at z -5 and the sub object at z 5 inside the cell.
				hindranceFieldObj_Main.transform.localPosition = new Vector3( 45 , 46 , -5 );

				// Amber also gets an overlay, on layer 5, from the last prefab in the list.
				if (i == ( int )StageData.FieldType.Amber) {
					hindranceFieldObj_Sub = Instantiate (hindranceFieldObjList [hindranceFieldObjList.Count - 1]) as GameObject;
					hindranceFieldObj_Sub.transform.parent = this.gameObject.transform;
					GameObject _pazzleRoot = GameObject.Find ("Pazzle Root");
					if(_pazzleRoot.GetComponent<UIRoot>().activeHeight/1000f >= 1f){
						hindranceFieldObj_Sub.transform.localScale = new Vector3 (1, 1, 1);
					}else{
						hindranceFieldObj_Sub.transform.localScale = new Vector3(_pazzleRoot.GetComponent<UIRoot>().activeHeight/999f,_pazzleRoot.GetComponent<UIRoot>().activeHeight/999f,1);
					}
					hindranceFieldObj_Sub.layer = 5;
					_durability = durability;
					SetHindranceFieldAnimation (hindranceFieldObj_Sub, HindranceFieldAnimation.Idling, false, _durability, false);
					hindranceFieldObj_Sub.transform.localPosition = new Vector3 (45, 46, 5);
				}
			}
			// 鬼門(メイン)が同じものじゃない
			else {
				// Unity names instances with a "(Clone)" suffix, so this skips a type whose prefab
				// already backs the main object.
				if( hindranceFieldObj_Main.name == ( hindranceFieldObjList[i] ).name + "(Clone)" ) {
					continue;
				}

				hindranceFieldObj_Sub = Instantiate( hindranceFieldObjList[i] ) as GameObject;
				hindranceFieldObj_Sub.transform.parent = this.gameObject.transform;
				hindranceFieldObj_Sub.layer = 9;
				hindranceFieldObj_Sub.transform.localPosition = new Vector3( 45 , 46 , 5 );
				int _durability = durability;
				SetHindranceFieldAnimation( hindranceFieldObj_Sub , HindranceFieldAnimation.Idling , false , _durability, false );
				GameObject pazzleRoot = GameObject.Find("Pazzle Root");
				if(pazzleRoot.GetComponent<UIRoot>().activeHeight/1000f >= 1f){
					hindranceFieldObj_Sub.transform.localScale = new Vector3(1,1,1);
				}else{
					hindranceFieldObj_Sub.transform.localScale = new Vector3(pazzleRoot.GetComponent<UIRoot>().activeHeight/999f,pazzleRoot.GetComponent<UIRoot>().activeHeight/999f,1);
				}
			}
		}
	}

	/// <summary>
	/// Animates obj only if it is an instance of this type's prefab or of the last (overlay)
	/// prefab. The current durability picks the frame, and finality schedules destruction.
	/// </summary>
	private void OnHindranceFieldBreak( GameObject obj , StageData.FieldType type, bool finality = false )
	{
		if( obj == null ) {
			return;
		}

		if( ( obj.name != hindranceFieldObjList[( int )type].name + "(Clone)" ) &&
		    ( obj.name != hindranceFieldObjList[hindranceFieldObjList.Count - 1].name + "(Clone)" ) ) {
			return;
		}

		SetHindranceFieldAnimation( obj , HindranceFieldAnimation.Break , true , fieldDurabilityDic[type], finality);
	}
	
	/// <summary>
	/// Idling only stops amber objects on their Idling label. Break picks the concrete, glass or
	/// generic label from the current flags. A durability from 1 to 5 then also jumps to a damage
	/// label: 5 and 4 are concrete-only, and 3 to 1 depend on glass or concrete. Only a one-shot
	/// call with finality starts the destroy coroutine.
	/// </summary>
	private void SetHindranceFieldAnimation( GameObject obj , HindranceFieldAnimation anim , bool isOneShot = false , int durability = -1 , bool finality = false )
	{
		if( obj == null ) {
			return;
		}

		switch (anim) {
		case HindranceFieldAnimation.Idling:
		
			if (IsAmber ()) {
				obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("Idling");
			}
			break;
		case HindranceFieldAnimation.Break:

			if (IsConcrete ()) {
				obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Concrete_break");
			} else if (IsGlass ()) {
				obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Glass_break");
			} else {
				obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Break");
			}
			break;
		}

		if( durability != -1 ) {
			switch (durability) {
			case 5:
				{
					obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("Concrete_0");
				}
				break;
			case 4:
				{
					obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Concrete_1");
				}		
				break;
			case 3:
				{
					if (IsConcrete ()) {
						obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Concrete_2");
					} else if (IsGlass ()) {
						obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndStop ("Glass_0");
					}
				}
				break;
			case 2: 
				{
					if (IsConcrete ()) {
						obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Concrete_3");
					} else if (IsGlass ()) {
						obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Glass_1");
				}
				}
				break;
			case 1:
				{
					if (IsConcrete ()) {
						obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Concrete_4");
					} else if (IsGlass ()) {
						obj.GetComponent<MovieClipBehaviour>().movieClip.gotoAndPlay ("Glass_2");
					}
				}
				break;
			}
		}
		if( !isOneShot ) {
			return;
		}

		if( finality ) {
			StartCoroutine( HindranceFieldAnimationWait( obj ) );
		}
	}

	/// <summary>
	/// Destroys the object once the end-label check finishes. Setting obj to null affects only this
	/// local variable.
	/// </summary>
	private IEnumerator HindranceFieldAnimationWait( GameObject obj )
	{
		yield return StartCoroutine( CheckHindranceFieldAnimationEndState( obj ) );

		Destroy( obj );
		obj = null;
		yield break;
	}

	/// <summary>
	/// Polls once per frame until the clip reports one of the three end labels, or until the object
	/// is destroyed, which Unity's null comparison detects.
	/// </summary>
	private IEnumerator CheckHindranceFieldAnimationEndState( GameObject obj )
	{
		while (true) {
			if (obj == null) {
				break;
			}
			if ((((pumpkin.swf.MovieClipPlayer)obj.GetComponent<MovieClipBehaviour> ().movieClip).currentLabel != "Concrete_break_end"
				&& ((pumpkin.swf.MovieClipPlayer)obj.GetComponent<MovieClipBehaviour> ().movieClip).currentLabel != "Glass_break_end"
				&& ((pumpkin.swf.MovieClipPlayer)obj.GetComponent<MovieClipBehaviour> ().movieClip).currentLabel != "Break_end")) {
				yield return null;
			} else {
				break;
			}
		}
		yield break;
	}
	#endregion
}
