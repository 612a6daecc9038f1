// Stand-in for android.content.Intent and android.net.Uri: an intent keeps its action, data and extras, so that
// starting it can be recorded (the contact mail).
using System.Collections.Generic;
using UnityEngine;

namespace Android
{
	[JavaClass("android.content.Intent")]
	public class Intent
	{
		string action;
		Uri data;
		readonly List<string> extras = new List<string>();

		public Intent setAction(string action) { this.action = action; return this; }
		public Intent setData(Uri data) { this.data = data; return this; }
		public Intent putExtra(string name, string value) { extras.Add(name + "=" + value); return this; }

		public override string ToString()
		{
			var parts = new List<string> { action, data?.ToString() };
			parts.AddRange(extras);
			return string.Join(" ", parts);
		}
	}

	[JavaClass("android.net.Uri")]
	public class Uri
	{
		readonly string text;

		Uri(string text) { this.text = text; }

		public static Uri parse(string uriString) { return new Uri(uriString); }

		public override string ToString() { return text; }
	}
}
