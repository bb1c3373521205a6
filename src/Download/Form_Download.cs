/*
 * Runs a desktop tool that finds smart-card readers over PC/SC through ModWinsCard, connects to
 * one, and writes an Intel HEX firmware image to it. Button handlers on the UI thread manage the
 * connection, and two worker threads do the rest: one polls the reader list to notice when the
 * connected reader disappears, and one runs the download. The download parses the file,
 * authenticates both sides with a random challenge, erases flash pages, sends each HEX record,
 * then sets a flag and starts the application. Every command goes through pcscTransfer as a framed
 * packet with an XOR checksum. Worker threads change controls only through UiAccess, and the
 * RunScriptThread and IsConnect flags coordinate the threads and the handlers.
 */
namespace Download
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;
    using System.Threading;
    using System.IO;
    using System.Resources;
    using System.Security.Cryptography;
    using ModeWinsCardNameSpace;
    using System.Globalization;

    public class Form_Download : Form
    {
        public string[] readerList;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Command bytes that pcscTransfer writes as the first byte of each packet. The download
        /// sends them in this order: version, ID, reader auth, tool auth, clear flag, one erase per
        /// page, one program per HEX record, set flag, run application.
        /// </summary>
        private const byte cmd_getVersion = 0x01;
        private const byte cmd_getID = 0x02;
        private const byte cmd_authReader = 0x11;
        private const byte cmd_authTool = 0x12;
        private const byte cmd_clearFlag = 0x13;
        private const byte cmd_setFlag = 0x14;
        private const byte cmd_disableProtect = 0x07;
        private const byte cmd_enableProtect = 0x08;
        private const byte cmd_erasePage = 0x15;
        private const byte cmd_programCode = 0x16;
        private const byte cmd_runApp = 0x17;
        /// <summary>
        /// Created on each successful connect and aborted on disconnect or in Dispose.
        /// </summary>
        Thread SearchReaderThread;
        /// <summary>
        /// Created on each Download click; its thread function receives the HEX file path as its
        /// argument.
        /// </summary>
        Thread scriptThread;
        public ModWinsCard pcscReader = new ModWinsCard();
        /// <summary>
        /// Set by the Download click before the worker starts and cleared in the worker's finally
        /// block; while it is true, the polling thread skips its reader check.
        /// </summary>
        private bool RunScriptThread;
        /// <summary>
        /// Loop condition for the polling thread; cleared when the reader is lost or the user
        /// disconnects.
        /// </summary>
        private bool runSerchThread = true;
        /// <summary>
        /// Name of the connected reader, used in disconnect messages and cleared after a successful
        /// disconnect.
        /// </summary>
        private string readerName;
        /// <summary>
        /// Source of the 16-byte challenge sent to the reader during authentication.
        /// </summary>
        private RandomNumberGenerator PCRand = RandomNumberGenerator.Create();
        /// <summary>
        /// The bytes of this string, taken with Encoding.Default, are the key passed to ModCryto
        /// for both the decrypt and the encrypt step of authentication.
        /// </summary>
        private string keyAuth = "AUTH_KEY_16BYTES";
        /// <summary>
        /// Built in InitializeTool so that UiAccess can re-invoke itself on the UI thread when a
        /// worker thread calls it.
        /// </summary>
        private UiDelegete uiInvoke;
        /// <summary>
        /// Each value selects one branch of the switch in UiAccess; the Value members set a
        /// control's text or number, and the State members set its Enabled flag from a boolean
        /// argument.
        /// </summary>
        private enum UiInvokeID
        {
            MsgDisplay = 0,
            MsgClear,
            ReadersValue,
            ReadersClear,
            ReadersState,
            SwitchValue,
            SwitchState,
            SerachState ,
            LockPathState,
            LoadFileState,
            DownLoadState,
            FilePathValue,
            ReaderIDValue,
            ReaderIDState,
            BootloaderVersionValue,
            BootloaderVersionState,
            FirmwareClassValue,
            FirmwareClassState,
            FirmwareSizeValue ,
            FirmwareSizeState,
            LoadState,
            ProgressBarValue,
            ProgressBarMax
        }
        private delegate void UiDelegete(object inData, UiInvokeID msgNum);
        private uint hReaderContext = 0;
        private uint pcchReaders = 0;
        /// <summary>
        /// True between a successful connect and a successful disconnect or a lost reader; the
        /// download's finally block reads it to decide whether to re-enable the controls.
        /// </summary>
        private bool IsConnect = false;
        private string connectReader;
        private enum loadState
        {
            unauth = 0,
            authReader,
            authTool,
            clearFlag,
            disableProtect,
            erase,
            program,
            enableProtect,
            setFlag,
            resetReader
        }
        private loadState downloadState = loadState.unauth;
        /// <summary>
        /// Kept as a field so that its FileName survives between clicks; the Download button starts
        /// the worker with this path, which is why a locked path keeps reusing the last chosen
        /// file.
        /// </summary>
        private OpenFileDialog openLoadFileDialog = new OpenFileDialog();

        /// <summary>
        /// InitializeComponent must run first because the handlers and UiAccess touch the controls
        /// it creates, and InitializeTool must run before any worker thread calls UiAccess.
        /// </summary>
        public Form_Download()
        {
            InitializeComponent();
            InitializeTool();
        }

        public void Form_Load(object sender, EventArgs e)
        {

        }

        private void InitializeTool()
        {
            uiInvoke = new UiDelegete(UiAccess);
        }
        /// <summary>
        /// Wakes once per second while runSerchThread is true and asks ModWinsCard for the reader
        /// list, treating a return of 0 as success. If the connected reader's name is missing from
        /// a successful list, it aborts any running download, resets the controls to the
        /// disconnected state, clears IsConnect, stops its own loop and shows an error box. A
        /// non-zero return only logs a message, and polling continues. Any exception ends the
        /// thread without a message.
        /// </summary>
        private void serchThreadFun(object reader)
        {
            bool newReader = false;
            int state = 0;
            string[] cardname = null;

            try
            {
                while (runSerchThread)
                {
                    Thread.Sleep(1000);
                    // The check is skipped while a download is running, so a download is never
                    // aborted by this thread in the middle of its transfers.
                    if (!RunScriptThread)
                    {
                        state = pcscReader.MGetSCardListReaders(ref cardname);
                        if (state == 0)
                        {
                            // Assume the reader is gone until an exact, case-sensitive name match
                            // clears the flag.
                            newReader = true;

                            if (cardname.Length > 0)
                            {
                                for (int i = 0; i < cardname.Length; i++)
                                {
                                    if (string.Compare((string)reader, cardname[i]) == 0)
                                    {
                                        newReader = false;
                                        break;
                                    }
                                }
                            }
                            if (newReader == true)
                            {
                                if (scriptThread != null && scriptThread.IsAlive)
                                {
                                    scriptThread.Abort();
                                }
                                UiAccess((string)reader + " disconnect!", UiInvokeID.MsgDisplay);
                                UiAccess(true, UiInvokeID.SerachState);
                                IsConnect = false;
                                UiAccess("Connect", UiInvokeID.SwitchValue);
                                UiAccess(false, UiInvokeID.SwitchState);
                                UiAccess(null, UiInvokeID.ReadersClear);
                                UiAccess(true, UiInvokeID.ReadersState);
                                UiAccess(false, UiInvokeID.LockPathState);
                                if (checkBox_LockPath.Checked == false)
                                {
                                    UiAccess(false, UiInvokeID.LoadFileState);
                                }
                                UiAccess(false, UiInvokeID.DownLoadState);
                                // Ends the while loop after this pass, so the loss is reported
                                // only once.
                                runSerchThread = false;

                                MessageBox.Show("Error: loss reader " + (string)reader);
                            }
                        }
                        else
                        {
                            UiAccess("loss reader", UiInvokeID.MsgDisplay);
                        }
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Runs on its own thread with the HEX file path and makes two passes over the text: the
        /// first finds the address range and record count, and the second sends every record.
        /// Between the passes it authenticates and erases pages. Any non-zero status shows a
        /// message box and returns, and the finally block then restores the controls.
        /// </summary>
        private void scriptThreadFun(object path)
        {
            byte[] pucRecvBuffer = new byte[2048];
            UInt16 cmdLen = 0, rxLen = 0;
            byte status = 0;
            UInt32 min_address = 0xFFFFFFFF, max_address = 0;
            UInt32 linear_address = 0;
            UInt32 total_bytes = 0;
            UInt32 top_page = 0, down_page = 0, total_page = 0;
            int linenumber = 0;
            try
            {
                //1 open the file
                string str = File.ReadAllText((string)path);
                //2 analysis the file size
                for (int index = 0; index < str.Length;)
                {
                    // Jumps to the next record start, so the line breaks between records are never
                    // parsed.
                    index = str.IndexOf(':', index);
                    // The two hex digits after the colon are the record's data byte count.
                    string count_temp = str.Substring(index + 1, 2);
                    byte size = byte.Parse(count_temp, NumberStyles.HexNumber);
                    // The record type follows the colon (1 character), the count (2) and the
                    // 16-bit address (4), so it starts 7 characters past the colon.
                    string recordType = str.Substring(index + 1 + 6, 2);
                    //swith file_line
                    string sLine = str.Substring(index, size * 2 + 1 + 10 + 2);
                    // Type 04 carries the upper 16 bits of the address for the records that
                    // follow. For example, "0800" gives 0x08000000, which replaces the high half
                    // of linear_address and keeps its low half.
                    if (recordType.Equals("04"))
                    {
                        string linear = str.Substring(index + 1 + 8, 4);
                        UInt32 address_temp = UInt32.Parse(linear, NumberStyles.HexNumber);
                        linear_address &= 0x0000FFFF;// clean the high-bytes;
                        address_temp <<= 16;//insert the high-bytes;
                        linear_address |= address_temp & 0xFFFF0000;
                    }
                    else if (recordType.Equals("00"))
                    {
                        // Type 00 is data: the four hex digits after the count are the record's
                        // low 16-bit address, and they replace the low half of linear_address.
                        string sTemp = str.Substring(index + 3, 4);
                        UInt32 bTemp = UInt32.Parse(sTemp, NumberStyles.HexNumber);
                        linear_address &= 0xFFFF0000;
                        linear_address |= bTemp;
                        if (linear_address < min_address)
                        {
                            min_address = linear_address;
                        }

                        // After adding the count, linear_address points one past the record's last
                        // byte. For example, 16 bytes at 0x0100 give 0x0110, so max_address
                        // becomes 0x010F.
                        linear_address += size;
                        if (linear_address > max_address + 1)
                        {
                            max_address = linear_address - 1;
                        }
                    }
                    // The stride is the colon, 10 characters of count, address, type and checksum,
                    // two digits per data byte, and 2 characters for the line break. For example,
                    // a 16-byte record spans 45 characters. The stride assumes every record is
                    // followed by exactly two line-break characters.
                    index = index + size * 2 + 1 + 10 + 2;
                    linenumber++;
                }
                // Pages are 2048 bytes. For example, min 0x0000 and max 0x17FF give 6144 bytes,
                // pages 0 to 2, and total_page 3.
                total_bytes = max_address - min_address + 1;
                top_page = min_address / 2048;
                down_page = max_address / 2048;
                total_page = down_page - top_page + 1;

                UiAccess(total_bytes.ToString() + " bytes", UiInvokeID.FirmwareSizeValue);
                UiAccess("Hex", UiInvokeID.FirmwareClassValue);
                UiAccess("download file information:", UiInvokeID.MsgDisplay);
                UiAccess("size: " + total_bytes.ToString() + " bytes", UiInvokeID.MsgDisplay);
                UiAccess("address: " + min_address.ToString() + " to " + max_address.ToString(), UiInvokeID.MsgDisplay);
                UiAccess("page: " + total_page.ToString(), UiInvokeID.MsgDisplay);
                UiAccess("page number: No." + top_page.ToString() + " to No." + down_page.ToString(), UiInvokeID.MsgDisplay);

                //2 get version
                pcscTransfer(cmd_getVersion, null, 0, out status, out pucRecvBuffer, out rxLen);
                // When the transfer itself fails, pcscTransfer leaves status at 0xFF, so this
                // check also covers a transport failure.
                if (status != 0)
                {
                    MessageBox.Show("Error");
                    return;
                }

                // Decodes the whole response payload as ASCII text for the version label.
                UiAccess(Encoding.ASCII.GetString(pucRecvBuffer), UiInvokeID.BootloaderVersionValue);


                //3 get reader id
                pcscTransfer(cmd_getID, null, 0, out status, out pucRecvBuffer, out rxLen);
                if (status != 0)
                {
                    MessageBox.Show("Error");
                    return;
                }

                // The ID bytes become a hex string, and the loop below inserts a space after every
                // two characters, so "A1B2" is shown as "A1 B2 ".
                string s = pcscReader.ByteArrayToString(ref pucRecvBuffer, (uint)pucRecvBuffer.Length);
                string ss = null;
                for (int i = 0; i < s.Length; i += 2)
                {
                    ss = ss + s.Substring(i, 2) + " ";
                }
                UiAccess(ss, UiInvokeID.ReaderIDValue);

                //4 auth reader
                byte[] randA = new byte[16];
                // A fresh 16-byte random challenge is sent to the reader on each download.
                PCRand.GetBytes(randA);
                pcscTransfer(cmd_authReader, randA, (UInt16)randA.Length, out status, out pucRecvBuffer, out rxLen);
                if (status != 0)
                {
                    MessageBox.Show("Error");
                    return;
                }

                byte[] aesKey = System.Text.Encoding.Default.GetBytes(keyAuth);
                // The reader must return the challenge encrypted under the shared key in its first
                // 16 bytes; decrypting those bytes here and comparing them with randA shows that
                // the reader holds the key.
                byte[] encB = ModCryto.aes_ECB(ModCryto.CRYPT_MODE_DECRYPT, pucRecvBuffer, 16, aesKey);
                if (!BytesEqual(randA, encB, randA.Length))
                {
                    MessageBox.Show("Error");
                    return;
                }
                byte[] sndData = new byte[16];
                // Bytes 16 to 31 of the same response are the reader's own challenge. The tool
                // encrypts them with the key and sends them back with cmd_authTool to prove it
                // holds the key too.
                System.Array.Copy(pucRecvBuffer, 16, sndData, 0, 16);
                byte[] rA = ModCryto.aes_ECB(ModCryto.CRYPT_MODE_ENCRYPT, sndData, 16, aesKey);
                pcscTransfer(cmd_authTool, rA, (UInt16)rA.Length, out status, out pucRecvBuffer, out rxLen);
                if (status != 0)
                {
                    MessageBox.Show("Error");
                    return;
                }

                UiAccess("Auth success", UiInvokeID.MsgDisplay);

                //5 clear memory's protect flag
                UiAccess("clear flag", UiInvokeID.MsgDisplay);
                pcscTransfer(cmd_clearFlag, null, 0, out status, out pucRecvBuffer, out rxLen);
                if (status != 0)
                {
                    MessageBox.Show("Error");
                    return;
                }

                //6 erase
                UiAccess("Erase......", UiInvokeID.LoadState);
                UiAccess("Erase flash", UiInvokeID.MsgDisplay);
                // The bar counts erased pages, so its maximum is total_page.
                UiAccess(total_page, UiInvokeID.ProgressBarMax);
                int count = 0;
                // One erase command per page in the range. The page index travels as a single
                // byte, and the (byte) cast keeps only its low eight bits.
                for (UInt32 index = top_page; index <= down_page; index++)
                {
                    byte[] pageNumber = new byte[1];
                    pageNumber[0] = (byte)index;
                    pcscTransfer(cmd_erasePage, pageNumber, 1, out status, out pucRecvBuffer, out rxLen);
                    if (status != 0)
                    {
                        MessageBox.Show("Error");
                        return;
                    }
                    // The bar shows the number of pages done before this one; after the loop it is
                    // set to the full count and then reset to 0 for the programming pass.
                    UiAccess(count, UiInvokeID.ProgressBarValue);
                    count++;
                }
                UiAccess(total_page, UiInvokeID.ProgressBarValue);
                UiAccess("Erase complete", UiInvokeID.MsgDisplay);
                UiAccess(" ", UiInvokeID.LoadState);
                UiAccess(0, UiInvokeID.ProgressBarValue);

                //7 program
                UiAccess("Program......", UiInvokeID.LoadState);
                UiAccess("program", UiInvokeID.MsgDisplay);
                // linenumber counts every record the first pass stepped over, data or not, and
                // each of them is sent below, so the bar ends exactly at its maximum.
                UiAccess(linenumber, UiInvokeID.ProgressBarMax);
                count = 0;
                for (int index = 0; index < str.Length;)
                {
                    index = str.IndexOf(':', index);


                    string count_temp = str.Substring(index + 1, 2);
                    byte size = byte.Parse(count_temp, NumberStyles.HexNumber);
                    string sLine_temp = str.Substring(index, size * 2 + 1 + 10 + 2);
                    // Drops the leading colon and the two trailing line-break characters, leaving
                    // the count, address, type, data and checksum digits for
                    // ModCryto.StringGetBytes.
                    string sLine = sLine_temp.Substring(1, sLine_temp.Length - 2 - 1);
                    
                    byte[] lineBytes = ModCryto.StringGetBytes(sLine);


                    // Rebuilds the record frame as the colon byte 0x3A, the converted record
                    // bytes, then CR 0x0D and LF 0x0A, so the reader receives each record with its
                    // own delimiters.
                    byte[] cmdData = new byte[lineBytes.Length + 0x02 + 1];
                    cmdData[0] = 0x3A;
                    System.Array.Copy(lineBytes, 0, cmdData, 1, lineBytes.Length);
                    cmdData[lineBytes.Length + 0x01] = 0x0D;
                    cmdData[lineBytes.Length + 0x02] = 0x0A;

                    cmdLen = (UInt16)cmdData.Length;
                    pcscTransfer(cmd_programCode, cmdData, cmdLen, out status, out pucRecvBuffer, out rxLen);
                    if (status != 0)
                    {
                        MessageBox.Show("Error");
                        return;
                    }
                    // Advances by the same stride as the first pass, so both passes visit the same
                    // records.
                    index = index + size * 2 + 1 + 10 + 2;

                    UiAccess(count, UiInvokeID.ProgressBarValue);
                    count++;
                }
                UiAccess("program complete", UiInvokeID.MsgDisplay);
                UiAccess(" ", UiInvokeID.LoadState);
                UiAccess(linenumber, UiInvokeID.ProgressBarValue);

                //8 set flag
                UiAccess("set flag", UiInvokeID.MsgDisplay);
                pcscTransfer(cmd_setFlag, null, 0, out status, out pucRecvBuffer, out rxLen);
                if (status != 0)
                {
                    MessageBox.Show("Error");
                    return;
                }

                //9 run target application
                UiAccess("run application", UiInvokeID.MsgDisplay);
                pcscTransfer(cmd_runApp, null, 0, out status, out pucRecvBuffer, out rxLen);
                if (status != 0)
                {
                    MessageBox.Show("Error");
                    return;
                }

                // After the run command succeeds, the tool disconnects through the Switch handler.
                // That clears IsConnect, so the finally block leaves the Switch button as the
                // disconnect path set it.
                MessageBox.Show("Download Success!!!");

                //close port
                button_Switch_Click(null,null);
                UiAccess(true, UiInvokeID.LockPathState);
                if (checkBox_LockPath.Checked == false)
                {
                    UiAccess(true, UiInvokeID.LoadFileState);
                }
                UiAccess(true, UiInvokeID.DownLoadState);
            }
            catch
            {
                // Parse, file and index errors all end here with a generic message; the finally
                // block still runs.
                MessageBox.Show("Error");
            }
            finally
            {
                // Re-enables the download controls only if the reader is still connected. Clearing
                // RunScriptThread lets the polling thread resume its checks.
                if (IsConnect)
                {
                    UiAccess(true, UiInvokeID.SwitchState);
                    UiAccess(true, UiInvokeID.LockPathState);
                    if (checkBox_LockPath.Checked == false)
                    {
                        UiAccess(true, UiInvokeID.LoadFileState);
                    }
                    UiAccess(true, UiInvokeID.DownLoadState);
                }
                RunScriptThread = false;
            }
        }
        /// <summary>
        /// Returns false when either array is null or shorter than length. Otherwise it ORs
        /// together the XOR of each byte pair, checking every byte without stopping early, so the
        /// result is true only when all length bytes match.
        /// </summary>
        private static bool BytesEqual(byte[] a, byte[] b, int length)
        {
            if (a == null || b == null || a.Length < length || b.Length < length)
            {
                return false;
            }
            int diff = 0;
            for (int i = 0; i < length; i++)
            {
                diff |= a[i] ^ b[i];
            }
            return diff == 0;
        }
        /// <summary>
        /// Any thread may call this. Off the UI thread it blocks in Invoke, which calls the same
        /// method again on the UI thread through uiInvoke, and only that second call touches the
        /// controls. inData must match the branch: a string for text, a boolean for Enabled, and a
        /// number for the progress bar.
        /// </summary>
        private void UiAccess(Object inData, UiInvokeID msgNum)
        {
            if (InvokeRequired)
            {
                Invoke(uiInvoke, new object[] { inData, msgNum });
                return;
            }
            switch (msgNum)
            {
                case UiInvokeID.MsgDisplay:
                    // Each message becomes its own ">> " line, and the view scrolls so that the
                    // newest line stays visible.
                    richTextBox_Display.AppendText(">> " + (String)inData + "\r\n");
                    richTextBox_Display.ScrollToCaret();
                    break;
                case UiInvokeID.MsgClear:
                    richTextBox_Display.Clear();
                    break;
                case UiInvokeID.ReadersValue:
                    // Sets the visible text and also appends an item, so calling it once per
                    // reader fills the list.
                    comboBox_Readers.Text = (String)inData;
                    comboBox_Readers.Items.Add((String)inData);
                    break;
                case UiInvokeID.ReadersClear:
                    // Clears both the shown text and the item list.
                    comboBox_Readers.ResetText();
                    comboBox_Readers.Items.Clear();
                    break;
                case UiInvokeID.ReadersState:
                    comboBox_Readers.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.SwitchValue:
                    button_Switch.Text = (String)inData;
                    break;
                case UiInvokeID.SwitchState:
                    button_Switch.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.SerachState:
                    button_Search.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.LockPathState:
                    checkBox_LockPath.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.LoadFileState:
                    button_LoadFile.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.DownLoadState:
                    button_Download.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.FilePathValue:
                    textBox_Path.Text = (String)inData;
                    break;
                case UiInvokeID.ReaderIDValue:
                    label_readerID.Text = (String)inData;
                    break;
                case UiInvokeID.BootloaderVersionState:
                    label_VersionValue.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.BootloaderVersionValue:
                    label_VersionValue.Text = (String)inData;
                    break;
                case UiInvokeID.FirmwareClassState:
                    label_FWClass.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.FirmwareClassValue:
                    label_FWClassValue.Text = (String)inData;
                    break;
                case UiInvokeID.FirmwareSizeState:
                    label_FWSize.Enabled = (Boolean)inData;
                    break;
                case UiInvokeID.FirmwareSizeValue:
                    label_FWSizeValue.Text = (String)inData;
                    break;
                case UiInvokeID.LoadState:
                    label_State.Text = (String)inData;
                    break;
                case UiInvokeID.ProgressBarMax:
                    progressBar_Download.Maximum = Convert.ToInt32(inData);
                    break;
                case UiInvokeID.ProgressBarValue:
                    // The percentage uses integer division against the current Maximum. For
                    // example, 5 of 20 shows "25%". ProgressBarMax has to be set first so that the
                    // value stays within the bar's range.
                    int value = 100 * Convert.ToInt32(inData) / progressBar_Download.Maximum;
                    label_leve.Text = value.ToString() + "%";
                    progressBar_Download.Value = Convert.ToInt32(inData);
                    break;
            }

        }
        /// <summary>
        /// Builds the frame [cmd][len low][len high][data...][xor] and exchanges it through
        /// ModWinsCard.MTransfer. The response is read as [status][len low][len high][data...]. On
        /// transfer failure it returns false with state 0xFF, rspData null and length 0. Callers
        /// check only state, and 0 means success.
        /// </summary>
        private bool pcscTransfer(byte cmd, byte[] cmdData, UInt16 cmdDataLen, out byte state, out byte[] rspData, out UInt16 rspdataLen)
        {
            byte check = 0;
            // Four extra bytes: the command, two length bytes and the checksum.
            byte[] packet = new byte[cmdDataLen + 4];
            // The response buffer has room for 200 bytes, so every reply payload must fit within
            // 197 bytes after the header.
            byte[] pucRecvBuffer = new byte[0xC8];
            UInt32 cmdLength;
            UInt32 rspLenth = 0;
            int retval = 0;
            state = 0xFF;
            rspData = null;
            rspdataLen = 0;

            //cmd
            packet[0] = cmd;
            //length
            packet[1] = (byte)(cmdDataLen & 0x00FF);
            // The length is little-endian. For example, 16 bytes of data are sent as 0x10, 0x00.
            packet[2] = (byte)(cmdDataLen >> 8);
            //data
            for (int i = 0; i < cmdDataLen; i++)
            {
                packet[i + 3] = cmdData[i];
            }
            //check
            check = 0;
            // The loop also XORs the last slot, which is still 0 at that point, so the checksum
            // equals the XOR of every byte before it. For example, cmd 0x01 with no data gives the
            // frame 01 00 00 01.
            cmdLength = (UInt32)(cmdDataLen + 4);
            for (int i = 0; i < cmdLength; i++)
            {
                check = (byte)(check ^ packet[i]);
            }
            packet[cmdLength - 1] = check;

            retval = pcscReader.MTransfer(packet, cmdLength, ref pucRecvBuffer, ref rspLenth);
            if (retval == 0)
            {
                // The first reply byte is the status, and the next two bytes form the payload
                // length with the low byte first. For example, 20 00 means 32 bytes.
                state = pucRecvBuffer[0];
                rspdataLen = pucRecvBuffer[2];
                rspdataLen = (UInt16)(rspdataLen << 8);
                rspdataLen = (UInt16)(rspdataLen | pucRecvBuffer[1]);
                rspData = new byte[rspdataLen];
                for (int i = 0; i < rspdataLen; i++)
                {
                    // The payload starts after the three header bytes.
                    rspData[i] = pucRecvBuffer[i + 3];
                }
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Only stores and shows the chosen path; the file is read when a download starts.
        /// </summary>
        private void button_LoadFile_Click(object sender, EventArgs e)
        {
            openLoadFileDialog.Title = "hex for load path";
            openLoadFileDialog.Filter = "hex files (*.hex)|*.hex|All files (*.*)|*.*";
            openLoadFileDialog.FilterIndex = 1;
            openLoadFileDialog.FileName = "";
            openLoadFileDialog.RestoreDirectory = true;
            if (openLoadFileDialog.ShowDialog() == DialogResult.OK)
            {
                UiAccess(openLoadFileDialog.FileName, UiInvokeID.FilePathValue);
            }
        }
        /// <summary>
        /// Lists the readers on the UI thread and fills the combo box. An error or an empty list
        /// clears and disables both the reader box and the Connect button, so a connection needs at
        /// least one reader found.
        /// </summary>
        private void button_Search_Click(object sender, EventArgs e)
        {
            int retval;
            string[] cardName = null;
            retval = pcscReader.MGetSCardListReaders(ref cardName);
            if (retval != 0)
            {
                UiAccess(null, UiInvokeID.ReadersClear);
                UiAccess(false, UiInvokeID.ReadersState);
                UiAccess("error!!", UiInvokeID.MsgDisplay);
                UiAccess(false, UiInvokeID.SwitchState);
                return;
            }
            if (cardName.Length == 0)
            {
                UiAccess(null, UiInvokeID.ReadersClear);
                UiAccess(false, UiInvokeID.ReadersState);
                UiAccess("warning: Not find any reader!", UiInvokeID.MsgDisplay);
                UiAccess(false, UiInvokeID.SwitchState);
                return;
            }

            UiAccess(true, UiInvokeID.ReadersState);
            UiAccess(null, UiInvokeID.ReadersClear);
            UiAccess("Find " + cardName.Length.ToString() + " readers!", UiInvokeID.MsgDisplay);
            for (int i = 0; i < cardName.Length; i++)
            {
                UiAccess(cardName[i], UiInvokeID.MsgDisplay);
                UiAccess(cardName[i], UiInvokeID.ReadersValue);
                // The selection is moved on each pass, so the last listed reader ends up selected.
                comboBox_Readers.SelectedIndex = i;
            }
            UiAccess(true, UiInvokeID.SwitchState);
        }
        /// <summary>
        /// Toggles on IsConnect. Disconnect resets the controls, stops the polling thread and
        /// clears readerName, but only when MDisconnect returns 0. Connect opens the selected
        /// reader and then starts a new polling thread. A failed connect or disconnect leaves the
        /// controls as they were.
        /// </summary>
        private void button_Switch_Click(object sender, EventArgs e)
        {
            int retval;
            if (IsConnect == true)//disconnect
            {
                retval = pcscReader.MDisconnect();
                if (retval == 0)
                {
                    UiAccess(readerName + " disconnect success !", UiInvokeID.MsgDisplay);
                    UiAccess(true, UiInvokeID.SerachState);
                    UiAccess("Connect", UiInvokeID.SwitchValue);
                    UiAccess(false, UiInvokeID.SwitchState);
                    UiAccess(null, UiInvokeID.ReadersClear);
                    UiAccess(true, UiInvokeID.ReadersState);
                    UiAccess(false, UiInvokeID.LockPathState);
                    if (checkBox_LockPath.Checked == false)
                    {
                        UiAccess(false, UiInvokeID.LoadFileState);
                    }
                    UiAccess(false, UiInvokeID.DownLoadState);
                    IsConnect = false;
                    // runSerchThread is cleared before Abort so that the loop condition also ends
                    // the thread.
                    if (SearchReaderThread.IsAlive)
                    {
                        runSerchThread = false;
                        SearchReaderThread.Abort();
                    }
                    readerName = null;
                }
                return;
            }
            else//connect
            {
                readerName = comboBox_Readers.SelectedItem.ToString();
                // Any earlier connection is closed before opening the chosen reader, and only the
                // MConnect result decides success.
                retval = pcscReader.MDisconnect();
                retval = pcscReader.MConnect(readerName, 3);
                if (retval == 0)
                {

                    UiAccess(readerName + " connect success !", UiInvokeID.MsgDisplay);
                    UiAccess("Disconnect", UiInvokeID.SwitchValue);
                    UiAccess(false, UiInvokeID.SerachState);
                    UiAccess(false, UiInvokeID.ReadersState);
                    UiAccess(true, UiInvokeID.LockPathState);
                    if (checkBox_LockPath.Checked == false)
                    {
                        UiAccess(true, UiInvokeID.LoadFileState);
                    }
                    else
                    {
                        UiAccess(true, UiInvokeID.DownLoadState);
                    }
                    IsConnect = true;
                    // A new polling thread is created for each connection and receives the reader
                    // name it must keep finding in the list.
                    SearchReaderThread = new Thread(serchThreadFun);
                    runSerchThread = true;
                    SearchReaderThread.Start(readerName);
                    UiAccess(true, UiInvokeID.DownLoadState);
                }
                return;
            }
        }

        private void button_Clear_Click(object sender, EventArgs e)
        {
            UiAccess(null, UiInvokeID.MsgClear);
        }

        /// <summary>
        /// A locked path disables Load File, so every download reuses the stored file name.
        /// </summary>
        private void checkBox_LockPath_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_LockPath.Checked == true)
            {
                UiAccess(false, UiInvokeID.LoadFileState);
                UiAccess("locked path", UiInvokeID.MsgDisplay);
            }
            else
            {
                UiAccess(true, UiInvokeID.LoadFileState);
                UiAccess("unlocked path", UiInvokeID.MsgDisplay);
            }
        }
        /// <summary>
        /// Disables the connection and file controls for the duration of the download.
        /// RunScriptThread is set before the thread starts, so the polling thread pauses from the
        /// first transfer onward.
        /// </summary>
        private void button_Download_Click(object sender, EventArgs e)
        {
            UiAccess(false, UiInvokeID.SwitchState);
            if (checkBox_LockPath.Checked == false)
            {
                UiAccess(false, UiInvokeID.LoadFileState);
            }
            UiAccess(false, UiInvokeID.LockPathState);
            UiAccess(false, UiInvokeID.DownLoadState);
            scriptThread = new Thread(scriptThreadFun);
            RunScriptThread = true;
            scriptThread.Start(openLoadFileDialog.FileName);
        }
        /// <summary>
        /// Stops both worker threads before releasing the designer components and the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (scriptThread != null)
            {
                if (scriptThread.IsAlive)
                {
                    scriptThread.Abort();
                }
            }
            if (SearchReaderThread != null)
            {
                if (SearchReaderThread.IsAlive)
                {
                    SearchReaderThread.Abort();
                }
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds the three group boxes (control, reader information and log), places the controls
        /// and wires the click and check handlers. Every control except Search starts disabled or
        /// is enabled later by the handlers, so Search is the first action available.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_Download));
            this.groupBox_Display = new System.Windows.Forms.GroupBox();
            this.button_Clear = new System.Windows.Forms.Button();
            this.richTextBox_Display = new System.Windows.Forms.RichTextBox();
            this.groupBox_Reader = new System.Windows.Forms.GroupBox();
            this.label_FWSizeValue = new System.Windows.Forms.Label();
            this.label_FWClassValue = new System.Windows.Forms.Label();
            this.label_VersionValue = new System.Windows.Forms.Label();
            this.label_readerID = new System.Windows.Forms.Label();
            this.label_FWSize = new System.Windows.Forms.Label();
            this.label_FWClass = new System.Windows.Forms.Label();
            this.label_Version = new System.Windows.Forms.Label();
            this.label_ID = new System.Windows.Forms.Label();
            this.groupBox_Control = new System.Windows.Forms.GroupBox();
            this.comboBox_Readers = new System.Windows.Forms.ComboBox();
            this.progressBar_Download = new System.Windows.Forms.ProgressBar();
            this.label_leve = new System.Windows.Forms.Label();
            this.label_State = new System.Windows.Forms.Label();
            this.checkBox_LockPath = new System.Windows.Forms.CheckBox();
            this.button_Switch = new System.Windows.Forms.Button();
            this.button_Download = new System.Windows.Forms.Button();
            this.button_Search = new System.Windows.Forms.Button();
            this.textBox_Path = new System.Windows.Forms.TextBox();
            this.button_LoadFile = new System.Windows.Forms.Button();
            this.groupBox_Display.SuspendLayout();
            this.groupBox_Reader.SuspendLayout();
            this.groupBox_Control.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Display
            // 
            this.groupBox_Display.Controls.Add(this.button_Clear);
            this.groupBox_Display.Controls.Add(this.richTextBox_Display);
            this.groupBox_Display.Location = new System.Drawing.Point(12, 289);
            this.groupBox_Display.Name = "groupBox_Display";
            this.groupBox_Display.Size = new System.Drawing.Size(450, 155);
            this.groupBox_Display.TabIndex = 1;
            this.groupBox_Display.TabStop = false;
            this.groupBox_Display.Text = "Display";
            // 
            // button_Clear
            // 
            this.button_Clear.Location = new System.Drawing.Point(361, 13);
            this.button_Clear.Name = "button_Clear";
            this.button_Clear.Size = new System.Drawing.Size(75, 25);
            this.button_Clear.TabIndex = 1;
            this.button_Clear.Text = "Clear";
            this.button_Clear.UseVisualStyleBackColor = true;
            this.button_Clear.Click += new System.EventHandler(this.button_Clear_Click);
            // 
            // richTextBox_Display
            // 
            this.richTextBox_Display.Location = new System.Drawing.Point(6, 44);
            this.richTextBox_Display.Name = "richTextBox_Display";
            this.richTextBox_Display.ReadOnly = true;
            this.richTextBox_Display.Size = new System.Drawing.Size(438, 104);
            this.richTextBox_Display.TabIndex = 0;
            this.richTextBox_Display.Text = "";
            // 
            // groupBox_Reader
            // 
            this.groupBox_Reader.Controls.Add(this.label_FWSizeValue);
            this.groupBox_Reader.Controls.Add(this.label_FWClassValue);
            this.groupBox_Reader.Controls.Add(this.label_VersionValue);
            this.groupBox_Reader.Controls.Add(this.label_readerID);
            this.groupBox_Reader.Controls.Add(this.label_FWSize);
            this.groupBox_Reader.Controls.Add(this.label_FWClass);
            this.groupBox_Reader.Controls.Add(this.label_Version);
            this.groupBox_Reader.Controls.Add(this.label_ID);
            this.groupBox_Reader.Location = new System.Drawing.Point(12, 209);
            this.groupBox_Reader.Name = "groupBox_Reader";
            this.groupBox_Reader.Size = new System.Drawing.Size(452, 74);
            this.groupBox_Reader.TabIndex = 2;
            this.groupBox_Reader.TabStop = false;
            this.groupBox_Reader.Text = "Reader Information";
            // 
            // label_FWSizeValue
            // 
            this.label_FWSizeValue.AutoSize = true;
            this.label_FWSizeValue.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_FWSizeValue.ForeColor = System.Drawing.Color.Red;
            this.label_FWSizeValue.Location = new System.Drawing.Point(305, 51);
            this.label_FWSizeValue.Name = "label_FWSizeValue";
            this.label_FWSizeValue.Size = new System.Drawing.Size(11, 12);
            this.label_FWSizeValue.TabIndex = 7;
            this.label_FWSizeValue.Text = " ";
            // 
            // label_FWClassValue
            // 
            this.label_FWClassValue.AutoSize = true;
            this.label_FWClassValue.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_FWClassValue.ForeColor = System.Drawing.Color.Red;
            this.label_FWClassValue.Location = new System.Drawing.Point(111, 51);
            this.label_FWClassValue.Name = "label_FWClassValue";
            this.label_FWClassValue.Size = new System.Drawing.Size(11, 12);
            this.label_FWClassValue.TabIndex = 6;
            this.label_FWClassValue.Text = " ";
            // 
            // label_VersionValue
            // 
            this.label_VersionValue.AutoSize = true;
            this.label_VersionValue.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_VersionValue.ForeColor = System.Drawing.Color.Red;
            this.label_VersionValue.Location = new System.Drawing.Point(322, 25);
            this.label_VersionValue.Name = "label_VersionValue";
            this.label_VersionValue.Size = new System.Drawing.Size(11, 12);
            this.label_VersionValue.TabIndex = 5;
            this.label_VersionValue.Text = " ";
            // 
            // label_readerID
            // 
            this.label_readerID.AutoSize = true;
            this.label_readerID.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_readerID.ForeColor = System.Drawing.Color.Red;
            this.label_readerID.Location = new System.Drawing.Point(81, 25);
            this.label_readerID.Name = "label_readerID";
            this.label_readerID.Size = new System.Drawing.Size(11, 12);
            this.label_readerID.TabIndex = 4;
            this.label_readerID.Text = " ";
            // 
            // label_FWSize
            // 
            this.label_FWSize.AutoSize = true;
            this.label_FWSize.Location = new System.Drawing.Point(197, 51);
            this.label_FWSize.Name = "label_FWSize";
            this.label_FWSize.Size = new System.Drawing.Size(75, 13);
            this.label_FWSize.TabIndex = 3;
            this.label_FWSize.Text = "Firmware Size:";
            // 
            // label_FWClass
            // 
            this.label_FWClass.AutoSize = true;
            this.label_FWClass.Location = new System.Drawing.Point(10, 51);
            this.label_FWClass.Name = "label_FWClass";
            this.label_FWClass.Size = new System.Drawing.Size(80, 13);
            this.label_FWClass.TabIndex = 2;
            this.label_FWClass.Text = "Firmware Class:";
            // 
            // label_Version
            // 
            this.label_Version.AutoSize = true;
            this.label_Version.Location = new System.Drawing.Point(197, 25);
            this.label_Version.Name = "label_Version";
            this.label_Version.Size = new System.Drawing.Size(99, 13);
            this.label_Version.TabIndex = 1;
            this.label_Version.Text = "Bootloader Version:";
            // 
            // label_ID
            // 
            this.label_ID.AutoSize = true;
            this.label_ID.Location = new System.Drawing.Point(10, 25);
            this.label_ID.Name = "label_ID";
            this.label_ID.Size = new System.Drawing.Size(59, 13);
            this.label_ID.TabIndex = 0;
            this.label_ID.Text = "Reader ID:";
            // 
            // groupBox_Control
            // 
            this.groupBox_Control.Controls.Add(this.comboBox_Readers);
            this.groupBox_Control.Controls.Add(this.progressBar_Download);
            this.groupBox_Control.Controls.Add(this.label_leve);
            this.groupBox_Control.Controls.Add(this.label_State);
            this.groupBox_Control.Controls.Add(this.checkBox_LockPath);
            this.groupBox_Control.Controls.Add(this.button_Switch);
            this.groupBox_Control.Controls.Add(this.button_Download);
            this.groupBox_Control.Controls.Add(this.button_Search);
            this.groupBox_Control.Controls.Add(this.textBox_Path);
            this.groupBox_Control.Controls.Add(this.button_LoadFile);
            this.groupBox_Control.Location = new System.Drawing.Point(12, 13);
            this.groupBox_Control.Name = "groupBox_Control";
            this.groupBox_Control.Size = new System.Drawing.Size(452, 190);
            this.groupBox_Control.TabIndex = 3;
            this.groupBox_Control.TabStop = false;
            this.groupBox_Control.Text = "Control";
            // 
            // comboBox_Readers
            // 
            this.comboBox_Readers.Enabled = false;
            this.comboBox_Readers.FormattingEnabled = true;
            this.comboBox_Readers.Location = new System.Drawing.Point(13, 25);
            this.comboBox_Readers.Name = "comboBox_Readers";
            this.comboBox_Readers.Size = new System.Drawing.Size(244, 21);
            this.comboBox_Readers.TabIndex = 7;
            // 
            // progressBar_Download
            // 
            this.progressBar_Download.Location = new System.Drawing.Point(12, 152);
            this.progressBar_Download.Name = "progressBar_Download";
            this.progressBar_Download.Size = new System.Drawing.Size(424, 25);
            this.progressBar_Download.TabIndex = 4;
            // 
            // label_leve
            // 
            this.label_leve.AutoSize = true;
            this.label_leve.ForeColor = System.Drawing.Color.Red;
            this.label_leve.Location = new System.Drawing.Point(416, 132);
            this.label_leve.Name = "label_leve";
            this.label_leve.Size = new System.Drawing.Size(10, 13);
            this.label_leve.TabIndex = 5;
            this.label_leve.Text = " ";
            // 
            // label_State
            // 
            this.label_State.AutoSize = true;
            this.label_State.Font = new System.Drawing.Font("SimSun", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_State.ForeColor = System.Drawing.Color.Red;
            this.label_State.Location = new System.Drawing.Point(208, 124);
            this.label_State.Name = "label_State";
            this.label_State.Size = new System.Drawing.Size(49, 20);
            this.label_State.TabIndex = 6;
            this.label_State.Text = "    ";
            // 
            // checkBox_LockPath
            // 
            this.checkBox_LockPath.AutoSize = true;
            this.checkBox_LockPath.Enabled = false;
            this.checkBox_LockPath.Location = new System.Drawing.Point(13, 65);
            this.checkBox_LockPath.Name = "checkBox_LockPath";
            this.checkBox_LockPath.Size = new System.Drawing.Size(75, 17);
            this.checkBox_LockPath.TabIndex = 3;
            this.checkBox_LockPath.Text = "Lock Path";
            this.checkBox_LockPath.UseVisualStyleBackColor = true;
            this.checkBox_LockPath.CheckedChanged += new System.EventHandler(this.checkBox_LockPath_CheckedChanged);
            // 
            // button_Switch
            // 
            this.button_Switch.Enabled = false;
            this.button_Switch.Location = new System.Drawing.Point(361, 22);
            this.button_Switch.Name = "button_Switch";
            this.button_Switch.Size = new System.Drawing.Size(75, 25);
            this.button_Switch.TabIndex = 2;
            this.button_Switch.Text = "Connect";
            this.button_Switch.UseVisualStyleBackColor = true;
            this.button_Switch.Click += new System.EventHandler(this.button_Switch_Click);
            // 
            // button_Download
            // 
            this.button_Download.Enabled = false;
            this.button_Download.Location = new System.Drawing.Point(13, 120);
            this.button_Download.Name = "button_Download";
            this.button_Download.Size = new System.Drawing.Size(75, 25);
            this.button_Download.TabIndex = 3;
            this.button_Download.Text = "Download";
            this.button_Download.UseVisualStyleBackColor = true;
            this.button_Download.Click += new System.EventHandler(this.button_Download_Click);
            // 
            // button_Search
            // 
            this.button_Search.Location = new System.Drawing.Point(268, 22);
            this.button_Search.Name = "button_Search";
            this.button_Search.Size = new System.Drawing.Size(75, 25);
            this.button_Search.TabIndex = 0;
            this.button_Search.Text = "Search";
            this.button_Search.UseVisualStyleBackColor = true;
            this.button_Search.Click += new System.EventHandler(this.button_Search_Click);
            // 
            // textBox_Path
            // 
            this.textBox_Path.Location = new System.Drawing.Point(110, 91);
            this.textBox_Path.Name = "textBox_Path";
            this.textBox_Path.ReadOnly = true;
            this.textBox_Path.Size = new System.Drawing.Size(326, 20);
            this.textBox_Path.TabIndex = 1;
            // 
            // button_LoadFile
            // 
            this.button_LoadFile.Enabled = false;
            this.button_LoadFile.Location = new System.Drawing.Point(12, 89);
            this.button_LoadFile.Name = "button_LoadFile";
            this.button_LoadFile.Size = new System.Drawing.Size(75, 25);
            this.button_LoadFile.TabIndex = 0;
            this.button_LoadFile.Text = "Load File";
            this.button_LoadFile.UseVisualStyleBackColor = true;
            this.button_LoadFile.Click += new System.EventHandler(this.button_LoadFile_Click);
            // 
            // Form_Download
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(475, 456);
            this.Controls.Add(this.groupBox_Control);
            this.Controls.Add(this.groupBox_Reader);
            this.Controls.Add(this.groupBox_Display);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form_Download";
            this.Text = "ACR1255U-J1 Firmware Update Tool V1.05";
            this.Load += new System.EventHandler(this.Form_Load);
            this.groupBox_Display.ResumeLayout(false);
            this.groupBox_Reader.ResumeLayout(false);
            this.groupBox_Reader.PerformLayout();
            this.groupBox_Control.ResumeLayout(false);
            this.groupBox_Control.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Controls created in InitializeComponent; UiAccess is the single place that changes them
        /// on behalf of the worker threads.
        /// </summary>
        private System.Windows.Forms.GroupBox groupBox_Display;
        private System.Windows.Forms.GroupBox groupBox_Reader;
        private System.Windows.Forms.Label label_Version;
        private System.Windows.Forms.Label label_ID;
        private System.Windows.Forms.Label label_FWSize;
        private System.Windows.Forms.Label label_FWClass;
        private System.Windows.Forms.GroupBox groupBox_Control;
        private System.Windows.Forms.Button button_Search;
        private System.Windows.Forms.Button button_Switch;
        private System.Windows.Forms.CheckBox checkBox_LockPath;
        private System.Windows.Forms.ProgressBar progressBar_Download;
        private System.Windows.Forms.Label label_leve;
        private System.Windows.Forms.Label label_State;
        private System.Windows.Forms.Button button_Download;
        private System.Windows.Forms.TextBox textBox_Path;
        private System.Windows.Forms.Button button_LoadFile;
        private System.Windows.Forms.ComboBox comboBox_Readers;
        private System.Windows.Forms.Button button_Clear;
        private System.Windows.Forms.RichTextBox richTextBox_Display;
        private System.Windows.Forms.Label label_readerID;
        private System.Windows.Forms.Label label_VersionValue;
        private System.Windows.Forms.Label label_FWClassValue;
        private System.Windows.Forms.Label label_FWSizeValue;
    }
}
