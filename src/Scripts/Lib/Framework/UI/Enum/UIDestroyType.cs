/*
 * How a UI is removed: Destory is 0 and so the default, or Hide.
 */
namespace UnityFramework {
	public enum UIDestroyType
	{
		Destory = 0,
		Hide,
	}
}
