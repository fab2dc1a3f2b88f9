public static class EVENT
{
    public const ushort GAME_STEP = 2015;
    // 第七步
    public const ushort FIRST_CLICK = 5701;
    public const ushort SECOND_CLICK = 5702;
    public const ushort THIS_CLICK = 5703;
    public const ushort SELETED_DEC_FRUIT = 5704;
    public const ushort STEP_8_DEC_DONE_SELETED = 5705;
}
