/// <summary>
/// Skill of the chosen character, by its type number (PazzleResultManager._oshimatsuTypeNoForResource):
/// the six brothers from Osomatsu (1) to Todomatsu (6).
/// </summary>
public enum PAZZLE_SKILL_TYPE
{
	THUNDER_BALL = 1,
	SQUARE,
	DOUBLE_POINT,
	REVICE,
	ATTACK,
	ALTERNATION,
}
