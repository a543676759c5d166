/*
 * Common state for a map device: name, address code, type, icon path and URL, state text and
 * loaded image. Building from a DataRow copies those columns through the virtual InitData.
 * InitData then composes the web-station URL from PublicMessage and loads the icon, preferring a
 * file under the program directory and falling back to a download. Subclasses supply named
 * settings through GetString and SetString. The public helpers raise DisplayUpdated, Click and
 * RClick.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;

namespace DORTATEC.Integration
{
    /// <summary>
    /// 设备基类
    /// </summary>
    public abstract class DeviceBase
    {
        #region 成员变量
        public DataRow dataRow;                             //设备数据行
        public string deviceName = "";                      //设备名称
        public string addressCode = "";                     //地址码
        public string type = "";                            //设备类型
        public string imagePath = "";                       //图标路径
        public string imageURL = "";                        //图标URL
        public string state1 = "";                          //状态
        public Image image;                                 //图标

        public event EventHandler DisplayUpdated;           //刷新显示
        public event EventHandler Click;                    //单击
        public event EventHandler RClick;                   //右击
        #endregion

        #region 构造函数
        public DeviceBase()
        {
        }

        public DeviceBase(DataRow row)
        {
            dataRow = row;
            // InitData is virtual and called from the base constructor, so an override runs before
            // the derived constructor's body.
            InitData();
        }
        #endregion

        #region 概要:初始化数据
        protected virtual bool InitData()
        {
            try
            {
                if (dataRow == null)
                {
                    // Without a row nothing is copied and no icon is loaded; the fields keep their
                    // defaults.
                    return false;
                }

                deviceName = dataRow["DeviceName"].ToString();
                addressCode = dataRow["AddressCode"].ToString();
                type = dataRow["Type"].ToString();
                imagePath = dataRow["ImagePath"].ToString();
                imageURL = "http://" + PublicMessage.g_ststrWebStationIP + ":" + PublicMessage.g_ststrWebStationPort + "/" + PublicMessage.g_ststrWebStationName + "/" + imagePath;

                InitResurce();
                return true;
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
                return false;
            }
        }
        #endregion

        #region 概要:加载图标
        public void InitResurce()
        {
            try
            {
                // A relative imagePath is resolved against the program directory, not the working
                // directory.
                string strFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, imagePath);

                if (File.Exists(strFile))
                {
                    image = Image.FromFile(strFile);
                }
                else
                {
                    // GetImageFromURL returns null on failure, so image may be null afterwards.
                    image = ProcessIO.GetImageFromURL(imageURL);
                }
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }
        #endregion

        #region 概要:刷新显示
        public void UpdateDisplay()
        {
            // Does nothing when no handler is attached.
            DisplayUpdated?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region 概要:属性
        public abstract string GetString(string strName);

        public abstract void SetString(string strName, string strValue);

        public virtual string GetDescription()
        {
            return deviceName;
        }
        #endregion

        #region 概要:单击、右击事件
        public virtual void OnClick(EventArgs e)
        {
            Click?.Invoke(this, e);
        }

        public virtual void OnRClick(EventArgs e)
        {
            RClick?.Invoke(this, e);
        }
        #endregion
    }
}
