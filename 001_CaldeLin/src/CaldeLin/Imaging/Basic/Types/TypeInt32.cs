namespace CaldeLin.Imaging.Basic.Types
{
    /// <summary>
    /// TypeInt32
    /// </summary>
    public class TypeInt32 : BaseType
    {
        /// <summary>
        /// value
        /// </summary>
        private int _Value;
        /// <summary>
        /// Value
        /// </summary>
        public int Value
        {
            set
            {
                _Value = value;
            }
            get
            {
                return _Value;
            }
        }
        /// <summary>
        /// constructor.
        /// </summary>
        public TypeInt32()
        { }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeInt32(int value)
        {
            _Value = value;
        }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeInt32(string value)
        {
            // Parses with the current culture. Null, non-numeric text, and values outside the int
            // range throw.
            _Value = int.Parse(value);
        }
        /// <summary>
        /// comparison.
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public bool Equals(TypeInt32 second)
        {
            // Callers whose argument is statically a TypeInt32 bind to this overload. A null
            // argument returns false.
            if (second == null)
            {
                return false;
            }
            return this._Value == second._Value;
        }
        /// <summary>
        /// comparison.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (!(obj is TypeInt32))
                return false;

            TypeInt32 target = (TypeInt32)obj;
            return (this._Value == target._Value);
        }
        /// <summary>
        /// get hashcode.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash is the value itself, so instances that compare equal always hash alike.
            return this._Value;
        }
        /// <summary>
        /// tostring
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this._Value.ToString();
        }
    }
}
