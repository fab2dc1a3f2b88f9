/// <summary>
/// 宝宝资料在存档列表中的位置
/// </summary>
public enum eBabyDataList
{
    Name = 0,
    Birth = 1,
    Sex = 2,
}
