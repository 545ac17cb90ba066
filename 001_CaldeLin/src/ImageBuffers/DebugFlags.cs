namespace ImageBuffers
{
	/// <summary>
	/// 因为在整个核心库中，包含了有预编汇条件来写的特别代码，所以需要有一个
	/// VersionInfo，该文件负责管理版本信息。
	/// </summary>
	internal static class DebugFlags
	{
		internal static bool IsDebug
		{
			get
			{
#if (DEBUG)
                bool IBRet = true;
#else
				bool IBRet = false;
#endif
				return IBRet;
			}
		}
        internal const int DefaultLicenseLevel = 1;
	}
}
