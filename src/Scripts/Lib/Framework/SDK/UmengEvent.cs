namespace UnityFramework
{
    /// <summary>
    /// 友盟统计事件
    /// </summary>
    public enum UmengEvent
    {
        game_home,
        game_back,
        game_done,
        game_3_button,
        game_3_molds,
        game_6_button,
        game_6_liquid,
        game_7_jam,
        game_8_candy,
        game_9_decorate,
        game_10_myworks,
        game_10_replay,
        game_10_share,
        myworks_delete,
        myworks_down,
        myworks_play,
        myworks_share,
        share_wechat_friends,
        share_wechat_zone,
        share_qq_friends,
        share_qq_zone,
        parents_babydata_myworks,
        parents_rest,
        discovery_yztuiguang,
    }
}
