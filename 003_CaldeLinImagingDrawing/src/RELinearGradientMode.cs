namespace CaldeLin.Imaging.Drawing
{
    /// <summary>
    /// Direction of an RELinearGradientBrush built from a rectangle. The values 0 to 3 are those of
    /// System.Drawing.Drawing2D.LinearGradientMode, because ToNetBrush casts one to the other; None
    /// means the brush uses its points or its angle instead.
    /// </summary>
    public enum RELinearGradientMode
    {
        None = -1,
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3
    }
}
