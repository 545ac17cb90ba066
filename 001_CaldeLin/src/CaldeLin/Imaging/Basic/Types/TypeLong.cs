/*
 * Wraps a long in the BaseType family, so BaseType.ToString(TypeLong) can turn a null wrapper into
 * a null string. The string constructor falls back to 0 whenever parsing fails. Equals treats two
 * wrappers with the same stored value as equal, so "abc" and "0" produce equal objects.
 */
using System;

namespace CaldeLin.Imaging.Basic.Types
{
    /// <summary>
    /// TypeLong
    /// </summary>
    public class TypeLong:BaseType
    {
        /// <summary>
        /// value
        /// </summary>
        private long _Value;
        /// <summary>
        /// Value
        /// </summary>
        public long Value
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
        public TypeLong() 
        { }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeLong(long value)
        {
            _Value = value;
        }
        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="value"></param>
        public TypeLong(string value)
        {
            // Starting at 0 lets the catch block store 0 on a FormatException or
            // OverflowException; for example "99999999999999999999" stores 0. A null string also
            // gives 0, because Convert.ToInt64(null) returns 0.
            long longValue = 0;
            try
            {
                longValue = Convert.ToInt64(value);
                _Value = longValue;
            }
            catch (Exception)
            {
                _Value = longValue;
            }
        }
        /// <summary>
        /// comparison.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Only another TypeLong, or a subclass, can be equal; the stored values are then
            // compared.
            if (obj == null)
                return false;
            if (!(obj is TypeLong))
                return false;

            TypeLong target = (TypeLong)obj;
            return (this._Value == target._Value);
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
            return this._Value.ToString();
        }
    }
}
