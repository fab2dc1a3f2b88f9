public enum EGameEvent : ushort
{
    NetworkStageChanged = 2,
}
