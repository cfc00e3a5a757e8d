/// <summary>
/// Dialog template ids, given to AddDialog as a byte.
/// </summary>
public static class BelviriaDialogAnatomy
{
	public enum TEMPLATE_ID : byte
	{
		TextWithOk = 1,
		TextWithSure = 2
	}
}
