public enum EBROADCAST : ushort
{
    GAME_BEGIN = 2015,
    PIC_SAVED = 5006,
}
