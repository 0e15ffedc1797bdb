using UnityEngine;

public static class Extension {

	/// <summary>
	/// The colour of an HTML string such as "#FFFFFF", with alpha from 0 to 255.
	/// </summary>
	public static Color HTMLString2Color(string html, int alpha) {
		Color color;
		ColorUtility.TryParseHtmlString(html, out color);
		color.a = alpha / 255f;
		return color;
	}
}
