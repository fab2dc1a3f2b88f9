namespace UnityFramework
{
	/// <summary>
	/// 表示界面类型
	/// 一个UI只有一种类型，不同的界面类型会有不同的层级
	/// </summary>
	public enum EUILEVELTYPE
	{
		Hide = 0,
		Main = 1,
		Middle = 2,
		Pop = 3,
		Tip = 4,
	}
}
