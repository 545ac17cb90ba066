using System;

namespace CaldeLin.Imaging.Basic
{
    /// <summary>
    /// 未能在载入WorkRegistry类之前正确设置环境参数而引出的异常
    /// </summary>
    public class WorkRegistryUnreadyException : Exception
    {

        /// <summary>
        /// 初始化WorkRegistryUnreadyException类的新实例
        /// </summary>
        public WorkRegistryUnreadyException()
        {
        }

        /// <summary>
        /// 初始化WorkRegistryUnreadyException类的新实例
        /// </summary>
        /// <param name="msg">用于解释异常原因的错误信息</param>
        public WorkRegistryUnreadyException(string msg)
            : base(msg)
        {
        }
        
    }

}
