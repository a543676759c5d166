/*
 * Appends timestamped lines to files in a Log folder under the program directory, creating the
 * folder when needed. Write formats a line as type, code, then text. AppendLine is shared with the
 * error log and throws on failure, which Write logs.
 */
using System;
using System.IO;

namespace DORTATEC.Integration
{
    /// <summary>
    /// 运行日志：写入程序目录下 Log\Data.log
    /// </summary>
    public static class LogDataAccess
    {
        public enum EnumLogTypes
        {
            实时信息
        }

        public static void Write(EnumLogTypes type, string text, int code)
        {
            try
            {
                AppendLine("Data.log", type + " " + code + " " + text);
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }

        internal static void AppendLine(string strFile, string text)
        {
            string strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            Directory.CreateDirectory(strDir);
            File.AppendAllText(Path.Combine(strDir, strFile), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
        }
    }
}
