/// <summary>
/// Holds one friend's profile for a row.
/// </summary>
public class BelviriaFriendCellViewData
{
	public BelviriaFBUserInfo data;
}
