namespace CaldeLin.Imaging.Basic.TextSearch
{
    /// <summary>
    /// This entity contains the serach option which define the search.
    /// </summary>
    public class RESearchOption
    {
        /// <summary>
        /// matchStr starts null, so MatchString must be set before a search. ignoreCase and
        /// wholeWord default to false.
        /// </summary>
        private string matchStr;
        private bool ignoreCase;
        private bool wholeWord;
        private int contextExpansion;

        /// <summary>
        /// construction funtion.And set default value.
        /// </summary>
        public RESearchOption()
        {
            // By default the context takes 20 characters on each side of the match.
            contextExpansion = 20;
        }

        /// <summary>
        /// set the matchstr
        /// </summary>
        /// <param name="matchStr">the match string.</param>
        public void SetMatchString(string matchStr)
        {
            this.matchStr = matchStr;
        }

        /// <summary>
        /// the context char length left and right the matched string.
        /// </summary>
        public int ContextExpansion
        {
            get { return contextExpansion; }
            set { contextExpansion = value; }
        }

        /// <summary>
        ///    the word or the pharse which would be validated.
        /// </summary>
        public string MatchString
        {
            get { return matchStr; }
            set { matchStr = value; }
        }

        /// <summary>
        /// boolean thay indicate whether match the whole words.
        /// </summary>
        public bool WholeWord
        {
            get { return wholeWord; }
            set { wholeWord = value; }
        }

        /// <summary>
        /// boolean that indicate wether ignore the upper and lower case.
        /// </summary>
        public bool IgnoreCase
        {
            get { return ignoreCase; }
            set { ignoreCase = value; }
        }

        /// <summary>
        /// copy the search option.
        /// </summary>
        public RESearchOption Clone()
        {
            // Copies all four fields. The clone's MatchString can then be replaced without
            // touching this instance, which is what the ligature search relies on.
            RESearchOption option = new RESearchOption();
            option.contextExpansion = this.contextExpansion;
            option.ignoreCase = this.ignoreCase;
            option.matchStr = this.matchStr;
            option.wholeWord = this.wholeWord;
            return option;
        }
    }
}
