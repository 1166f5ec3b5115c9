using System.Reflection;

namespace VOP
{
    /// <summary>
    /// 采数接口布测
    /// </summary>
    public class DataReport
    {
        public static readonly int VOP_EVENT_ID = 954210001;
        /// <summary>
        /// Read from the executing assembly once, when the type is first used.
        /// </summary>
        public static readonly string VOP_VERSION = Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// 上传报文
        /// </summary>
        /// <param name="eventId">事件ID</param>
        /// <param name="version">VOP版本号</param>
        /// <param name="mode">方式 0:USB, 1:LAN, 2:WLAN, 3:Internet</param>
        /// <param name="errorCode">事件码</param>
        /// <param name="description">描述</param>
        private static void Report(int eventId, string version, int mode, int errorCode, string description)
        {
            dll.HilinkEventReportPlus(eventId, version, mode,  errorCode, description);
        }

        /// <summary>
        /// 报送接口统一调用
        /// </summary>
        /// <param name="vopMode">虚拟端口模式</param>
        /// <param name="vopEvent">事件码</param>
        /// <param name="description">描述</param>

        public static void VopReport(VOPMode vopMode, int vopEvent, string description = "")        {
            // 仅在满足硬件条件且非海外版本时上传报告
            if (App.gHWExecute && !App.gIsOverseaVer)
            {
                // VOPMode is passed as its integer value. Every report shares VOP_EVENT_ID, and
                // vopEvent tells the events apart.
                Report(VOP_EVENT_ID, VOP_VERSION, (int)vopMode, vopEvent, description);
            }
        }              
    }
}
