/*
 * Downloads an image with WebClient and decodes it from memory. Any network or format error is
 * logged and null is returned, so callers must handle a missing image.
 */
using System.Drawing;
using System.IO;
using System.Net;

namespace DORTATEC.Integration
{
    /// <summary>
    /// 网络读写
    /// </summary>
    public static class ProcessIO
    {
        /// <summary>
        /// 从URL取图片，出错时记录日志并返回null
        /// </summary>
        public static Image GetImageFromURL(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    return Image.FromStream(new MemoryStream(client.DownloadData(url)));
                }
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
                return null;
            }
        }
    }
}
