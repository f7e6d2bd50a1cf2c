/// <summary>
/// Friend request states; Invalid is -1, so Pending is the default 0.
/// </summary>
public enum FriendStatus
{
	Invalid = -1,
	Pending,
	Accepted,
	Canceled,
	Blocked
}
