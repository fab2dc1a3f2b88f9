public static class GameEvent
{
    public const ushort SwitchStep2 = 2015;
    // 第五步
    public const ushort HomeClickEvent = 5501;
    public const ushort LastClickEvent = 5502;
    public const ushort NextClickEvent = 5503;
    public const ushort CreambagSeleteEvent = 5504;
    public const ushort ShowNextGuideArvor = 5505;
}
