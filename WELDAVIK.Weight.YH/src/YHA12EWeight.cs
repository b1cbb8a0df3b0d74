namespace WELDAVIK.Weight.YH;

/// <summary>
/// Same native protocol as A27+E; only Type and Name differ.
/// </summary>
public class YHA12EWeight : YHA27EWeight
{
    /// <summary>
    /// 驱动类型
    /// </summary>
    public override string Type => "yh_a12e";

    /// <summary>
    /// 驱动名称
    /// </summary>
    public override string Name => "耀华XK3190-A12+E";
}
