namespace CaldeLin.Imaging.Basic.Drawing
{
    /// <summary>
    /// A string drawn on a context: its text and the font it is drawn in.
    /// </summary>
    public class REString
    {
        public string Text { get; set; }

        public System.Drawing.Font Font { get; set; }

        public REString Clone()
        {
            return (REString)MemberwiseClone();
        }
    }
}
