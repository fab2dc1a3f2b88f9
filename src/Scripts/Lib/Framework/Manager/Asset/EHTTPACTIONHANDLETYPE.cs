/*
 * Two HTTP action handling kinds: StringValue is 0 and LoadFile is 1.
 */
namespace UnityFramework{
	public enum EHTTPACTIONHANDLETYPE
	{
		StringValue,
		LoadFile,
	}
}
