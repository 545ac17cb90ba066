using System;

namespace CaldeLin.Imaging.Basic.Types
{
    /// <summary>
    /// TypeBool
    /// </summary>
    public class TypeBool:BaseType
    {
        /// <summary>
        /// value
        /// </summary>
        private int value;
        /// <summary>
        /// Value
        /// </summary>
        public bool Value
        {
            set
            {
                this.value = value ? 1 : 0;
            }
            get
            {
                // Only a stored 1 reads as true. A 0, or any other integer such as 2, reads as
                // false.
                return this.value == 1 ? true : false;
            }
        }
        /// <summary>
        /// constructor.
        /// </summary>
        public TypeBool()
        { }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeBool(bool value)
        {
            this.value = value ? 1 : 0;
        }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeBool(int value)
        {
            // The integer is stored as given. Any value other than 0 or 1 marks the instance as
            // omitted.
            this.value = value;
        }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeBool(string value)
        {
            // Only the exact strings "true" and "1" set 1. Anything else, including "True", leaves
            // 0, which reads false and is not omitted. A null string throws.
            if (value.Equals("true") || value.Equals("1"))
            {
                this.value = 1;
            }
        }
        /// <summary>
        /// determine whether omitted.
        /// </summary>
        /// <returns></returns>
        public bool isOmitted()
        {
            // The parameterless constructor leaves 0, so a default instance is not omitted.
            return (this.value == 0 || this.value == 1) ? false : true;
        }
        /// <summary>
        /// comaprison.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (!(obj is TypeBool))
                return false;

            TypeBool target = (TypeBool)obj;
            // Compares the raw integers, so 2 and 3 are unequal even though both read as false.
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
        /// tostring.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Prints the raw integer, such as "1" or "2", not true or false.
            return this.value.ToString();
        }
    }
}
