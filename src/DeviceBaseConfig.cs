/*
 * Editing panel for the settings every device shares, bound to the device passed to the
 * constructor. On load it fills the fields from the device's row; for a device with no row it only
 * pre-fills the map name. GetFields and m_strColumns are parallel arrays, so InitData, WriteRow
 * and CreateNewDeviceRow move values between controls and columns by position. CreateNewDeviceRow
 * builds a standalone row for a new device. EditDevice writes the fields back into the device and
 * its existing row. CheckData holds the required-field checks.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace DORTATEC.Integration
{
    /// <summary>
    /// 设备配置控件基类
    /// </summary>
    public class DeviceBaseConfig : UserControl
    {
        #region 成员变量
        protected DeviceBase deviceBase;                    //所配置的设备
        public DataRow rowDevice;                           //保存后的设备数据行
        private string m_strXml = "";                       //设备所在地图

        /// <summary>
        /// 与 GetFields() 一一对应的列
        /// </summary>
        private static readonly string[] m_strColumns = { "DeviceName", "AddressCode", "Map", "Dept", "Org", "X", "Y", "W", "H", "VRatio" };
        #endregion

        #region 本控件相关
        protected System.Windows.Forms.Label labelDeviceN;
        protected System.Windows.Forms.TextBox txtDeviceName;
        protected System.Windows.Forms.Label labelJiGou;
        protected System.Windows.Forms.ComboBox cmbDept;
        protected System.Windows.Forms.Label labelzerenminjing;
        protected System.Windows.Forms.TextBox txtOrg;
        protected System.Windows.Forms.Label labelmap;
        protected System.Windows.Forms.TextBox txtMap;
        protected System.Windows.Forms.Label labelZuoBiao;
        protected System.Windows.Forms.Label labelhengzuobiao;
        protected System.Windows.Forms.TextBox txtX;
        protected System.Windows.Forms.Label labelzongzuobiao;
        protected System.Windows.Forms.TextBox txtY;
        protected System.Windows.Forms.Label labelDaxiao;
        protected System.Windows.Forms.Label labelkuan;
        protected System.Windows.Forms.TextBox txtW;
        protected System.Windows.Forms.Label labelgao;
        protected System.Windows.Forms.TextBox txtH;
        protected System.Windows.Forms.Label label10;
        protected System.Windows.Forms.TextBox textBoxVRatio;
        protected System.Windows.Forms.Label labelAddressCode;
        protected System.Windows.Forms.TextBox txtAddress;
        protected System.Windows.Forms.Label labelinterfaceName;
        protected System.Windows.Forms.ComboBox cmbInterfaceName;
        protected System.Windows.Forms.Label labelzhuang;
        protected System.Windows.Forms.Label label11;
        protected System.Windows.Forms.Button button3DInfoPoint;
        #endregion

        /// <summary>
        /// Fixed pixel layout in a 303x280 panel; the last three controls get only a name and stay
        /// hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelDeviceN = new System.Windows.Forms.Label();
            this.txtDeviceName = new System.Windows.Forms.TextBox();
            this.labelJiGou = new System.Windows.Forms.Label();
            this.cmbDept = new System.Windows.Forms.ComboBox();
            this.labelzerenminjing = new System.Windows.Forms.Label();
            this.txtOrg = new System.Windows.Forms.TextBox();
            this.labelmap = new System.Windows.Forms.Label();
            this.txtMap = new System.Windows.Forms.TextBox();
            this.labelZuoBiao = new System.Windows.Forms.Label();
            this.labelhengzuobiao = new System.Windows.Forms.Label();
            this.txtX = new System.Windows.Forms.TextBox();
            this.labelzongzuobiao = new System.Windows.Forms.Label();
            this.txtY = new System.Windows.Forms.TextBox();
            this.labelDaxiao = new System.Windows.Forms.Label();
            this.labelkuan = new System.Windows.Forms.Label();
            this.txtW = new System.Windows.Forms.TextBox();
            this.labelgao = new System.Windows.Forms.Label();
            this.txtH = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.textBoxVRatio = new System.Windows.Forms.TextBox();
            this.labelAddressCode = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.labelinterfaceName = new System.Windows.Forms.Label();
            this.cmbInterfaceName = new System.Windows.Forms.ComboBox();
            this.labelzhuang = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.button3DInfoPoint = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelDeviceN
            // 
            this.labelDeviceN.AutoSize = true;
            this.labelDeviceN.Location = new System.Drawing.Point(13, 15);
            this.labelDeviceN.Name = "labelDeviceN";
            this.labelDeviceN.Size = new System.Drawing.Size(65, 12);
            this.labelDeviceN.Text = "设备名称：";
            // 
            // txtDeviceName
            // 
            this.txtDeviceName.Location = new System.Drawing.Point(80, 10);
            this.txtDeviceName.Name = "txtDeviceName";
            this.txtDeviceName.Size = new System.Drawing.Size(190, 21);
            // 
            // labelJiGou
            // 
            this.labelJiGou.AutoSize = true;
            this.labelJiGou.Location = new System.Drawing.Point(13, 45);
            this.labelJiGou.Name = "labelJiGou";
            this.labelJiGou.Size = new System.Drawing.Size(65, 12);
            this.labelJiGou.Text = "所属机构：";
            // 
            // cmbDept
            // 
            this.cmbDept.Location = new System.Drawing.Point(80, 40);
            this.cmbDept.Name = "cmbDept";
            this.cmbDept.Size = new System.Drawing.Size(190, 20);
            // 
            // labelzerenminjing
            // 
            this.labelzerenminjing.AutoSize = true;
            this.labelzerenminjing.Location = new System.Drawing.Point(13, 75);
            this.labelzerenminjing.Name = "labelzerenminjing";
            this.labelzerenminjing.Size = new System.Drawing.Size(65, 12);
            this.labelzerenminjing.Text = "责任民警：";
            // 
            // txtOrg
            // 
            this.txtOrg.Location = new System.Drawing.Point(80, 70);
            this.txtOrg.Name = "txtOrg";
            this.txtOrg.Size = new System.Drawing.Size(190, 21);
            // 
            // labelmap
            // 
            this.labelmap.AutoSize = true;
            this.labelmap.Location = new System.Drawing.Point(13, 105);
            this.labelmap.Name = "labelmap";
            this.labelmap.Size = new System.Drawing.Size(65, 12);
            this.labelmap.Text = "所属地图：";
            // 
            // txtMap
            // 
            this.txtMap.Location = new System.Drawing.Point(80, 100);
            this.txtMap.Name = "txtMap";
            this.txtMap.Size = new System.Drawing.Size(190, 21);
            // 
            // labelZuoBiao
            // 
            this.labelZuoBiao.AutoSize = true;
            this.labelZuoBiao.Location = new System.Drawing.Point(37, 135);
            this.labelZuoBiao.Name = "labelZuoBiao";
            this.labelZuoBiao.Size = new System.Drawing.Size(41, 12);
            this.labelZuoBiao.Text = "坐标：";
            // 
            // labelhengzuobiao
            // 
            this.labelhengzuobiao.AutoSize = true;
            this.labelhengzuobiao.Location = new System.Drawing.Point(80, 135);
            this.labelhengzuobiao.Name = "labelhengzuobiao";
            this.labelhengzuobiao.Size = new System.Drawing.Size(29, 12);
            this.labelhengzuobiao.Text = "横：";
            // 
            // txtX
            // 
            this.txtX.Location = new System.Drawing.Point(109, 130);
            this.txtX.Name = "txtX";
            this.txtX.Size = new System.Drawing.Size(60, 21);
            // 
            // labelzongzuobiao
            // 
            this.labelzongzuobiao.AutoSize = true;
            this.labelzongzuobiao.Location = new System.Drawing.Point(181, 135);
            this.labelzongzuobiao.Name = "labelzongzuobiao";
            this.labelzongzuobiao.Size = new System.Drawing.Size(29, 12);
            this.labelzongzuobiao.Text = "纵：";
            // 
            // txtY
            // 
            this.txtY.Location = new System.Drawing.Point(210, 130);
            this.txtY.Name = "txtY";
            this.txtY.Size = new System.Drawing.Size(60, 21);
            // 
            // labelDaxiao
            // 
            this.labelDaxiao.AutoSize = true;
            this.labelDaxiao.Location = new System.Drawing.Point(37, 165);
            this.labelDaxiao.Name = "labelDaxiao";
            this.labelDaxiao.Size = new System.Drawing.Size(41, 12);
            this.labelDaxiao.Text = "大小：";
            // 
            // labelkuan
            // 
            this.labelkuan.AutoSize = true;
            this.labelkuan.Location = new System.Drawing.Point(80, 165);
            this.labelkuan.Name = "labelkuan";
            this.labelkuan.Size = new System.Drawing.Size(29, 12);
            this.labelkuan.Text = "宽：";
            // 
            // txtW
            // 
            this.txtW.Location = new System.Drawing.Point(109, 160);
            this.txtW.Name = "txtW";
            this.txtW.Size = new System.Drawing.Size(60, 21);
            // 
            // labelgao
            // 
            this.labelgao.AutoSize = true;
            this.labelgao.Location = new System.Drawing.Point(181, 165);
            this.labelgao.Name = "labelgao";
            this.labelgao.Size = new System.Drawing.Size(29, 12);
            this.labelgao.Text = "高：";
            // 
            // txtH
            // 
            this.txtH.Location = new System.Drawing.Point(210, 160);
            this.txtH.Name = "txtH";
            this.txtH.Size = new System.Drawing.Size(60, 21);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(37, 195);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(41, 12);
            this.label10.Text = "比例：";
            // 
            // textBoxVRatio
            // 
            this.textBoxVRatio.Location = new System.Drawing.Point(80, 190);
            this.textBoxVRatio.Name = "textBoxVRatio";
            this.textBoxVRatio.Size = new System.Drawing.Size(190, 21);
            // 
            // labelAddressCode
            // 
            this.labelAddressCode.AutoSize = true;
            this.labelAddressCode.Location = new System.Drawing.Point(25, 225);
            this.labelAddressCode.Name = "labelAddressCode";
            this.labelAddressCode.Size = new System.Drawing.Size(53, 12);
            this.labelAddressCode.Text = "地址码：";
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(80, 220);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(190, 21);
            // 
            // labelinterfaceName
            // 
            this.labelinterfaceName.AutoSize = true;
            this.labelinterfaceName.Location = new System.Drawing.Point(13, 255);
            this.labelinterfaceName.Name = "labelinterfaceName";
            this.labelinterfaceName.Size = new System.Drawing.Size(65, 12);
            this.labelinterfaceName.Text = "接口名称：";
            // 
            // cmbInterfaceName
            // 
            this.cmbInterfaceName.Location = new System.Drawing.Point(80, 250);
            this.cmbInterfaceName.Name = "cmbInterfaceName";
            this.cmbInterfaceName.Size = new System.Drawing.Size(190, 20);
            // 
            // labelzhuang
            // 
            this.labelzhuang.Name = "labelzhuang";
            this.labelzhuang.Visible = false;
            // 
            // label11
            // 
            this.label11.Name = "label11";
            this.label11.Visible = false;
            // 
            // button3DInfoPoint
            // 
            this.button3DInfoPoint.Name = "button3DInfoPoint";
            this.button3DInfoPoint.Visible = false;
            // 
            // DeviceBaseConfig
            // 
            this.Controls.Add(this.labelDeviceN);
            this.Controls.Add(this.txtDeviceName);
            this.Controls.Add(this.labelJiGou);
            this.Controls.Add(this.cmbDept);
            this.Controls.Add(this.labelzerenminjing);
            this.Controls.Add(this.txtOrg);
            this.Controls.Add(this.labelmap);
            this.Controls.Add(this.txtMap);
            this.Controls.Add(this.labelZuoBiao);
            this.Controls.Add(this.labelhengzuobiao);
            this.Controls.Add(this.txtX);
            this.Controls.Add(this.labelzongzuobiao);
            this.Controls.Add(this.txtY);
            this.Controls.Add(this.labelDaxiao);
            this.Controls.Add(this.labelkuan);
            this.Controls.Add(this.txtW);
            this.Controls.Add(this.labelgao);
            this.Controls.Add(this.txtH);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.textBoxVRatio);
            this.Controls.Add(this.labelAddressCode);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.labelinterfaceName);
            this.Controls.Add(this.cmbInterfaceName);
            this.Controls.Add(this.labelzhuang);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.button3DInfoPoint);
            this.Name = "DeviceBaseConfig";
            this.Size = new System.Drawing.Size(303, 280);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region 构造函数
        public DeviceBaseConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores the map name and device; the fields are filled in OnLoad.
        /// </summary>
        public DeviceBaseConfig(string xml, DeviceBase db)
        {
            InitializeComponent();
            m_strXml = xml;
            deviceBase = db;
        }
        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Filling at load means a subclass's constructor has finished before its InitData
            // override runs.
            InitData();
        }

        private Control[] GetFields()
        {
            // Order must match m_strColumns position by position. For example, index 2 pairs
            // txtMap with Map and index 3 pairs cmbDept with Dept.
            return new Control[] { txtDeviceName, txtAddress, txtMap, cmbDept, txtOrg, txtX, txtY, txtW, txtH, textBoxVRatio };
        }

        #region 概要:初始化数据
        protected virtual void InitData()
        {
            try
            {
                // A device without a row is new: only the map name from the constructor is shown
                // and the other fields stay blank.
                if (deviceBase.dataRow == null)
                {
                    txtMap.Text = m_strXml;
                    return;
                }

                Control[] fields = GetFields();
                for (int i = 0; i < fields.Length; i++)
                {
                    // A row lacking one of these columns throws ArgumentException, which is logged
                    // and leaves the later fields unfilled.
                    fields[i].Text = deviceBase.dataRow[m_strColumns[i]].ToString();
                }
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }
        #endregion

        #region 概要:写入数据行
        private void WriteRow(DataRow row)
        {
            Control[] fields = GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                // Values are trimmed, and an empty box stores an empty string rather than DBNull.
                row[m_strColumns[i]] = fields[i].Text.Trim();
            }
        }

        public virtual DataRow CreateNewDeviceRow()
        {
            try
            {
                DataTable table = new DataTable("Device");
                foreach (string strColumn in m_strColumns)
                {
                    table.Columns.Add(strColumn);
                }
                // These columns start empty. WriteRow fills only the shared ones and the next
                // lines set Type and ImagePath, leaving the tag columns and Other for others to
                // write.
                foreach (string strColumn in new string[] { "Type", "ImagePath", "tag1", "tag2", "tag3", "tag4", "tag5", "tag6", "Other" })
                {
                    table.Columns.Add(strColumn);
                }

                DataRow row = table.NewRow();
                WriteRow(row);
                row["Type"] = deviceBase.type;
                row["ImagePath"] = deviceBase.imagePath;
                // Adding the row to its table makes it attached (RowState Added) instead of
                // detached.
                table.Rows.Add(row);
                // Each call creates a new table, so rows from separate calls share no table.
                return row;
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
                return null;
            }
        }

        public virtual DeviceBase EditDevice()
        {
            try
            {
                deviceBase.deviceName = txtDeviceName.Text.Trim();
                deviceBase.addressCode = txtAddress.Text.Trim();
                // For a device with no row, WriteRow throws NullReferenceException, which is
                // logged, and null is returned.
                WriteRow(deviceBase.dataRow);
                return deviceBase;
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
                return null;
            }
        }
        #endregion

        #region 概要:检查数据
        /// <summary>
        /// Checks stop at the first empty field, so a blank name is reported before a blank
        /// address.
        /// </summary>
        protected bool CheckData()
        {
            if (txtDeviceName.Text.Trim() == "")
            {
                MessageBox.Show("设备名称不能为空！");
                return false;
            }
            if (txtAddress.Text.Trim() == "")
            {
                MessageBox.Show("地址码不能为空！");
                return false;
            }
            return true;
        }
        #endregion
    }
}
