using UnityEngine;

using Game.Scripts.Common;
using Game.Scripts.Common.Data;

/// <summary>
/// Holds one event character entry copied from EventCharacterMst; availability is not part of the
/// master data and always starts false.
/// </summary>
public class EventCharacterInfo
{
    /// <summary>
    /// Bonus kinds of the event character master's kind codes: a six-brothers bonus character
    /// (before evolution, perfect or evening version) or a skill bonus character.
    /// </summary>
    public enum BonusKind
    {
        ParfectBeforeEvolution = 1,
        EveningBeforeEvolution,
        Skill,
    }

    public int _eventId;
	public int _characterId;
	public int _kind;
    public int _rate;
    public int _skillRate;

    public bool _isAvailable = false;

    public EventCharacterInfo(EventCharacterMst mstData)
    {
        this._eventId = mstData.eventId;
		this._characterId = mstData.characterId;
		this._kind = mstData.kind;
        this._rate = mstData.rate;
        this._skillRate = mstData.skillRate;
        this._isAvailable = false;
    }
}
