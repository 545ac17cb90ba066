using System;

namespace CaldeLin.Imaging.Basic.Types
{
    /// <summary>
    /// TypeString
    /// </summary>
    public class TypeString
        : BaseType
    {
        /// <summary>
        /// value
        /// </summary>
        private string value;
        /// <summary>
        /// Value
        /// </summary>
        public string Value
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
        public TypeString()
        {
        }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeString(string value)
        {
            this.value = value;
        }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="defaultValue"></param>
        public TypeString(string value, string defaultValue)
        {
            // The default replaces only null. An empty string is kept as it is.
            if (value == null)
            {
                value = defaultValue;
            }
            this.value = value;
        }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="flag"></param>
        public TypeString(string val, bool flag)
        {
            this.value = val;
        }
        /// <summary>
        /// comparison.
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        public bool Equals(TypeString second)
        {
            // This overload is chosen when the argument's static type is TypeString. It ignores
            // letter case and returns false when either value is null, even when both are null.
            // Equals(object) below is case-sensitive and treats two null values as equal.
            if (second == null || this.value == null || second.value == null)
            {
                return false;
            }
            return this.value.ToLower() == second.value.ToLower();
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
            if (!(obj is TypeString))
                return false;

            TypeString target = (TypeString)obj;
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
            // A null value prints as an empty string.
            return this.value ?? string.Empty;
        }
    }
}
