public enum GameEventDefine : ushort
{
    XR_GET_YIZHEYOUHUIQUAN_RESULT = 5008,
    SHARE_GET_DEVICE_UUID_RESULT = 5009,
}
