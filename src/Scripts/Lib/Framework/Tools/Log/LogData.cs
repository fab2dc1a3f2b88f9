namespace ULog
{
    /// <summary>
    /// 一条日志
    /// </summary>
    public class LogData
    {
    }
}
