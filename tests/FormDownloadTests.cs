/*
 * Every control access goes through OnUi, because WinForms controls may only be touched from the
 * thread that created them, and the test thread is not that thread. Message boxes and the
 * open-file dialog are found, filled and closed through private members of the WinForms
 * implementation. WaitFor polls for results that the form produces asynchronously, such as the end
 * of a download.
 */
namespace Download.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Xunit;

    // Each test runs Form_Download on a UI thread of its own, with the stand-in reader under pcscd,
    // and reaches its private handlers and controls by reflection.
    public sealed class FormDownloadTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
        /// <summary>
        /// Two sixteen-byte payloads, 0x00 to 0x0F and 0xA0 to 0xAF, so the bytes of each record
        /// can be told apart in flash.
        /// </summary>
        private readonly byte[] firstRecord = Enumerable.Range(0, 16).Select(i => (byte)i).ToArray();
        private readonly byte[] secondRecord = Enumerable.Range(0xA0, 16).Select(i => (byte)i).ToArray();
        private readonly Thread ui;
        private Form_Download form;

        public FormDownloadTests()
        {
            // The reader must be running before any test uses it.
            StandIn.Run("start");
            ManualResetEvent shown = new ManualResetEvent(false);
            ui = new Thread(() =>
            {
                // The form is created on the UI thread itself, because a control belongs to the
                // thread that creates it. The constructor blocks for up to 30 s until the form is
                // shown.
                form = new Form_Download();
                form.Shown += (sender, e) => shown.Set();
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.WaitOne(30000));
        }

        public void Dispose()
        {
            // Closing through Invoke ends Application.Run, which lets the thread finish so Join
            // returns.
            form.Invoke(new Action(form.Close));
            ui.Join();
        }

        [Fact]
        public void SearchListsTheStandInReader()
        {
            Click("button_Search_Click");
            Assert.Contains(">> Find 1 readers!\r\n>> " + StandIn.Reader + "\r\n", Display());
            Assert.Equal(StandIn.Reader, OnUi(() => Get<ComboBox>("comboBox_Readers").SelectedItem));
            Assert.True(OnUi(() => Get<Button>("button_Switch").Enabled));
        }

        [Fact]
        public void SearchWarnsWithNoReaderAndFailsWithNoPcscService()
        {
            // Unplug keeps pcscd running, so listing succeeds with no readers and the form warns;
            // stop removes the service, so listing fails.
            StandIn.Run("unplug");
            Click("button_Search_Click");
            Assert.EndsWith(">> warning: Not find any reader!\r\n", Display());
            StandIn.Run("stop");
            Click("button_Search_Click");
            Assert.EndsWith(">> error!!\r\n", Display());
            Assert.False(OnUi(() => Get<Button>("button_Switch").Enabled));
        }

        [Fact]
        public void ConnectThenDisconnect()
        {
            Connect();
            Assert.True(OnUi(() => Get<Button>("button_LoadFile").Enabled && Get<CheckBox>("checkBox_LockPath").Enabled && Get<Button>("button_Download").Enabled));
            Click("button_Switch_Click");
            Assert.EndsWith(StandIn.Reader + " disconnect success !\r\n", Display());
            Assert.Equal("Connect", OnUi(() => Get<Button>("button_Switch").Text));
            Assert.False(OnUi(() => Get<Button>("button_Download").Enabled));
        }

        [Fact]
        public void LoadFilePutsTheChosenPathInThePathBox()
        {
            string path = WriteHex(Record(0x0000, 0x00, firstRecord));
            // BeginInvoke is used because the handler shows a modal dialog, and a blocking call
            // would not return until the dialog closes. The test then types into the dialog's file
            // name box and presses its open button through private fields.
            form.BeginInvoke(new Action(() => Invoke("button_LoadFile_Click")));
            OpenFileDialog dialog = Get<OpenFileDialog>("openLoadFileDialog");
            ComboBox fileName = (ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(dialog);
            WaitFor(() => OnUi(() => fileName.Visible));
            OnUi(() => fileName.Text = path);
            OnUi(() => ((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(dialog)).PerformClick());
            WaitFor(() => OnUi(() => Get<TextBox>("textBox_Path").Text) == path);
        }

        [Fact]
        public void DownloadProgramsTheHexFileIntoTheReader()
        {
            Connect();
            // The type 04 record sets the upper address word to 0x0800. The three data records
            // follow each other from 0x07F0 and add up to 16 + 16 + 8 = 40 bytes, which flash.bin
            // must hold in that order at offset 0x07F0.
            Download(WriteHex(Record(0x0000, 0x04, 0x08, 0x00), Record(0x07F0, 0x00, firstRecord), Record(0x0800, 0x00, secondRecord), Record(0x0810, 0x00, firstRecord.Take(8).ToArray())));
            Assert.Equal("Download Success!!!", CloseMessageBox());
            WaitFor(() => Display().EndsWith(StandIn.Reader + " disconnect success !\r\n"));
            Assert.Contains(">> Auth success\r\n", Display());
            Assert.Equal("Stand-in Bootloader 1.0", OnUi(() => Get<Label>("label_VersionValue").Text));
            byte[] flash = File.ReadAllBytes(Path.Combine(StandIn.Stubs, "run", "flash.bin"));
            Assert.Equal(firstRecord.Concat(secondRecord).Concat(firstRecord.Take(8)), flash.Skip(0x07F0).Take(40));
        }

        [Fact]
        public void DownloadEndsInErrorForAWrongChecksumAnUnreadableFileOrAFailedTransfer()
        {
            Connect();
            // Substring(0, 41) keeps the colon and the 40 hex digits of count, address, type and
            // data. It drops the correct checksum 70 (0x18 + 0xA78 = 0xA90, and the negation of
            // 0x90 is 0x70) and puts 00 in its place.
            Download(WriteHex(Record(0x07F0, 0x00, firstRecord), Record(0x0800, 0x00, secondRecord).Substring(0, 41) + "00\r\n"));
            Assert.Equal("Error", CloseMessageBox());
            // After an error, the form must enable Switch and Download again before the next
            // download can start.
            WaitFor(() => OnUi(() => Get<Button>("button_Switch").Enabled && Get<Button>("button_Download").Enabled));
            // A fresh GUID name that was never written, so the file cannot be read.
            Download(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hex"));
            Assert.Equal("Error", CloseMessageBox());
            WaitFor(() => OnUi(() => Get<Button>("button_Switch").Enabled && Get<Button>("button_Download").Enabled));
            // Unplugs the reader as soon as the state label shows the erase step, so a transfer
            // fails in the middle of the download. The download error box is expected first and
            // the reader-loss box second.
            OnUi(() => Get<Label>("label_State").TextChanged += (sender, e) =>
            {
                if (((Label)sender).Text == "Erase......")
                {
                    StandIn.Run("unplug");
                }
            });
            Download(WriteHex(Record(0x07F0, 0x00, firstRecord)));
            Assert.Equal("Error", CloseMessageBox());
            Assert.Equal("Error: loss reader " + StandIn.Reader, CloseMessageBox());
        }

        [Fact]
        public void ReaderLossWatchResetsTheControlsAlsoAfterADownload()
        {
            Connect();
            // A successful download ends with an automatic disconnect. Watching for a lost reader
            // must still work after connecting again.
            Download(WriteHex(Record(0x07F0, 0x00, firstRecord)));
            Assert.Equal("Download Success!!!", CloseMessageBox());
            WaitFor(() => Display().EndsWith(" disconnect success !\r\n"));
            Connect();
            StandIn.Run("unplug");
            Assert.Equal("Error: loss reader " + StandIn.Reader, CloseMessageBox());
            Assert.EndsWith(StandIn.Reader + " disconnect!\r\n", Display());
            Assert.True(OnUi(() => Get<Button>("button_Search").Enabled));
            Assert.False(OnUi(() => Get<Button>("button_Switch").Enabled || Get<Button>("button_Download").Enabled));
        }

        [Fact]
        public void LockPathDisablesAndEnablesLoadFile()
        {
            OnUi(() => Get<CheckBox>("checkBox_LockPath").Checked = true);
            Assert.False(OnUi(() => Get<Button>("button_LoadFile").Enabled));
            Assert.EndsWith(">> locked path\r\n", Display());
            OnUi(() => Get<CheckBox>("checkBox_LockPath").Checked = false);
            Assert.True(OnUi(() => Get<Button>("button_LoadFile").Enabled));
            Assert.EndsWith(">> unlocked path\r\n", Display());
        }

        [Fact]
        public void ClearEmptiesTheDisplay()
        {
            Click("button_Search_Click");
            Click("button_Clear_Click");
            Assert.Equal("", Display());
        }

        private void Connect()
        {
            // Search fills in and selects the reader, which Switch then connects.
            Click("button_Search_Click");
            Click("button_Switch_Click");
            Assert.EndsWith(StandIn.Reader + " connect success !\r\n", Display());
        }

        private void Download(string path)
        {
            // The download handler takes its file from the dialog's FileName, so setting it here
            // means the dialog is never shown.
            OnUi(() => Get<OpenFileDialog>("openLoadFileDialog").FileName = path);
            Click("button_Download_Click");
        }

        private static string Record(int address, int type, params byte[] data)
        {
            // Builds an Intel HEX record: count, big-endian 16-bit address, type and data, then a
            // checksum that makes all the bytes sum to zero mod 256. Record(0, 0x01) gives
            // ":00000001FF\r\n", the end-of-file record, because 0x01 + 0xFF = 0x100.
            byte[] record = new byte[] { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type }.Concat(data).ToArray();
            return ":" + BitConverter.ToString(record).Replace("-", "") + ((byte)-record.Sum(b => b)).ToString("X2") + "\r\n";
        }

        private static string WriteHex(params string[] records)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hex");
            // Every file gets the end-of-file record after the given records.
            File.WriteAllText(path, string.Concat(records) + Record(0, 0x01), Encoding.ASCII);
            return path;
        }

        private string CloseMessageBox()
        {
            Form box = null;
            // Message boxes are separate forms. They are found by type name among the open forms
            // and read through a private text field. Each call closes one box, so a test that
            // expects two boxes calls this twice.
            WaitFor(() => (box = OnUi(() => Application.OpenForms.Cast<Form>().FirstOrDefault(open => open.GetType().Name == "MessageBoxForm"))) != null);
            string text = (string)box.GetType().GetField("msgbox_text", Private).GetValue(box);
            box.Invoke(new Action(box.Close));
            return text;
        }

        private void Click(string handler)
        {
            OnUi(() => Invoke(handler));
        }

        private object Invoke(string handler)
        {
            // Handlers get a null sender and empty event args. This must run on the UI thread,
            // which Click arranges.
            return typeof(Form_Download).GetMethod(handler, Private).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        private T Get<T>(string field)
        {
            return (T)typeof(Form_Download).GetField(field, Private).GetValue(form);
        }

        private string Display()
        {
            return OnUi(() => Get<RichTextBox>("richTextBox_Display").Text);
        }

        private T OnUi<T>(Func<T> read)
        {
            // Invoke runs the delegate on the form's thread, waits for it and hands back its
            // result.
            return (T)form.Invoke(read);
        }

        private void OnUi(Action action)
        {
            form.Invoke(action);
        }

        private static void WaitFor(Func<bool> condition)
        {
            // Polls every 100 ms up to 300 times, about 30 s, then asserts one last time, so a
            // condition met right at the end still passes.
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(condition());
        }
    }
}
