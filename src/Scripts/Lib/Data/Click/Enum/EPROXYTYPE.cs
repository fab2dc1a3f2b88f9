/// <summary>
/// Three proxy kinds, numbered implicitly 0 to 2 in declared order.
/// </summary>
public enum EPROXYTYPE
{
	ProxyPlayer,
	ProxyGame,
	ProxyNetData,
}
