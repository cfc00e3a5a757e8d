/// <summary>
/// An entry of a tab or selection list: the owner calls Selected on the picked entry and
/// Deselected on the one it replaces.
/// </summary>
public interface BelviriaMenuList
{
	void Selected();
	void Deselected();
}
