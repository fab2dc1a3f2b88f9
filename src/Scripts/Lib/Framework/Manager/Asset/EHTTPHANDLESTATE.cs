/*
 * HTTP handle states, from wait set to 0 up through fail at 4 in declared order.
 */
namespace UnityFramework {
	public enum EHTTPHANDLESTATE
	{
		wait = 0,
		prepare,
		loading,
		success,
		fail,
	}
}
