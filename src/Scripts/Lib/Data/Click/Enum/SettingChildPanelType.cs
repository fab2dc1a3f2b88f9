/// <summary>
/// Settings child panel kinds; None is 0, so it is the default value.
/// </summary>
public enum SettingChildPanelType
{
	None,
	PersonCenter,
	AboutUs,
	FeedBack,
	Setting,
	RecFriend,
	RecApp,
}
