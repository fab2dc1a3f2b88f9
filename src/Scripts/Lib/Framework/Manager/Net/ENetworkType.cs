namespace UnityFramework
{
	public enum ENETWORKTYPE
	{
		Unknow = -1,
		None = 0,
		MobileNetwork,//3G
		Wifi,//Wifi
	}
}
