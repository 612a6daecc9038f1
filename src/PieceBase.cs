using System;
using System.Collections;
using UnityEngine;
using pumpkin.display;

/// <summary>
/// Base of one piece on the puzzle board (NormalPiece, DropPiece and the special pieces).
/// The piece's object name is "index_attribute", and its board index is read back from that name,
/// as PazzleManager does. It holds the colour, the state (one PazzleManager.PieceState at a time),
/// the delete marks of the match check, the owning manager, the position tween with its callback,
/// and a main event that runs every frame. The colour piece is the clip on the piece itself; a
/// special piece made on a normal piece shows its emblem, the first child whose name ends in
/// "(Clone)", and a piece with its own prefab plays its special animations on its own clip.
/// Animations are clip labels named after PieceAnimation; one that ends reaches the label with
/// "_end" added.
/// </summary>
public abstract class PieceBase : MonoBehaviour
{
	/// <summary>
	/// Animations of the colour piece and of the special pieces.
	/// </summary>
	public enum PieceAnimation
	{
		Idling,
		Wait,
		Landing,
		ATFlashing,
		Create_ATF,
		Create_ATFATF,
		Out_ATF,
		Create_Beam,
		Out_Beam,
		Beam_BeamCreate_1,
		Beam_BeamCreate_2,
		Create_Impact,
		Out_Impact,
		Second_Impact,
	}

	/// <summary>How long a breaking piece takes to shrink away before the manager destroys it.</summary>
	private const float BreakDuration = 0.2f;

	/// <summary>How long a piece may stay Flicking before it counts as stuck (as PazzleManager's 2 s check time).</summary>
	private const float FlickStopTime = 2.0f;

	protected PazzleManager manager;

	private StageData.PieceAttribute attribute;
	private Action mainEvent;
	private Action destroyCallback;
	private EventDelegate twnPosCallback;
	private TweenPosition twnPos;
	private bool tmpDeleteFlg;
	private PieceAnimation specialPieceAnimation;
	private string attributeOneShotEndLabel;
	private PazzleManager.PieceState checkedState;
	private float checkedStateTime;

	public abstract PazzleManager.SpecialPieceType SpecialPieceType { get; }

	public virtual StageData.PieceAttribute Attribute { get { return attribute; } }

	public PazzleManager.PieceState state { get; private set; }

	/// <summary>
	/// Match marks: the number of found runs the piece is in, plus 10 or 20 for the axis of the swap
	/// or of the beam it turns into.
	/// </summary>
	public int DeleteFlag { get; set; }

	/// <summary>Set once the piece has started to break; a swap with it is undone.</summary>
	public bool pieceOut { get; private set; }

	/// <summary>Set by a blasting piece when its blast is about to end.</summary>
	public bool IsOpenBlastFinish { get; set; }

	/// <summary>Set by a beam piece when its last sweep has ended.</summary>
	public bool IsBeamBlastEnd { get; set; }

	/// <summary>True while the piece's blast or effect is running.</summary>
	public abstract bool IsDuringInvocation();

	#region Set-up

	public virtual void Initialize(StageData.PieceAttribute attribute)
	{
		this.attribute = attribute;
		SetPazzleManager(null);
	}

	public virtual void Initialize(int index, StageData.PieceAttribute attribute, PazzleManager manager)
	{
		this.attribute = attribute;
		SetPieceName(index);
		SetPazzleManager(manager);
	}

	/// <summary>
	/// Sets up a piece made from another one: it takes that piece's colour and state.
	/// </summary>
	public virtual void Initialize(int index, PieceBase originalPiece, PazzleManager manager)
	{
		this.attribute = originalPiece.Attribute;
		SetPieceStateFlag(originalPiece.state);
		SetPieceName(index);
		SetPazzleManager(manager);
	}

	public void SetPazzleManager(PazzleManager manager)
	{
		this.manager = manager;
	}

	public virtual void SetPieceName(int index)
	{
		name = string.Format("{0}_{1}", index, Attribute);
	}

	/// <summary>The board index, the number before the first "_" of the name.</summary>
	public int GetIndex()
	{
		return int.Parse(name.Substring(0, name.IndexOf('_')));
	}

	/// <summary>Gives the piece another colour and shows it (one clip frame per colour).</summary>
	public void ChangePieceAtrribute(int attribute)
	{
		this.attribute = (StageData.PieceAttribute)attribute;
		AttributeClip.gotoAndStop(attribute);
	}

	#endregion

	#region State

	public void SetPieceStateFlag(PazzleManager.PieceState state)
	{
		this.state = state;
	}

	public bool CheckPieceStateFlag(PazzleManager.PieceState state)
	{
		return (this.state & state) == state;
	}

	public bool GetTmpDeleteFlg()
	{
		return tmpDeleteFlg;
	}

	public void SetTmpDeleteFlg(bool flg)
	{
		tmpDeleteFlg = flg;
	}

	/// <summary>True for the colours that do not match: impact, drop, divide and second-impact pieces.</summary>
	public bool IsSpecialAttributes()
	{
		switch (Attribute)
		{
		case StageData.PieceAttribute.Impact:
		case StageData.PieceAttribute.DropPiece:
		case StageData.PieceAttribute.DividePiece:
		case StageData.PieceAttribute.SecondImpactPiece:
			return true;
		}
		return false;
	}

	public bool IsImpact()
	{
		return SpecialPieceType == PazzleManager.SpecialPieceType.Impact;
	}

	public bool IsSecondImpact()
	{
		return SpecialPieceType == PazzleManager.SpecialPieceType.SecondImpact;
	}

	public bool IsDivide()
	{
		return SpecialPieceType == PazzleManager.SpecialPieceType.DividePiece;
	}

	/// <summary>Notes the time at which the piece's state last changed; the manager calls it every frame.</summary>
	public void CheckSameStateTime()
	{
		if (checkedState != state)
		{
			checkedState = state;
			checkedStateTime = Time.time;
		}
	}

	/// <summary>True when the piece has been Flicking for longer than the check time.</summary>
	public bool IsStoppingAsFlick(float now)
	{
		return CheckPieceStateFlag(PazzleManager.PieceState.Flicking) && checkedState == state && now - checkedStateTime > FlickStopTime;
	}

	/// <summary>Puts a stuck flicked piece back on its field and into Wait.</summary>
	public void SetFlickedPieceToNormalPiece()
	{
		DeleteTwnPosCallback();
		manager.AdjustPosition(this);
		SetPieceStateFlag(PazzleManager.PieceState.Wait);
	}

	#endregion

	#region Break

	/// <summary>
	/// Breaks the piece: it counts for the quest, a special piece leaves the manager's list of the
	/// specials on the board, and it waits in the manager's break list while it shrinks away and is
	/// then destroyed by the manager.
	/// </summary>
	public virtual void OnBreak()
	{
		SetPieceStateFlag(PazzleManager.PieceState.Break);
		pieceOut = true;
		manager.SendDeletePieceToQuestProgress(this);
		if (SpecialPieceType != PazzleManager.SpecialPieceType.Normal)
		{
			manager.RemoveExistSpecialPieceList(this);
		}
		manager.AddBreakWaitPiece(gameObject);

		TweenScale tween = TweenScale.Begin(gameObject, BreakDuration, Vector3.zero);
		EventDelegate.Set(tween.onFinished, () => manager.PieceDestroy(this));
	}

	/// <summary>Marks the piece to be broken by a blast or an impact that is under way.</summary>
	public virtual void SetProvisionalBreak()
	{
		SetPieceStateFlag(PazzleManager.PieceState.ProvisionalBreak);
	}

	/// <summary>Stores the action the manager runs when it destroys the piece (a later one replaces it).</summary>
	public void SetDestroyCallback(Action callback)
	{
		destroyCallback = callback;
	}

	public void ExeDestroyCallback()
	{
		Action callback = destroyCallback;
		destroyCallback = null;
		if (callback != null)
		{
			callback();
		}
	}

	/// <summary>A blast collider of an invoked piece that touches this piece puts it in that piece's blast list.</summary>
	protected void OnTriggerEnter2D(Collider2D other)
	{
		PieceBase explosionPiece = other.GetComponentInParent<PieceBase>();
		if (explosionPiece != null && explosionPiece.IsDuringInvocation())
		{
			manager.BombedPiece(explosionPiece, this);
		}
	}

	#endregion

	#region Move

	/// <summary>Tweens the piece to pos; callback runs when it arrives (at once for a zero duration).</summary>
	public void TwnPosBegin(float duration, Vector3 pos, EventDelegate callback = null)
	{
		DeleteTwnPosCallback();
		twnPos = TweenPosition.Begin(gameObject, duration, pos);
		twnPosCallback = callback;
		if (callback == null)
		{
			return;
		}
		if (twnPos.enabled)
		{
			twnPos.onFinished.Add(callback);
		}
		else
		{
			twnPosCallback = null;
			callback.Execute();
		}
	}

	/// <summary>Drops the callback of the running position tween, so it does not fire.</summary>
	public void DeleteTwnPosCallback()
	{
		if (twnPos != null && twnPosCallback != null)
		{
			twnPos.onFinished.Remove(twnPosCallback);
		}
		twnPosCallback = null;
	}

	#endregion

	#region Animation

	/// <summary>The clip of the colour piece, on the piece itself.</summary>
	private MovieClip AttributeClip
	{
		get { return GetComponent<MovieClipBehaviour>().movieClip; }
	}

	/// <summary>The clip of the special piece: the emblem's, else the piece's own.</summary>
	private MovieClip SpecialPieceClip
	{
		get
		{
			foreach (Transform child in transform)
			{
				if (child.name.EndsWith("(Clone)"))
				{
					return child.GetComponent<MovieClipBehaviour>().movieClip;
				}
			}
			return AttributeClip;
		}
	}

	/// <summary>
	/// Plays an animation of the colour piece; a one-shot one returns to Idling when it ends.
	/// The piece has one set of colour art, so difficulty is for pieces whose art depends on it.
	/// </summary>
	public virtual void SetAttributeAnimation(PieceAnimation anim, bool isOneShot = false, int difficulty = 0)
	{
		AttributeClip.gotoAndPlay(anim.ToString());
		attributeOneShotEndLabel = isOneShot ? anim + "_end" : null;
	}

	/// <summary>Hides the colour piece under a special piece's emblem.</summary>
	public void HideAttributePiece()
	{
		AttributeClip.visible = false;
	}

	/// <summary>Plays an animation of the special piece; a one-shot one calls finishedCallback when it ends.</summary>
	public void SetSpecialPieceAnimation(PieceAnimation anim, bool isOneShot = false, Action finishedCallback = null)
	{
		specialPieceAnimation = anim;
		SpecialPieceClip.gotoAndPlay(anim.ToString());
		if (isOneShot)
		{
			StartCoroutine(SpecialPieceAnimationOneShot(finishedCallback));
		}
	}

	private IEnumerator SpecialPieceAnimationOneShot(Action finishedCallback)
	{
		yield return StartCoroutine(CheckSpecialPieceAnimationEndState());
		if (finishedCallback != null)
		{
			finishedCallback();
		}
	}

	/// <summary>Waits until the special piece's current animation has reached its end label.</summary>
	public IEnumerator CheckSpecialPieceAnimationEndState()
	{
		string endLabel = specialPieceAnimation + "_end";
		while (SpecialPieceClip.currentLabel != endLabel)
		{
			yield return null;
		}
	}

	/// <summary>Waits for the special piece's current animation to end, then sets it idling.</summary>
	public IEnumerator SpecialPieceAnimationWait()
	{
		yield return StartCoroutine(CheckSpecialPieceAnimationEndState());
		SetSpecialPieceAnimation(PieceAnimation.Idling);
	}

	/// <summary>Shows the piece as waiting.</summary>
	public virtual void ShowWait()
	{
		SetAttributeAnimation(PieceAnimation.Wait);
	}

	/// <summary>Shows the piece as waiting, or as idling again.</summary>
	public void ChangeWait(bool isWait)
	{
		if (isWait)
		{
			ShowWait();
		}
		else
		{
			SetAttributeAnimation(PieceAnimation.Idling);
		}
	}

	/// <summary>Makes the piece flash as a hint.</summary>
	public virtual void ShowHint()
	{
		SetAttributeAnimation(PieceAnimation.ATFlashing);
	}

	public virtual void HideHint()
	{
		SetAttributeAnimation(PieceAnimation.Idling);
	}

	#endregion

	#region Main event

	protected void SetMainEvent(Action setEvent)
	{
		mainEvent = setEvent;
	}

	protected void Event_None()
	{
	}

	/// <summary>Linear remap of value from [inMin, inMax] to [outMin, outMax].</summary>
	protected float map(float value, float inMin, float inMax, float outMin, float outMax)
	{
		return (value - inMin) * (outMax - outMin) / (inMax - inMin) + outMin;
	}

	/// <summary>Shows the colour and clears the main event.</summary>
	protected virtual void Start()
	{
		if (!IsSpecialAttributes())
		{
			AttributeClip.gotoAndStop((int)Attribute);
		}
		SetMainEvent(Event_None);
	}

	/// <summary>Runs the main event, and sets a one-shot colour animation that has ended idling.</summary>
	protected virtual void Update()
	{
		if (mainEvent != null)
		{
			mainEvent();
		}
		if (attributeOneShotEndLabel != null && AttributeClip.currentLabel == attributeOneShotEndLabel)
		{
			SetAttributeAnimation(PieceAnimation.Idling);
		}
	}

	#endregion
}
