/*
 * Holds the web station's host, port and site name, read from appSettings at type initialization;
 * a missing key leaves null, and the fields stay writable.
 */
using System.Configuration;

namespace DORTATEC.Integration
{
    /// <summary>
    /// 全局信息：Web站点地址，取自宿主程序的 appSettings
    /// </summary>
    public static class PublicMessage
    {
        public static string g_ststrWebStationIP = ConfigurationManager.AppSettings["WebStationIP"];
        public static string g_ststrWebStationPort = ConfigurationManager.AppSettings["WebStationPort"];
        public static string g_ststrWebStationName = ConfigurationManager.AppSettings["WebStationName"];
    }
}
