/*
 * Three custom quality levels: FAST is 0, NORMAL is 1 and GOOD is 2.
 */
namespace UnityFramework {
	public enum QualitySettingCustom
	{
		FAST,
		NORMAL,
		GOOD
	}
}
