/// <summary>
/// Test broadcast event codes, stored as ushort and numbered from 3000 upward.
/// </summary>
public enum EBROADCASTEVENT_Test : ushort
{
	JumpToStep = 3000,
	GuestApper = 3001,
	ReplayWelcomeTalk = 3002,
}
