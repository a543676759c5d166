/*
 * A DeviceBase device for one input point that holds a host IP, a channel, a port, a login and a
 * default state saying whether the input is normally open or normally closed. InitData reads these
 * from the row's tags and from an address code of the form "ip,channel". GetString and SetString
 * expose user, pass, port and default by name to callers such as GeneralIOConfig. ChangeState
 * turns an incoming 0 or 1 into the Alarm or Normal image, logs the change and redraws.
 * m_iStateMark remembers the last applied state, so repeats are skipped and the first state is
 * applied without a log entry.
 */
using System;
using System.Data;
using System.Drawing;

namespace DORTATEC.Integration
{
    /// <summary>
    /// 海康威视通用独立接口设备类
    /// </summary>
    public class GeneralIO : DeviceBase
    {
        #region 成员变量
        public string m_strIP = "";                         //设备IP
        /// <summary>
        /// Stays 8000 when tag5 does not parse as an int.
        /// </summary>
        public int m_iPort = 8000;                          //端口
        /// <summary>
        /// InitData replaces the user and password with tag2 and tag3; an empty or DBNull cell
        /// gives an empty string.
        /// </summary>
        public string m_strUser = "admin";                  //用户名
        public string m_strPass = "12345";                  //密码

        public int m_iLoginID = -1;                         //登录ID
        public int m_iChannel;                              //通道
        /// <summary>
        /// -1 means no state has been applied yet. ChangeState stores each applied state here, and
        /// WriteStateLog logs nothing while it is -1.
        /// </summary>
        private int m_iStateMark = -1;                      //保存状态
        /// <summary>
        /// 0 means normally open and 1 normally closed; it stays 0 when tag6 does not parse.
        /// </summary>
        private int m_iStateDefault;                        //状态默认开关
        #endregion

        #region 本控件相关
        System.Windows.Forms.ContextMenuStrip contextMenuStripFly;
        private System.Drawing.Image m_imgThumbImage;
        #endregion

        #region 构造函数
        public GeneralIO()
            :base()
        {
        }

        public GeneralIO(System.Data.DataRow row)
            : base(row)
        {
        }
        #endregion

        #region 概要:初始化控件
        protected override bool InitData()
        {
            try
            {
                // Returns false only when base.InitData fails. A later exception is logged, and
                // the method still returns true.
                if (!base.InitData())
                {
                    return false;
                }

                contextMenuStripFly = new System.Windows.Forms.ContextMenuStrip();
                
                InitThumbImage();

                m_strUser = dataRow["tag2"].ToString();
                m_strPass = dataRow["tag3"].ToString();

                try
                {
                    m_iPort =int.Parse( dataRow["tag5"].ToString());
                }
                catch
                {
                }
                try
                {
                    m_iStateDefault = int.Parse(dataRow["tag6"].ToString());
                }
                catch
                {
                }

                // Splits on both the ASCII comma and the full-width comma and drops empty pieces,
                // so "A,3" and "A，，3" both give IP "A" and channel 3. Any other piece count leaves
                // IP and channel unchanged. A non-numeric channel throws into the outer catch.
                string[] str = this.addressCode.Split(new char[]{',','，'}, StringSplitOptions.RemoveEmptyEntries);
                
                if (str.Length == 2)
                {
                    m_strIP = str[0];
                    m_iChannel = int.Parse(str[1]);
                }

            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
            
            return true;
        }

        #region 初始化略缩图
        private void InitThumbImage()
        {
            try
            {
                // An empty Other cell leaves no thumbnail. Otherwise the file name is appended to
                // the thumbnail image folder on the web station whose host, port and name come
                // from PublicMessage.
                string thumbImageURL = dataRow["Other"].ToString();

                if (thumbImageURL != "")
                {
                    string strUrl = "http://" + PublicMessage.g_ststrWebStationIP + ":" + PublicMessage.g_ststrWebStationPort + "/" + PublicMessage.g_ststrWebStationName + "/Image/Project/ThumbImage/" + thumbImageURL;
                    m_imgThumbImage = ProcessIO.GetImageFromURL(strUrl);
                }

            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }
        #endregion
        #endregion

        #region 概要:取属性
        public override string GetString(string strName)
        {
            try
            {
                // Unknown names, and any exception, return an empty string; port and default come
                // back as decimal text.
                if (strName == "user")
                {
                    return m_strUser;
                }
                else if (strName == "pass")
                {

                    return m_strPass;
                }
                else if (strName == "port")
                {
                    return m_iPort.ToString(); 
                }
                else if (strName == "default")
                {
                    return m_iStateDefault.ToString();
                }
                else
                {
                    return "";
                }
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
                return "";
            }
        }
        #endregion

        #region 概要:赋值属性
        /// <summary>
        /// Unknown names are ignored. For port and default, int.Parse throws before the assignment,
        /// so bad text is logged and the old value stays.
        /// </summary>
        public override void SetString(string strName, string strValue)
        {
            try
            {
                if (strName == "user")
                {
                    m_strUser = strValue;
                }
                else if (strName == "pass")
                {

                    m_strPass = strValue;
                }
                else if (strName == "port")
                {
                    m_iPort = int.Parse(strValue);
                }
                else if (strName == "default")
                {
                    m_iStateDefault = int.Parse(strValue);
                }
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }
        #endregion

        #region 概要:改变状态
        public void ChangeState(int iState)
        {
            try
            {
                //翻转：常闭时 0 和 1 互换
                if (m_iStateDefault == 1 && (iState == 0 || iState == 1))
                {
                    iState = 1 - iState;
                }
                // With default 1, an input of 0 becomes 1 and shows the Alarm image. Values other
                // than 0 and 1 pass unchanged. A state equal to the last applied one returns at
                // once, with no log or redraw.
                if (m_iStateMark == iState)
                {
                    return;
                }

                // With no underscore in the path, LastIndexOf gives -1 and the whole path becomes
                // "Alarm.gif" or "Normal.gif". States other than 0 and 1 leave both images as they
                // are but are still logged and remembered.
                if (iState == 1)
                {
                    // Only the part from the last underscore is replaced, so "Gate_Normal.gif"
                    // becomes "Gate_Alarm.gif".
                    imagePath = imagePath.Substring(0, imagePath.LastIndexOf('_') + 1) + "Alarm.gif";
                    imageURL = imageURL.Substring(0, imageURL.LastIndexOf('_') + 1) + "Alarm.gif";
                }
                else if (iState == 0)
                {
                    imagePath = imagePath.Substring(0, imagePath.LastIndexOf('_') + 1) + "Normal.gif";
                    imageURL = imageURL.Substring(0, imageURL.LastIndexOf('_') + 1) + "Normal.gif";
                }

                // WriteStateLog runs before m_iStateMark is updated, so on the first change it
                // still sees -1 and skips the log. InitResurce and UpdateDisplay then run with the
                // new paths.
                this.WriteStateLog(iState);
                m_iStateMark = iState;
                this.InitResurce();
                this.UpdateDisplay();
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }
        #endregion

        #region 概要:记录日志
        public void WriteStateLog(int iState)
        {
            try
            {
                // For type "平移门", state 0 reads "关" and 1 reads "开"; any other type reads "升" and
                // "降". Any other state keeps the previous state1 text.
                if (iState == 0)
                {
                    if (type == "平移门")
                    {
                        state1 = "关";
                    }
                    else
                    {
                        state1 = "升";
                    }
                }
                else if (iState == 1)
                {
                    if (type == "平移门")
                    {
                        state1 = "开";
                    }
                    else
                    {
                        state1 = "降";
                    }

                }

                if (m_iStateMark != -1)
                {
                    LogDataAccess.Write(LogDataAccess.EnumLogTypes.实时信息, state1 + "-【" + deviceName + " 】【" + addressCode + "】", 110);
                }
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }
        #endregion

        #region 概要:获取描述
        public override string GetDescription()
        {
            try
            {
                return deviceName;
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
                return "";
            }
        }
        #endregion

        #region 概要:单击事件
        public override void OnClick(EventArgs e)
        {   try   
            {      
                // OnClick and OnRClick only forward to the base class and log any exception
                // instead of letting it propagate.
                base.OnClick(e);
            }
            catch(System.Exception error)
            {
                ErrorsAccess.Write(error);
            }   
        }
        #endregion

        #region 概要:右击事件
        public override void OnRClick(EventArgs e)
        {
            try
            {
                base.OnRClick(e);
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }
        #endregion
    }
}
