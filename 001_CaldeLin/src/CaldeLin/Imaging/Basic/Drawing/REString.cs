namespace CaldeLin.Imaging.Basic.Drawing
{
    /// <summary>
    /// A string drawn on a context.
    /// </summary>
    public class REString
    {
        public REString Clone()
        {
            return (REString)MemberwiseClone();
        }
    }
}
