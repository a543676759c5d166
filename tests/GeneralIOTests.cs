/*
 * xUnit tests that drive GeneralIO and GeneralIOConfig the way a host does. A local HttpListener
 * records each requested path and answers with a 3-pixel GIF. The constructor points PublicMessage
 * at it, so icon URLs built by devices reach it. Helpers build sample rows, show the control in a
 * guarded modal form, press Save by reflection, and close the message box a failed save opens.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace DORTATEC.Integration.Tests
{
    /// <summary>
    /// GeneralIO and GeneralIOConfig as a host uses them. A local HttpListener stands in for the web station.
    /// </summary>
    public class GeneralIOTests : IDisposable
    {
        private readonly HttpListener m_listener = new HttpListener();
        private readonly List<string> m_requests = new List<string>();

        public GeneralIOTests()
        {
            // Port 0 lets the OS pick a free port, which is released so HttpListener can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            // These fields are static, so the values hold for every later device and test in the
            // process.
            PublicMessage.g_ststrWebStationIP = "127.0.0.1";
            PublicMessage.g_ststrWebStationPort = port.ToString();
            PublicMessage.g_ststrWebStationName = "Station";
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_listener.Start();
            // Only one request is awaited here; Serve re-arms for each following one.
            m_listener.BeginGetContext(Serve, null);
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        private void Serve(IAsyncResult result)
        {
            try
            {
                // After Dispose closes the listener, EndGetContext throws; the two catches below
                // end the callback quietly.
                HttpListenerContext context = m_listener.EndGetContext(result);
                // Re-arming before answering lets the next request be accepted while this one is
                // served.
                m_listener.BeginGetContext(Serve, null);
                // Callbacks run on pool threads, so the shared list is locked.
                lock (m_requests)
                {
                    m_requests.Add(context.Request.Url.AbsolutePath);
                }
                // Every path gets the same 3-pixel image, which tells a downloaded icon apart from
                // the 1- and 2-pixel local files.
                byte[] data = ImageBytes(3);
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            catch (HttpListenerException)
            {
            }
        }

        private static byte[] ImageBytes(int size)
        {
            using (Bitmap bitmap = new Bitmap(size, size))
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Gif);
                return stream.ToArray();
            }
        }

        private static DataRow NewRow(string name, string imagePath)
        {
            // Creating the row through CreateNewDeviceRow gives it exactly the columns the config
            // control writes, including the tags.
            DataRow row = new GeneralIOConfig("", new GeneralIO()).CreateNewDeviceRow();
            row["DeviceName"] = name;
            // AddressCode joins IP and channel with a comma; the first test expects them split
            // into m_strIP and m_iChannel.
            row["AddressCode"] = "192.168.1.64,2";
            row["Type"] = "平移门";
            row["ImagePath"] = imagePath;
            row["tag2"] = "user1";
            row["tag3"] = "pass1";
            // The first test reads tag2, tag3, tag5 and tag6 back through GetString as user, pass,
            // port and default.
            row["tag5"] = "8001";
            row["tag6"] = "1";
            return row;
        }

        /// <summary>
        /// Shows the control in a dialog as the host does, runs onShown once it is up, and returns the dialog's result; a dialog still open after 10 s is closed.
        /// </summary>
        private static DialogResult ShowDialog(GeneralIOConfig config, Action<Form> onShown)
        {
            using (Form form = new Form())
            {
                form.ClientSize = config.Size;
                form.Controls.Add(config);
                form.Shown += (s, e) => onShown(form);
                // A WinForms Timer ticks on the dialog's own message loop, so it can close the
                // form while ShowDialog is still running.
                Timer guard = new Timer { Interval = 10000 };
                guard.Tick += (s, e) => form.Close();
                guard.Start();
                DialogResult result = form.ShowDialog();
                guard.Dispose();
                return result;
            }
        }

        private static void ClickSave(GeneralIOConfig config)
        {
            // OnClick is protected on Control, so reflection invokes it on the child named btnSave
            // to act as a click without real input.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(config.Controls["btnSave"], new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Closes the message box that the next Save shows over the dialog.
        /// </summary>
        private static void CloseMessageSoon(Form form)
        {
            // 300 ms gives the next ClickSave time to open its modal message box; the tick then
            // runs in that box's message loop.
            Timer timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                foreach (Form open in Application.OpenForms)
                {
                    // The first open form other than the dialog is taken as the message box.
                    if (open != form)
                    {
                        open.Close();
                        break;
                    }
                }
            };
            timer.Start();
        }

        private static string ReadLog(string strFile)
        {
            string strPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", strFile);
            return File.Exists(strPath) ? File.ReadAllText(strPath) : "";
        }

        [Fact]
        public void DeviceReadsItsSettingsFromTheRow()
        {
            GeneralIO device = new GeneralIO(NewRow("门1", "Image/Device/Gate_Normal.gif"));

            Assert.Equal(new[] { "192.168.1.64", "2", "user1", "pass1", "8001", "1" },
                new[] { device.m_strIP, device.m_iChannel.ToString(), device.GetString("user"), device.GetString("pass"), device.GetString("port"), device.GetString("default") });

            DataRow row = NewRow("门2", "Image/Device/Gate_Normal.gif");
            row["tag5"] = "abc";
            // A non-numeric tag5 is expected to give port 8000 rather than an error.
            Assert.Equal("8000", new GeneralIO(row).GetString("port"));
        }

        [Fact]
        public void SetStringKeepsValuesAndLogsABadPort()
        {
            GeneralIO device = new GeneralIO();
            device.SetString("user", "u2");
            device.SetString("pass", "p2");
            device.SetString("port", "9001");
            device.SetString("default", "1");
            Assert.Equal(new[] { "u2", "p2", "9001", "1" }, new[] { device.GetString("user"), device.GetString("pass"), device.GetString("port"), device.GetString("default") });

            // Errors.log accumulates across tests, so only text written after this point is
            // checked.
            int before = ReadLog("Errors.log").Length;
            // A bad port is expected to keep the previous value and log a FormatException.
            device.SetString("port", "x");
            Assert.Equal("9001", device.GetString("port"));
            Assert.Contains("FormatException", ReadLog("Errors.log").Substring(before));
        }

        [Fact]
        public void ChangeStateSwapsTheIconAndLogsFromTheSecondState()
        {
            string strDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image", "My_Icons");
            Directory.CreateDirectory(strDir);
            // Local files come before the web station, so widths 1 and 2 prove the icon was read
            // from disk.
            File.WriteAllBytes(Path.Combine(strDir, "Gate_Normal.gif"), ImageBytes(1));
            File.WriteAllBytes(Path.Combine(strDir, "Gate_Alarm.gif"), ImageBytes(2));
            // A unique name lets the log checks find only this test's lines.
            string strName = "门" + Guid.NewGuid().ToString("N");
            DataRow row = NewRow(strName, "Image/My_Icons/Gate_Normal.gif");
            // With tag6 0, state 1 gives the Alarm icon and 开; the barrier below, with tag6 1,
            // gets the Alarm icon on state 0 instead.
            row["tag6"] = "0";
            GeneralIO device = new GeneralIO(row);
            int updates = 0;
            device.DisplayUpdated += (s, e) => updates++;

            device.ChangeState(1);
            Assert.Equal("Image/My_Icons/Gate_Alarm.gif", device.imagePath);
            Assert.EndsWith("/Station/Image/My_Icons/Gate_Alarm.gif", device.imageURL);
            Assert.Equal(2, device.image.Width);
            Assert.Equal("开", device.state1);
            Assert.Equal(1, updates);
            // The first state change is expected not to be written to Data.log.
            Assert.DoesNotContain(strName, ReadLog("Data.log"));

            device.ChangeState(0);
            // Repeating state 0 raises no further update: updates goes from 1 to 2, not 3.
            device.ChangeState(0);
            Assert.Equal("Image/My_Icons/Gate_Normal.gif", device.imagePath);
            Assert.Equal(1, device.image.Width);
            Assert.Equal(2, updates);
            // Expected line: type 实时信息, code 110, state text, then name and address in brackets.
            Assert.Contains("实时信息 110 关-【" + strName + " 】【192.168.1.64,2】", ReadLog("Data.log"));
            // Exactly one line names the device, so the repeated 0 logged nothing.
            Assert.Single(ReadLog("Data.log").Split('\n'), line => line.Contains(strName));

            row["Type"] = "道闸";
            row["tag6"] = "1";
            GeneralIO barrier = new GeneralIO(row);
            barrier.DisplayUpdated += (s, e) => updates++;
            barrier.ChangeState(1);
            Assert.Equal("升", barrier.state1);
            barrier.ChangeState(0);
            barrier.ChangeState(0);
            Assert.Equal("Image/My_Icons/Gate_Alarm.gif", barrier.imagePath);
            Assert.Equal("降", barrier.state1);
            // Two updates come from the gate and two from the barrier, for 4 in total.
            Assert.Equal(4, updates);
            Assert.Contains("降-【" + strName, ReadLog("Data.log"));
        }

        [Fact]
        public void WithoutALocalFileTheIconsComeFromTheWebStation()
        {
            DataRow row = NewRow("灯1", "Image/Remote/Lamp_Normal.gif");
            // Other names a thumbnail that is fetched from Image/Project/ThumbImage on the
            // station.
            row["Other"] = "thumb.gif";
            GeneralIO device = new GeneralIO(row);

            // No local file exists at this path, so width 3 means the listener served the icon.
            Assert.Equal(3, device.image.Width);
            Assert.Contains("/Station/Image/Remote/Lamp_Normal.gif", m_requests);
            Assert.Contains("/Station/Image/Project/ThumbImage/thumb.gif", m_requests);
        }

        [Fact]
        public void SavingANewDeviceGivesItsRow()
        {
            GeneralIO device = new GeneralIO();
            device.type = "平移门";
            device.imagePath = "Image/Device/Gate_Normal.gif";
            GeneralIOConfig config = new GeneralIOConfig("地图1", device);
            bool stayedOpen = false;

            DialogResult result = ShowDialog(config, form =>
            {
                // The closer is armed first because this Save has empty required fields and so
                // shows a message and keeps the dialog open.
                CloseMessageSoon(form);
                ClickSave(config);
                // Checked right after the click: the dialog is still visible and no row has been
                // saved.
                stayedOpen = form.Visible && config.rowDevice == null;

                config.Controls["txtDeviceName"].Text = "门1";
                config.Controls["txtAddress"].Text = "192.168.1.64,2";
                config.Controls["textBoxUser"].Text = "user1";
                config.Controls["textBoxPass"].Text = "pass1";
                config.Controls["textBoxPort"].Text = "8001";
                ((RadioButton)config.Controls["radioButtonB"]).Checked = true;
                // With the fields filled, this Save is expected to close the dialog with OK and
                // set rowDevice.
                ClickSave(config);
            });

            Assert.True(stayedOpen);
            Assert.Equal(DialogResult.OK, result);
            DataRow row = config.rowDevice;
            // tag1 is expected to get a fixed value the test never sets, and radioButtonB gives
            // tag6 1.
            Assert.Equal(new[] { "门1", "192.168.1.64,2", "地图1", "平移门", "Image/Device/Gate_Normal.gif", "HK", "user1", "pass1", "8001", "1" },
                new[] { "DeviceName", "AddressCode", "Map", "Type", "ImagePath", "tag1", "tag2", "tag3", "tag5", "tag6" }.Select(c => row[c].ToString()));
        }

        [Fact]
        public void SavingAnExistingDeviceUpdatesItAndItsRow()
        {
            DataRow row = NewRow("门1", "Image/Device/Gate_Normal.gif");
            // A map other than the constructor's 地图1 shows the row's value wins for an existing
            // device.
            row["Map"] = "地图2";
            GeneralIO device = new GeneralIO(row);
            GeneralIOConfig config = new GeneralIOConfig("地图1", device);
            string[] shown = null;
            bool stayedOpen = false;

            DialogResult result = ShowDialog(config, form =>
            {
                // Captured before any edit, so these are the values filled on load.
                shown = new[] { "txtDeviceName", "txtMap", "textBoxUser", "textBoxPass", "textBoxPort" }.Select(n => config.Controls[n].Text)
                    .Concat(new[] { ((RadioButton)config.Controls["radioButtonB"]).Checked.ToString() }).ToArray();
                config.Controls["txtDeviceName"].Text = "门2";
                // 90x is not a number, so this Save must fail and leave the dialog open.
                config.Controls["textBoxPort"].Text = "90x";
                CloseMessageSoon(form);
                ClickSave(config);
                stayedOpen = form.Visible && config.rowDevice == null;

                config.Controls["textBoxPort"].Text = "9000";
                ((RadioButton)config.Controls["radioButtonK"]).Checked = true;
                ClickSave(config);
            });

            Assert.Equal(new[] { "门1", "地图2", "user1", "pass1", "8001", "True" }, shown);
            Assert.True(stayedOpen);
            Assert.Equal(DialogResult.OK, result);
            // Saving an existing device writes into its own row rather than creating a new one.
            Assert.Same(row, config.rowDevice);
            Assert.Equal("门2", device.deviceName);
            // radioButtonK gives default 0.
            Assert.Equal(new[] { "9000", "0" }, new[] { device.GetString("port"), device.GetString("default") });
            Assert.Equal(new[] { "门2", "9000", "0" }, new[] { row["DeviceName"].ToString(), row["tag5"].ToString(), row["tag6"].ToString() });
        }
    }
}
