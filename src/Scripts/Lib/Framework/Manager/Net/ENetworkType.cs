/*
 * Network kinds; NONE is an alias of None, so both names share the value 0.
 */
namespace UnityFramework
{
	public enum ENETWORKTYPE
	{
		Unknow = -1,
		None = 0,
		NONE = None,
		MobileNetwork,//3G
		Wifi,//Wifi
	}
}
