/*
 * Walks one device through a host's steps: configure a new sliding-gate device in a dialog,
 * rebuild a device from the saved row, apply each command-line argument as a state change, then
 * reopen the dialog to edit it. The rebuilt device prints its description, icon path and state on
 * every DisplayUpdated. Any exception is written to the error log instead of escaping Main.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DORTATEC.Integration;

namespace DORTATEC.Example
{
    /// <summary>
    /// 示例宿主：新建设备并设置，由保存的数据行建设备，按命令行逐个改变状态，再编辑设备
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                GeneralIO device = new GeneralIO();
                device.type = "平移门";
                device.imagePath = "Image/Device/Gate_Normal.gif";
                GeneralIOConfig config = new GeneralIOConfig("地图1", device);
                // Anything but OK ends the run before config.rowDevice is read.
                if (ShowDialog(config) != DialogResult.OK)
                {
                    return;
                }

                GeneralIO saved = new GeneralIO(config.rowDevice);
                saved.DisplayUpdated += (s, e) => Console.WriteLine(saved.GetDescription() + " " + saved.imagePath + " " + saved.state1);
                foreach (string arg in args)
                {
                    // A non-numeric argument makes int.Parse throw, which stops the remaining
                    // arguments and goes to the error log.
                    saved.ChangeState(int.Parse(arg));
                }

                // A new control is built around the rebuilt device for the edit pass.
                config = new GeneralIOConfig("地图1", saved);
                if (ShowDialog(config) == DialogResult.OK)
                {
                    DataRow row = config.rowDevice;
                    Console.WriteLine(row["tag2"] + " " + row["tag3"] + " " + row["tag5"] + " " + row["tag6"]);
                }
            }
            catch (System.Exception error)
            {
                ErrorsAccess.Write(error);
            }
        }

        private static DialogResult ShowDialog(GeneralIOConfig config)
        {
            using (Form form = new Form())
            {
                form.Text = "设备设置";
                form.ClientSize = config.Size;
                form.Controls.Add(config);
                return form.ShowDialog();
            }
        }
    }
}
