namespace CaldeLin.Imaging.Basic.Codec
{
	/// <summary>
	/// 编码标准的基类
	/// </summary>
	public abstract class BaseEncoder : BaseCodec
    {
        /// <summary>
        /// 初始化编码
        /// </summary>
        /// <param name="name">编码标准的名称</param>
        public BaseEncoder(string name)
            : base(name)
        {
        }
    }
}
