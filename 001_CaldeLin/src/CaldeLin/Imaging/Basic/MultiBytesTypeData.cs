using System;
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// 多字节数据类型－Multibyte Type Data
    /// </summary>
    public class MultiBytesTypeData
    {
        /// <summary>
        /// Stores a big-endian integer in 7-bit groups. The high bit marks that another byte
        /// follows.
        /// </summary>
        private List<byte> _Value = new List<byte>();
        /// <summary>
        /// 字节数组转换的多字节数据类型构造函数－Contructor of multibyte data type
        /// </summary>
        /// <param name="octets">字节数组－parament of byte array</param>
        public MultiBytesTypeData(List<byte> octets)
        {
            // Copies bytes up to and including the first one with the high bit clear and ignores
            // the rest. If no such byte exists, every byte is kept. For example, 0x82 0x2C 0x05
            // keeps 0x82 0x2C.
            bool ifFound = false;
            int ifFoundIndex = 0;
            for (int i = 0; i < octets.Count; i++)
            {
                _Value.Add(octets[i]);
                if (!ifFound && (octets[i] & 0x80) == 0x00)
                {
                    ifFound = true;
                    ifFoundIndex = i;
                }
                // The byte after the terminator has just been added, so it is removed again before
                // returning.
                if (ifFound && i > ifFoundIndex)
                {
                    _Value.RemoveAt(i);
                    return;
                }
            }
        }
        /// <summary>
        /// 输入整型数据的构造函数－Constructor of Int Value
        /// </summary>
        /// <param name="aa">整型数据－Input int value</param>
        public MultiBytesTypeData(int aa)
        {
            // Only values up to 0x3FFF, which two 7-bit groups hold, are accepted. 0x7F or less
            // takes one byte, and anything larger takes two.
            if (aa > 0x3FFF)
            {
                throw new Exception("the Int is out of boundry ,is not supported now");
            }
            else if (aa <= 0x7F)
            {
                _Value.Add((byte)aa);
                return;
            }
            else
            {
                // Example: 300 gives 300>>7 = 2, stored as 0x82, then 300&0x7F = 44, stored as
                // 0x2C.
                int bytes = (aa >> 7);
                int bytes1 = aa & 0xff & 0x7f;
                _Value.Add((byte)((bytes) | 0x80));
                _Value.Add((byte)(bytes1 & 0xff));
            }
        }



        /// <summary>
        /// 返回整形的数据
        /// </summary>
        /// <returns>整形的数据</returns>
        public int ToInt32()
        {
            int tempInt = 0;
            int lastI = this._Value.Count;
            for (int index = 0; index < lastI; index++)
            {
                // Each byte adds 7 bits. For example, 0x82 0x2C gives (2<<7)|44 = 300. Decoding
                // stops at the first byte with the high bit clear.
                tempInt = (tempInt << 7) | (_Value[index] & 0x7f);
                if ((_Value[index] & 0x80) == 0x00)
                {
                    break;
                }
            }
            return tempInt;
        }
        /// <summary>
        /// 多字节数据类型值－Multibyte Type Data Value 
        /// </summary>
        public List<byte> Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
    }
}
