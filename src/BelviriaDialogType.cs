/// <summary>
/// The layout argument of BelviriaDialogController.AddDialog. Callers give it as a plain number,
/// a byte template id or one of several dialog enums; each converts to its number here, so one
/// AddDialog takes them all.
/// </summary>
public struct BelviriaDialogType
{
	public static readonly BelviriaDialogType ConfirmationWithoutCallback = 1;
	public static readonly BelviriaDialogType SelectionAndCallback = 2;

	public int value;

	public static implicit operator BelviriaDialogType(int value)
	{
		BelviriaDialogType type;
		type.value = value;
		return type;
	}

	public static implicit operator BelviriaDialogType(BelviriaDialogController.DialogType type)
	{
		return (int)type;
	}

	public static implicit operator BelviriaDialogType(HGC.DialogType type)
	{
		return (int)type;
	}

	public static implicit operator BelviriaDialogType(HGC.DialogLayout layout)
	{
		return (int)layout;
	}
}
