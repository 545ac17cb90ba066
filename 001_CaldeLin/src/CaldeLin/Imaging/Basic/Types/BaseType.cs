namespace CaldeLin.Imaging.Basic.Types
{
    /// <summary>
    /// BaseType
    /// </summary>
    public class BaseType
    {
        /// <summary>
        /// constructor.
        /// </summary>
        public BaseType()
        { }
        /// <summary>
        /// tostring.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string ToString(TypeString obj)
        {
            // A null argument returns null. A TypeString whose value is null also returns null
            // rather than an empty string.
            if (obj != null)
            {
                return obj.Value;
            }
            return null;
        }
        /// <summary>
        /// tostring.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string ToString(TypeULong obj)
        {
            if (obj != null)
            {
                return obj.Value.ToString();
            }
            return null;
        }
        /// <summary>
        /// tostring.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string ToString(TypeInt32 obj)
        {
            if (obj != null)
            {
                return obj.Value.ToString();
            }
            return null;
        }
        /// <summary>
        /// tostring.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string ToString(TypeBool obj)
        {
            // This gives "True" or "False", whereas TypeBool.ToString() gives the stored integer,
            // such as "1".
            if (obj != null)
            {
                return obj.Value.ToString();
            }
            return null;
        }
        /// <summary>
        /// tostring.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string ToString(TypeLong obj)
        {
            if (obj != null)
            {
                return obj.Value.ToString();
            }
            return null;
        }
    }
}
