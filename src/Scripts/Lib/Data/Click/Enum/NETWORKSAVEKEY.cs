public enum NETWORKSAVEKEY
{
	startAd,//开始页广告
	discoveryAd,//发现页广告
	discovery,//发现页游戏
	parentCenterAd,//家长中心头部广告
	parentCenter,//家长中心游戏
	share,//分享配置数据
}
