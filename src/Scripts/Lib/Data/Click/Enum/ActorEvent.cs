public enum ActorEvent : ushort
{
    QrCodeBig = 1004,
    ShareCallBackFinish = 1005,
}
