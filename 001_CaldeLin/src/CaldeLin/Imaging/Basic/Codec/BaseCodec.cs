namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// 术语编解码的基类
    /// </summary>
    public abstract class BaseCodec
    {
        /// <summary>
        /// Set once by the constructor. Codec classes expose no way to rename a codec.
        /// </summary>
        private string m_name;

        /// <summary>
        /// 初始化编解码
        /// </summary>
        /// <param name="name">编解码的名称</param>
        public BaseCodec(string name)
        {
            m_name = name;
        }

        /// <summary>
        /// 获取编解码标准的名称
        /// </summary>
        /// <returns>编解码的名称字符串表示</returns>
        public string GetName()
        {
            return m_name;
        }
    }
}
