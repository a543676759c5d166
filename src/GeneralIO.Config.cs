/*
 * A configuration panel, built on DeviceBaseConfig, that adds port, user name and password boxes
 * and a normally-open or normally-closed choice to the inherited device fields. InitData fills
 * these from the device when there is no row yet. The save button checks the input, then either
 * builds a new row through CreateNewDeviceRow or updates the existing device through EditDevice,
 * and closes the parent form with OK. Both paths store the user in tag2, the password in tag3, the
 * port in tag5 and the state choice in tag6.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DORTATEC.DORTATECControls;

namespace DORTATEC.Integration
{
    /// <summary>
    /// 海康威视通用配置控件
    /// </summary>
    public class GeneralIOConfig : DeviceBaseConfig
    {
        private System.ComponentModel.IContainer components = null;
        private TextBox textBoxPort;
        private TextBox textBoxUser;
        private TextBox textBoxPass;
        private Label label1;
        private Label label2;
        private Label label3;
        protected DORTATECTableControlItem btnSave;
        private RadioButton radioButtonK;
        private RadioButton radioButtonB;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Besides creating its own controls, this moves some inherited controls and hides the
        /// interface-name label and combo box. Each SetChildIndex(…, 0) at the end brings a control
        /// to the front, so radioButtonB, called last, ends on top.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.textBoxUser = new System.Windows.Forms.TextBox();
            this.textBoxPass = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnSave = new DORTATEC.DORTATECControls.DORTATECTableControlItem();
            this.radioButtonK = new System.Windows.Forms.RadioButton();
            this.radioButtonB = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(80, 220);
            // 
            // labelinterfaceName
            // 
            this.labelinterfaceName.Location = new System.Drawing.Point(13, 205);
            this.labelinterfaceName.Visible = false;
            // 
            // cmbInterfaceName
            // 
            this.cmbInterfaceName.Location = new System.Drawing.Point(-2, 116);
            this.cmbInterfaceName.Size = new System.Drawing.Size(33, 20);
            this.cmbInterfaceName.Visible = false;
            // 
            // textBoxPort
            // 
            this.textBoxPort.Location = new System.Drawing.Point(81, 250);
            this.textBoxPort.Name = "textBoxPort";
            this.textBoxPort.Size = new System.Drawing.Size(190, 21);
            this.textBoxPort.TabIndex = 111;
            this.textBoxPort.Text = "8000";
            // 
            // textBoxUser
            // 
            this.textBoxUser.Location = new System.Drawing.Point(80, 280);
            this.textBoxUser.Name = "textBoxUser";
            this.textBoxUser.Size = new System.Drawing.Size(190, 21);
            this.textBoxUser.TabIndex = 111;
            // 
            // textBoxPass
            // 
            this.textBoxPass.Location = new System.Drawing.Point(80, 310);
            this.textBoxPass.Name = "textBoxPass";
            this.textBoxPass.Size = new System.Drawing.Size(190, 21);
            this.textBoxPass.TabIndex = 111;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 255);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 112;
            this.label1.Text = "主机端口：";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(25, 284);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 12);
            this.label2.TabIndex = 112;
            this.label2.Text = "用户名：";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(37, 314);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 12);
            this.label3.TabIndex = 112;
            this.label3.Text = "密码：";
            // 
            // btnSave
            // 
            this.btnSave.BackColor = System.Drawing.Color.FromArgb(80, 160, 220);
            this.btnSave.ColorMouseOver = System.Drawing.Color.FromArgb(1, 146, 255);
            this.btnSave.ColorNormal = System.Drawing.Color.FromArgb(80, 160, 220);
            this.btnSave.ColorSelect = System.Drawing.Color.FromArgb(17, 118, 193);
            this.btnSave.DisplayText = "保存";
            this.btnSave.Font = new System.Drawing.Font("黑体", 9F);
            this.btnSave.Index = -1;
            this.btnSave.Location = new System.Drawing.Point(211, 350);
            this.btnSave.Margin = new System.Windows.Forms.Padding(0);
            this.btnSave.Name = "btnSave";
            this.btnSave.Selected = false;
            this.btnSave.ShowBorder = false;
            this.btnSave.Size = new System.Drawing.Size(61, 24);
            this.btnSave.TabControl = null;
            this.btnSave.TabIndex = 113;
            this.btnSave.TabPanel = null;
            this.btnSave.TextAlign = System.Drawing.StringAlignment.Center;
            this.btnSave.TextColor = System.Drawing.Color.FromArgb(217, 237, 247);
            this.btnSave.TextFont = new System.Drawing.Font("黑体", 10.5F);
            this.btnSave.TextLeft = 14;
            this.btnSave.TextTop = 6;
            this.btnSave.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // radioButtonK
            // 
            this.radioButtonK.AutoSize = true;
            this.radioButtonK.Checked = true;
            this.radioButtonK.Location = new System.Drawing.Point(81, 337);
            this.radioButtonK.Name = "radioButtonK";
            this.radioButtonK.Size = new System.Drawing.Size(47, 16);
            this.radioButtonK.TabIndex = 114;
            this.radioButtonK.TabStop = true;
            this.radioButtonK.Text = "常开";
            this.radioButtonK.UseVisualStyleBackColor = true;
            // 
            // radioButtonB
            // 
            this.radioButtonB.AutoSize = true;
            this.radioButtonB.Location = new System.Drawing.Point(154, 337);
            this.radioButtonB.Name = "radioButtonB";
            this.radioButtonB.Size = new System.Drawing.Size(47, 16);
            this.radioButtonB.TabIndex = 115;
            this.radioButtonB.Text = "常闭";
            this.radioButtonB.UseVisualStyleBackColor = true;
            // 
            // GeneralIOConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.radioButtonB);
            this.Controls.Add(this.radioButtonK);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxPass);
            this.Controls.Add(this.textBoxUser);
            this.Controls.Add(this.textBoxPort);
            this.Name = "GeneralIOConfig";
            this.Size = new System.Drawing.Size(303, 393);
            this.Controls.SetChildIndex(this.labelZuoBiao, 0);
            this.Controls.SetChildIndex(this.labelhengzuobiao, 0);
            this.Controls.SetChildIndex(this.labelgao, 0);
            this.Controls.SetChildIndex(this.labelkuan, 0);
            this.Controls.SetChildIndex(this.labelDaxiao, 0);
            this.Controls.SetChildIndex(this.labelzongzuobiao, 0);
            this.Controls.SetChildIndex(this.labelzhuang, 0);
            this.Controls.SetChildIndex(this.labelzerenminjing, 0);
            this.Controls.SetChildIndex(this.labelJiGou, 0);
            this.Controls.SetChildIndex(this.labelmap, 0);
            this.Controls.SetChildIndex(this.cmbDept, 0);
            this.Controls.SetChildIndex(this.labelAddressCode, 0);
            this.Controls.SetChildIndex(this.labelDeviceN, 0);
            this.Controls.SetChildIndex(this.labelinterfaceName, 0);
            this.Controls.SetChildIndex(this.cmbInterfaceName, 0);
            this.Controls.SetChildIndex(this.txtAddress, 0);
            this.Controls.SetChildIndex(this.txtMap, 0);
            this.Controls.SetChildIndex(this.txtOrg, 0);
            this.Controls.SetChildIndex(this.label10, 0);
            this.Controls.SetChildIndex(this.label11, 0);
            this.Controls.SetChildIndex(this.button3DInfoPoint, 0);
            this.Controls.SetChildIndex(this.txtX, 0);
            this.Controls.SetChildIndex(this.txtY, 0);
            this.Controls.SetChildIndex(this.txtH, 0);
            this.Controls.SetChildIndex(this.txtW, 0);
            this.Controls.SetChildIndex(this.textBoxVRatio, 0);
            this.Controls.SetChildIndex(this.txtDeviceName, 0);
            this.Controls.SetChildIndex(this.textBoxPort, 0);
            this.Controls.SetChildIndex(this.textBoxUser, 0);
            this.Controls.SetChildIndex(this.textBoxPass, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.btnSave, 0);
            this.Controls.SetChildIndex(this.radioButtonK, 0);
            this.Controls.SetChildIndex(this.radioButtonB, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public GeneralIOConfig()
        {
            InitializeComponent();
        }

        public GeneralIOConfig(string xml, DeviceBase db)
            : base(xml, db)
        {
            InitializeComponent();
        }

        protected override void InitData()
        {
            try
            {
                base.InitData();

                // Only when rowDevice is still null after base.InitData are the boxes loaded from
                // deviceBase. Otherwise they keep their designer defaults: port "8000", empty user
                // and password, and normally open checked.
                if (rowDevice == null)
                {
                    textBoxPort.Text = deviceBase.GetString("port");
                    textBoxUser.Text = deviceBase.GetString("user");
                    textBoxPass.Text = deviceBase.GetString("pass");

                    // Only "0" selects normally open; any other text, including an empty string,
                    // selects normally closed.
                    if (deviceBase.GetString("default") == "0")
                    {
                        radioButtonK.Checked = true;
                    }
                    else
                    {
                        radioButtonB.Checked = true;
                    }
                }
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }

        public override DataRow CreateNewDeviceRow()
        {
            try
            {
                // base.CreateNewDeviceRow fills the inherited fields, and this adds the fixed "HK"
                // in tag1 and the trimmed box texts. On any exception the error is logged and null
                // is returned.
                System.Data.DataRow row = base.CreateNewDeviceRow();

                row["tag1"] = "HK"; 
                row["tag2"] = textBoxUser.Text.Trim();
                row["tag3"] = textBoxPass.Text.Trim();
                row["tag5"] = textBoxPort.Text.Trim();
                
                // Normally open is stored as "0" and normally closed as "1", the codes GeneralIO
                // reads back from tag6 as its default state.
                if (radioButtonK.Checked)
                {
                    row["tag6"] = "0";
                }
                else
                {
                    row["tag6"] = "1";
                }

                return row;
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
                return null;
            }
        }

        public override DeviceBase EditDevice()
        {
            try
            {
                base.EditDevice();

                deviceBase.SetString("user",textBoxUser.Text.Trim());
                deviceBase.SetString("pass", textBoxPass.Text.Trim());
                deviceBase.SetString("port", textBoxPort.Text.Trim());

                if (radioButtonK.Checked)
                {
                    deviceBase.SetString("default", "0");
                    deviceBase.dataRow["tag6"] = "0";
                }
                else
                {
                    deviceBase.SetString("default", "1");
                    deviceBase.dataRow["tag6"] = "1";
                }

                // The row takes the values read back from the device, not the text boxes. So with
                // GeneralIO, a port that fails to parse leaves the previous port in both the
                // device and tag5. Save refuses such a port before it gets here.
                deviceBase.dataRow["tag2"] = deviceBase.GetString("user");
                deviceBase.dataRow["tag3"] = deviceBase.GetString("pass");
                deviceBase.dataRow["tag5"] = deviceBase.GetString("port");

                return deviceBase;
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
                return null;
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // If CheckData returns false, the dialog stays open and nothing is saved.
                if (!CheckData())
                {
                    return;
                }

                //端口须为数字，否则提示并保持对话框打开
                int iPort;
                // This only checks that the trimmed text parses as an int, so non-digits or a
                // value beyond the int range stop the save. The text itself is what gets stored.
                if (!int.TryParse(textBoxPort.Text.Trim(), out iPort))
                {
                    MessageBox.Show("主机端口必须为数字！");
                    return;
                }

                // A device without a data row is treated as new and gets a fresh row; otherwise
                // the existing device is updated and its row is taken.
                if (deviceBase.dataRow == null)
                {
                    rowDevice = CreateNewDeviceRow();
                }
                else
                {
                    rowDevice = EditDevice().dataRow;
                }

                ParentForm.DialogResult = DialogResult.OK;
                ParentForm.Close();
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }
    }
}
