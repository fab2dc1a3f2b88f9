/// <summary>
/// 一折优惠券领取结果编号
/// </summary>
public static class XRCONST
{
    public const int SUCCESS = 0;
    public const int STATE_SIGN_VERIFY_FAIL = 104;
    public const int STATE_EXCHANGE_CODE_SUCCESS = 105;
    public const int STATE_DB_UPDATE_ERROR = 106;
    public const int STATE_COMMON_EXCHANGE_CODE_NOT_EXIST = 107;
    public const int STATE_COMMON_USER_OVER_LIMIT = 108;
}
