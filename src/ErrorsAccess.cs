/*
 * Appends an exception's full text to Errors.log and swallows any failure of that write, so it
 * never throws to its caller.
 */
using System;

namespace DORTATEC.Integration
{
    /// <summary>
    /// 错误日志：写入程序目录下 Log\Errors.log
    /// </summary>
    public static class ErrorsAccess
    {
        public static void Write(Exception error)
        {
            try
            {
                LogDataAccess.AppendLine("Errors.log", error.ToString());
            }
            catch
            {
            }
        }
    }
}
