namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// 元数据子项的优先基类
    /// </summary>
    public abstract class BaseMetadataItem
    {
        /// <summary>
        /// 初始化BaseMetadataItem类的新实例
        /// </summary>
        public BaseMetadataItem()
        {
        }
        /// <summary>
        /// 获取元数据项
        /// </summary>
        /// <returns></returns>
        public abstract object GetValue();
    }
}
