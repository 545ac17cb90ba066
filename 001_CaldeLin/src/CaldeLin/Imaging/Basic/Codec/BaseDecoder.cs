namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// 术语解码标准的基类
	/// </summary>
	public abstract class BaseDecoder : BaseCodec
    {
        /// <summary>
        /// 初始化解码器
        /// </summary>
        /// <param name="name">解码器的名称</param>
        public BaseDecoder(string name)
            : base(name)
        {
        }
    }
}
