using System.Globalization;
using UnityEngine;

/// <summary>
/// Text tools: NGUI colour markup ([rrggbb]text[-]) and number formats for the HUD labels.
/// </summary>
public static class TT
{
	static string colour(string inHex, object inVal)
	{
		return "[" + inHex + "]" + inVal + "[-]";
	}
	
	public static string blue(object inVal)
	{
		return colour("66ccff", inVal);
	}
	
	public static string realBlue(object inVal)
	{
		return colour("0000ff", inVal);
	}
	
	public static string red(this string inVal)
	{
		return colour("ff0000", inVal);
	}
	
	public static string green(object inVal)
	{
		return colour("00ff00", inVal);
	}
	
	public static string white(object inVal)
	{
		return colour("ffffff", inVal);
	}
	
	public static string yellow(object inVal)
	{
		return colour("ffff00", inVal);
	}
	
	// An eight digit tag carries alpha, and NGUI passes that alpha on to the colour tags inside.
	public static string alpha(string inVal)
	{
		return colour("ffffff80", inVal);
	}
	
	// Whole seconds as m:ss; 75.4 gives 1:15. Negative times show as 0:00.
	public static string formatTime(float inSeconds)
	{
		int total = Mathf.FloorToInt(inSeconds);
		if (total < 0) total = 0;
		int minutes = total / 60;
		int seconds = total % 60;
		return minutes + ":" + seconds.ToString("00", CultureInfo.InvariantCulture);
	}
	
	public static string newFormatDistance(float inKm)
	{
		return inKm.ToString("0.00", CultureInfo.InvariantCulture);
	}
}
