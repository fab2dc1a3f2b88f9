/// <summary>
/// Internal send outcome; None is 0, so it is the default value.
/// </summary>
internal enum SendState
{
	None,
	Failed,
	Success,
}
