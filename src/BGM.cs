/// <summary>
/// Named track numbers for CommonBGM.ChangeBGM: the last-ten-seconds tracks, the same numbers PazzleManager
/// plays when fever ends with ten seconds or less left (5 in a normal game, 19 in an event game).
/// </summary>
public enum BGM
{
	TimeUp10Seconds = 5,
	Last10Seconds_k = 19,
}
