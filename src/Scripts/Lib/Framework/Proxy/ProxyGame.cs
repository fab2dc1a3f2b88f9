namespace UnityFramework
{
    /// <summary>
    /// 游戏进程数据：当前步骤与当前引导编号；引导编号变化时通知引导界面
    /// </summary>
    public class ProxyGame : ProxyBase
    {
        private static ProxyGame _instance;
        private int _currentGuideKey = -1;

        public ProxyGame() : base(EPROXYTYPE.ProxyGame) { }

        public static ProxyGame Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ProxyGame();
                }
                return _instance;
            }
        }

        public EGAMESTEP CurrentGameStep { get; set; }

        public int CurrentGuideKey
        {
            get { return _currentGuideKey; }
            set
            {
                _currentGuideKey = value;
                BroadcastManager.Broadcast<EGAMESTEP, int>(EGAMEEVENT.EGAMEEVENT_GUIDE_NEXT, CurrentGameStep, _currentGuideKey);
            }
        }
    }
}
