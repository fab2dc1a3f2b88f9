namespace UnityFramework {
	public enum EASSETSTAGE {
		init = 0 , //资源未初始化
		wait = 1 , //资源等待加载
		loading = 2 , //资源开始加载
		success = 3 , //资源加载完成 可用
		fail = 4 , //资源加载失败
	}
}
