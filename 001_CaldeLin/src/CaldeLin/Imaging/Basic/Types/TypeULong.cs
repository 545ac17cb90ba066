namespace CaldeLin.Imaging.Basic.Types
{
    /// <summary>
    /// TypeULong
    /// </summary>
    public class TypeULong:BaseType
    {
        /// <summary>
        /// value
        /// </summary>
        private ulong value;
        /// <summary>
        /// Value
        /// </summary>
        public ulong Value
        {
            set
            {
                this.value = value;
            }
            get
            {
                return this.value;
            }
        }
        /// <summary>
        /// constructor.
        /// </summary>
        public TypeULong() { }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeULong(ulong value)
        {
            // The parameterless constructor leaves the value at 0. This type has no string
            // constructor.
            this.value = value;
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
            if (!(obj is TypeULong))
                return false;

            TypeULong target = (TypeULong)obj;
            // Equality depends only on the stored ulong.
            return (this.value == target.value);
        }
        /// <summary>
        /// get hashcode.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// tostring
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Gives plain decimal digits with no sign, because the value is unsigned.
            return this.value.ToString();
        }
    }
}
