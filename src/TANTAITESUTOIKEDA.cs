/*
 * Merges a fixed list of name-x-count strings by adding the counts of entries whose names match,
 * then logs each surviving entry as a warning; the seven entries give aaax9 and bbbx12.
 */
using UnityEngine;
using System.Collections.Generic;

public class TANTAITESUTOIKEDA : MonoBehaviour
{
	private List< string > getAllText;

	void Start()
	{
		getAllText = new List<string>();
		getAllText.Add( "aaax3" );
		getAllText.Add( "bbbx3" );
		getAllText.Add( "bbbx3" );
		getAllText.Add( "aaax3" );
		getAllText.Add( "bbbx3" );
		getAllText.Add( "aaax3" );
		getAllText.Add( "bbbx3" );
		if (getAllText.Count != 0 && getAllText.Count >= 2)
		{
			for(int i=0; i < getAllText.Count; ++i)
			{
				for(int j=i+1; j < getAllText.Count; ++j)
				{
					// Contains, not equality, decides a match, so entry i only has to include the
					// text before x in entry j. The absorbed entry becomes none and is skipped
					// after that.
					if(!getAllText[i].Contains("none") && !getAllText[j].Contains("none") && getAllText[i].Contains("x") && getAllText[j].Contains("x") && getAllText[i].Contains(getAllText[j].Split('x')[0]))
					{
						int sum = int.Parse(getAllText[i].Split('x')[1]) + int.Parse(getAllText[j].Split('x')[1]);
						getAllText[i] = getAllText[i].Remove(getAllText[i].IndexOf('x')+1);
						getAllText[i] += sum.ToString();
						getAllText[j] = "none";
					}
				}
			}
		}
		foreach(var full in getAllText)
		{
			if(full != "none") Debug.LogWarning ( full );
		}
	}

	void Update()
	{
	}
}
