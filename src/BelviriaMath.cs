using System;
using UnityEngine;

/// <summary>
/// Shared helpers for the saved dates, countdown text, colour markup and unique ids.
/// </summary>
public static class BelviriaMath
{
	/// <summary>
	/// The current local time as "year:month:day:hour:minute:second" with no zero padding, the
	/// same form that BelviriaTimeSync.DecodeTimeFromString reads back. It holds no ',' '=' '~'
	/// '^' or '-', so it can sit inside the save's delimited records.
	/// </summary>
	public static string GetEncodedCurrentTime()
	{
		DateTime now = DateTime.Now;
		return now.Year + ":" + now.Month + ":" + now.Day + ":" + now.Hour + ":" + now.Minute + ":" + now.Second;
	}

	/// <summary>
	/// Seconds from a date made by GetEncodedCurrentTime until now. Like the timer, text without
	/// ':' only logs and counts as no time passed.
	/// </summary>
	public static float GetTotalSecondsFromEncryptedDate(string encryptedDate)
	{
		if (string.IsNullOrEmpty(encryptedDate) || !encryptedDate.Contains(":"))
		{
			Debug.LogWarning("The Value has not a valid format!");
			return 0f;
		}

		string[] parts = encryptedDate.Split(':');
		DateTime date = new DateTime(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]), int.Parse(parts[3]), int.Parse(parts[4]), int.Parse(parts[5]));
		return (float)DateTime.Now.Subtract(date).TotalSeconds;
	}

	/// <summary>
	/// Countdown text in the two largest units: "1d 3h", "2h 5m", "4m" or "45s". With showSeconds
	/// the seconds are added below a day, e.g. "2h 5m 9s". Negative time reads as "0s".
	/// </summary>
	public static string GetSmartElapsedWithTimeFormat(float seconds, bool showSeconds)
	{
		int total = (seconds > 0f) ? (int)seconds : 0;
		int days = total / 86400;
		int hours = (total % 86400) / 3600;
		int minutes = (total % 3600) / 60;
		int secs = total % 60;

		if (days > 0)
		{
			return days + "d " + hours + "h";
		}
		string secondsText = showSeconds ? " " + secs + "s" : string.Empty;
		if (hours > 0)
		{
			return hours + "h " + minutes + "m" + secondsText;
		}
		if (minutes > 0)
		{
			return minutes + "m" + secondsText;
		}
		return secs + "s";
	}

	/// <summary>
	/// "#RRGGBB" for rich-text colour tags; alpha is left out.
	/// </summary>
	public static string ColorToRGBHex(Color color)
	{
		return "#" + ToHexByte(color.r) + ToHexByte(color.g) + ToHexByte(color.b);
	}

	static string ToHexByte(float value)
	{
		return ((int)Math.Round(Math.Clamp(value, 0f, 1f) * 255f)).ToString("X2");
	}

	/// <summary>
	/// A new suffix for item, building and mail ids. It is hex only, so it never holds a save
	/// delimiter or the '-' that joins equipment ids.
	/// </summary>
	public static string GetUniqueRandomPrefix()
	{
		return Guid.NewGuid().ToString("N");
	}
}
