namespace UnityFramework {
	/// <summary>
	/// 单例使用的接口，承载单例的初始化
	/// </summary>
	public interface ISingleton {
		/// <summary>
		/// 当单例被初始化时的回调
		/// </summary>
		void OnSingletonInit();
	}
}
