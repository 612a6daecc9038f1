// Stand-in for the GrowthPush push-notification SDK: each call is only recorded as a call outside the program.
using UnityEngine;

public class GrowthPush
{
	public enum Environment { Unknown, Development, Production }

	static readonly GrowthPush instance = new GrowthPush();

	GrowthPush() { }

	public static GrowthPush GetInstance() { return instance; }

	public void Initialize(string applicationId, string credentialId, Environment environment)
	{
		Player.Record("growthpush initialize " + applicationId + " " + credentialId + " " + environment);
	}

	public void RequestDeviceToken(string senderId)
	{
		Player.Record("growthpush request device token " + senderId);
	}
}
