using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Helpers for UI text and components: number formats for labels, component and layer
/// shortcuts.
/// </summary>
public static class BelviriaUI46Extension
{
	static readonly string[] shortSuffixes = { "", "K", "M", "B", "T" };

	/// <summary>
	/// Empties the builder; releaseMemory also gives back its buffer.
	/// </summary>
	public static void Clear(this StringBuilder builder, bool releaseMemory)
	{
		builder.Length = 0;
		if (releaseMemory) {
			builder.Capacity = 0;
		}
	}

	/// <summary>
	/// A whole number with thousands separators, for example "1234567" gives "1,234,567". Text that
	/// is not a number is returned as it is.
	/// </summary>
	public static string BeautifyNumbers(this string value)
	{
		double number;
		if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) {
			return number.ToString("#,##0", CultureInfo.InvariantCulture);
		}
		return value;
	}

	public static void ConvertToMoneyFormat(this TMP_Text label)
	{
		label.text = label.text.BeautifyNumbers();
	}

	public static void ConvertToMoneyFormat(this Text label)
	{
		label.text = label.text.BeautifyNumbers();
	}

	/// <summary>
	/// Thousands as K, M, B and T, for example 1500 gives "1.5K" ("1.50K" with fixedDecimals) and
	/// 950 gives "950"; past T the number is written with an exponent.
	/// </summary>
	public static string ShortNotation(this double value, bool fixedDecimals)
	{
		int suffix = 0;
		while (System.Math.Abs(value) >= 1000 && suffix < shortSuffixes.Length - 1) {
			value /= 1000;
			suffix++;
		}
		if (System.Math.Abs(value) >= 1000) {
			return value.ToString("0.##E+0", CultureInfo.InvariantCulture) + shortSuffixes[suffix];
		}
		if (suffix == 0) {
			return value.ToString("0", CultureInfo.InvariantCulture);
		}
		return value.ToString(fixedDecimals ? "0.00" : "0.##", CultureInfo.InvariantCulture) + shortSuffixes[suffix];
	}

	public static void ShortNotation(this TMP_Text label, double value)
	{
		label.text = value.ShortNotation(false);
	}

	public static T GetOrAddComponent<T>(this Component component) where T : Component
	{
		T found = component.GetComponent<T>();
		if (found == null) {
			found = component.gameObject.AddComponent<T>();
		}
		return found;
	}

	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		for (int i = 0; i < gameObject.transform.childCount; i++) {
			gameObject.transform.GetChild(i).gameObject.SetLayerRecursively(layer);
		}
	}
}
