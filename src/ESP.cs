/// <summary>
/// Helpers for the result screen's resource names.
/// </summary>
public static class ESP
{
	/// <summary>The number as it stands in a character resource name.</summary>
	public static string GetOshimatsuNoString(int no)
	{
		return no.ToString();
	}
}
