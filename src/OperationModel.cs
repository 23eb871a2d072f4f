/// <summary>
/// 操作模式
/// </summary>
public enum OperationModel
{
    //考核：倒计时
    InKind,
    //练习：显示分数
    Offline
}
