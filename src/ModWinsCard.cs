/*
 * Wraps the PC/SC calls for one reader at a time. MGetSCardListReaders opens and closes its own
 * context to list reader names. MConnect stores a context and a card handle in fields, which
 * MTransfer uses for escape control exchanges and which MDisconnect releases. MConnect must
 * succeed before MTransfer is called, and MDisconnect is the only member that clears the stored
 * handles. Each method returns the raw PC/SC status, which is zero on success.
 */
namespace ModeWinsCardNameSpace
{
    using System;
    using System.Runtime.InteropServices;
    using System.Text;

    // The program's PC/SC calls (winscard.dll on Windows, libpcsclite.so.1 under Mono through Download.exe.config).
    // Handles and DWORDs are IntPtr: 32 bits on Windows, 64 bits on 64-bit pcsc-lite.
    public class ModWinsCard
    {
        private const int SCARD_SCOPE_SYSTEM = 2;
        private const int SCARD_LEAVE_CARD = 0;
        private const int SCARD_E_NO_READERS_AVAILABLE = unchecked((int)0x8010002E);
        /// <summary>
        /// Control code 3500, built the way each platform's SCARD_CTL_CODE macro builds it: on
        /// Windows it is shifted into the smart card device type, and under pcsc-lite it is added
        /// to a fixed base.
        /// </summary>
        private static readonly int SCARD_CTL_CODE_ESCAPE = Environment.OSVersion.Platform == PlatformID.Win32NT ? 0x00310000 + 3500 * 4 : 0x42000000 + 3500;
        /// <summary>
        /// The context and card handles shared by MConnect, MTransfer and MDisconnect; zero means
        /// nothing is open.
        /// </summary>
        private IntPtr hContext = IntPtr.Zero;
        private IntPtr hCard = IntPtr.Zero;

        [DllImport("winscard.dll")]
        private static extern int SCardEstablishContext(IntPtr dwScope, IntPtr pvReserved1, IntPtr pvReserved2, out IntPtr phContext);

        [DllImport("winscard.dll")]
        private static extern int SCardReleaseContext(IntPtr hContext);

        [DllImport("winscard.dll")]
        private static extern int SCardListReaders(IntPtr hContext, string mszGroups, byte[] mszReaders, ref IntPtr pcchReaders);

        [DllImport("winscard.dll")]
        private static extern int SCardConnect(IntPtr hContext, string szReader, IntPtr dwShareMode, IntPtr dwPreferredProtocols, out IntPtr phCard, out IntPtr pdwActiveProtocol);

        [DllImport("winscard.dll")]
        private static extern int SCardDisconnect(IntPtr hCard, IntPtr dwDisposition);

        [DllImport("winscard.dll")]
        private static extern int SCardControl(IntPtr hCard, IntPtr dwControlCode, byte[] pbSendBuffer, IntPtr cbSendLength, byte[] pbRecvBuffer, IntPtr cbRecvLength, out IntPtr lpBytesReturned);

        public int MGetSCardListReaders(ref string[] readers)
        {
            IntPtr context;
            IntPtr length = IntPtr.Zero;
            int retval = SCardEstablishContext((IntPtr)SCARD_SCOPE_SYSTEM, IntPtr.Zero, IntPtr.Zero, out context);
            if (retval != 0)
            {
                return retval;
            }
            // The first call passes no buffer and only reports the size the multi-string needs,
            // which then sizes the buffer for the second call.
            retval = SCardListReaders(context, null, null, ref length);
            byte[] names = new byte[(long)length];
            if (retval == 0)
            {
                retval = SCardListReaders(context, null, names, ref length);
            }
            // The context is released before any result is examined, so no path leaves it open.
            SCardReleaseContext(context);
            // Having no readers counts as success with an empty list, so callers only get a
            // non-zero status for other failures.
            if (retval == SCARD_E_NO_READERS_AVAILABLE)
            {
                readers = new string[0];
                return 0;
            }
            if (retval == 0)
            {
                // Names come back separated by NULs and end with an extra NUL, so "A\0B\0\0" with
                // length 5 splits into A and B once empty entries are dropped. On any other
                // failure, readers keeps its old value.
                readers = Encoding.ASCII.GetString(names, 0, (int)length).Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            }
            return retval;
        }

        public int MConnect(string readerName, int shareMode)
        {
            IntPtr protocol;
            int retval = SCardEstablishContext((IntPtr)SCARD_SCOPE_SYSTEM, IntPtr.Zero, IntPtr.Zero, out hContext);
            if (retval != 0)
            {
                return retval;
            }
            // Zero preferred protocols is accepted with the direct share mode. If the connect
            // fails, hContext stays set until MDisconnect.
            return SCardConnect(hContext, readerName, (IntPtr)shareMode, IntPtr.Zero, out hCard, out protocol);
        }

        public int MDisconnect()
        {
            int retval = 0;
            // Each handle is released only if it is set, so calling this with nothing open returns
            // 0. Only the status of the disconnect is returned.
            if (hCard != IntPtr.Zero)
            {
                retval = SCardDisconnect(hCard, (IntPtr)SCARD_LEAVE_CARD);
            }
            if (hContext != IntPtr.Zero)
            {
                SCardReleaseContext(hContext);
            }
            hCard = IntPtr.Zero;
            hContext = IntPtr.Zero;
            return retval;
        }

        public int MTransfer(byte[] sendBuffer, uint sendLength, ref byte[] recvBuffer, ref uint recvLength)
        {
            IntPtr returned;
            // The receive capacity is the whole recvBuffer rather than the incoming recvLength,
            // and the count written comes back through returned.
            int retval = SCardControl(hCard, (IntPtr)SCARD_CTL_CODE_ESCAPE, sendBuffer, (IntPtr)sendLength, recvBuffer, (IntPtr)recvBuffer.Length, out returned);
            recvLength = (uint)(long)returned;
            return retval;
        }

        public string ByteArrayToString(ref byte[] data, uint length)
        {
            // Gives upper-case hex with no separators; for example {0x0A, 0xFF} with length 2
            // gives "0AFF".
            return BitConverter.ToString(data, 0, (int)length).Replace("-", "");
        }
    }
}
