/*
 * Holds a named, ordered list of metadata items that callers read, add and remove through an
 * indexer and list-style methods. The name is fixed at construction and the list starts empty;
 * GetValue hands out the live list, so changes made through it show up in GetCount and the
 * indexer.
 */
using System;
using System.Collections.Generic;

namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// 元数据的优先基类
    /// </summary>
    public abstract class BaseMetadata
    {
        /// <summary>
        /// Created in the constructor, so the methods below use it without a null check.
        /// </summary>
        private List<BaseMetadataItem> m_Items;

        /// <summary>
        /// Reads or replaces the item at a zero-based position; an index outside 0 to GetCount()-1
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public BaseMetadataItem this[int ItemIndex]
        {
            get { return m_Items[ItemIndex]; }
            set { m_Items[ItemIndex] = value; }
        }
        public string Name
        {
            get { return m_Name; }
        }

        private string m_Name = "";
        
        /// <summary>
        /// 初始化BaseMetadata类的新实例
        /// </summary>
        /// <param name="name">元数据描述信息字符串</param>
        public BaseMetadata(string name)
        {
            m_Items= new List<BaseMetadataItem>();
            m_Name = name;
        }

        /// <summary>
        /// 获取元数据信息
        /// </summary>
        /// <returns>元数据信息对象列表</returns>
        public List<BaseMetadataItem> GetValue()
        {
            if (m_Items != null)
            {
                return m_Items;
            }
            return null;
        }

        /// <summary>
        /// 列表的长度
        /// </summary>
        /// <returns>整数</returns>
        public int GetCount()
        {
            return m_Items.Count;

        }


        /// <summary>
        /// 添加元数据信息
        /// </summary>
        /// <param name="item">添加的元数据对象</param>
        public void Add(BaseMetadataItem item)
        {
            // Duplicates are allowed; adding the same item twice lists it twice.
            m_Items.Add(item);
        }
        /// <summary>
        /// 删除元数据信息
        /// </summary>
        /// <param name="item">删除的元数据对象</param>
        public void ReMove(BaseMetadataItem item)
        {
            // Removes only the first item equal to the argument; an absent item is ignored without
            // error.
            m_Items.Remove(item);
        }
        /// <summary>
        /// 更新元数据中的信息
        /// </summary>
        /// <param name="item">所需更新的元数据对象</param>
        public void Update(BaseMetadataItem item)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// 克隆自身
        /// </summary>
        /// <returns>元数据优先基类克隆实例</returns>
        public BaseMetadata Clone()
        {
            throw new Exception("");
        }

    }
}
