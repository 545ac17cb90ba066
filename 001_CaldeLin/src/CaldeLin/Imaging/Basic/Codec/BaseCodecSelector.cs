namespace CaldeLin.Imaging.Basic.Codec
{
    /// <summary>
    /// 术语编解码选择器
    /// </summary>
    public abstract class BaseCodecSelector
    {
        /// <summary>
        /// 根据文档地址加载相匹配的解码器
        /// </summary>
        /// <param name="filePath">文件地址</param>
        /// <returns>对应的解码器</returns>
        public abstract BaseDecoder GetDecoderByFilePath(string filePath);

        /// <summary>
        /// 根据文档地址加载相匹配的编码器
        /// </summary>
        /// <param name="filePath">文件地址</param>
        /// <returns>对应的编码器</returns>
        public abstract BaseEncoder GetEncoderByFilePath(string filePath);
    }
}
