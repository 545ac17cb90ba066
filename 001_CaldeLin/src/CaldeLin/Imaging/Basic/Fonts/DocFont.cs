using CaldeLin.Imaging.Basic.Types;

namespace CaldeLin.Imaging.Basic.Fonts
{
    /// <summary>
    /// A font of a document's font table: its name and the embedded parts of its four styles.
    /// A style that is not embedded is null.
    /// </summary>
    public class DocFont
    {
        /// <summary>
        /// Name
        /// </summary>
        public TypeString Name { get; set; }

        /// <summary>
        /// EmbedRegular
        /// </summary>
        public FontRel EmbedRegular { get; set; }

        /// <summary>
        /// EmbedBold
        /// </summary>
        public FontRel EmbedBold { get; set; }

        /// <summary>
        /// EmbedItalic
        /// </summary>
        public FontRel EmbedItalic { get; set; }

        /// <summary>
        /// EmbedBoldItalic
        /// </summary>
        public FontRel EmbedBoldItalic { get; set; }
    }
}
