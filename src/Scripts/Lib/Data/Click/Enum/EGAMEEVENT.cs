public static class EGAMEEVENT
{
    public const ushort SWITCH_GAMESTEP = 2015;
    public const ushort EGAMEEVENT_GUESTMSG_APPEAR = 3001;
    public const ushort TEST_GUEST_APPER = 3001;
    public const ushort EVENT_WELCOMTALK_CAMERAMOVE_COMPLETE = 3002;
    // 通用
    public const ushort EVENT_UILODING_REDPROGRESS = 5002;
    public const ushort EGAMEEVENT_GUIDE_NEXT = 5004;
    public const ushort EGAMEEVENT_GUIDE_RELEASE = 5005;
    // 第一步
    public const ushort EGAMEEVENT_CAKE_PASO_UISTATE_TO_CHOOSEMOULDINDEX = 5101;
    public const ushort EGAMEEVENT_MOULD1TO2 = 5103;
    public const ushort EGAMEEVENT_BODY_FINISHED = 5104;
    // 第二步
    public const ushort EGAMEEVENT_CHOOSE_MOULD_UISTATE_TO_INDEX = 5201;
    public const ushort EGAMEEVENT_CAKE_PASO_UISTATE_TO_LAST = 5202;
    public const ushort EGAMEEVENT_CAKE_PASO_UISTATE_TO_GAMEINSTANCELIST = 5203;
    public const ushort EGAMEEVENT_CHOOSEMOULD_ANYBTN_CLICK = 5204;
    public const ushort EGAMEEVENT_STARTCAMERABEHAVIOR_ROTATION_ON_MOULD = 5205;
    public const ushort EGAMEEVENT_MAXIANG_END = 5206;
    public const ushort EGAMEEVENT_CHOOSEMOULD_FULLSCREEN_BEGIN = 5207;
    public const ushort EGAMEEVENT_CAKE_PASO_UISTATE = 5209;
    // 吃蛋糕、欢迎
    public const ushort EGAMEEVENT_EATCAKE_TO_HOME = 5801;
    public const ushort EVENT_UIEND_HOME_BTN = 5801;
    public const ushort EGAMEEVENT_EATCAKE_PLAY_AGAIN = 5802;
    public const ushort EVENT_UIEND_AGAIN_BTN = 5802;
    public const ushort EGAMEEVENT_PHOTO = 5803;
    public const ushort EVENT_UICAKEALBUM_OPEN = 5803;
    public const ushort EGAMEEVENT_SHARE = 5804;
    public const ushort EVENT_UIEND_SHARE_BTN = 5804;
    public const ushort EGAMEEVENT_AR_STATE_CHANGE = 5805;
    public const ushort EVENT_UIEATCAKE_ONPAUSE = 5805;
    public const ushort EVENT_UIEATCAKE_CANTAPP = 5806;
    public const ushort EGAMEEVENT_EATCAKE_ENDINGPAGE = 5806;
    public const ushort EVENT_UION_PAUSE = 5807;
    public const ushort EVENT_WELCOMTALK_CAMERA_SHAKE = 5808;
}
