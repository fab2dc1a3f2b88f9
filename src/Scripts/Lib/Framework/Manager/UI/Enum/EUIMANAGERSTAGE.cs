/*
 * UI manager stage: Normal is 0 and so the default, and Loading is 1.
 */
namespace UnityFramework
{
	public enum EUIMANAGERSTAGE
	{
        //正常状态
        Normal,
        //资源加载状态
        Loading
    }
}
