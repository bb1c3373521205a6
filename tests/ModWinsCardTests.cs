/*
 * Calls ModWinsCard directly against pcscd, switching the reader script between stopped, started
 * and unplugged. The tests cover listing, a direct-mode connect with one escape exchange, and the
 * empty list.
 */
namespace Download.Tests
{
    using ModeWinsCardNameSpace;
    using Xunit;

    public class ModWinsCardTests
    {
        private readonly ModWinsCard pcscReader = new ModWinsCard();

        [Fact]
        public void ListReadersFailsWhileNoPcscServiceRuns()
        {
            string[] readers = null;
            StandIn.Run("stop");
            Assert.NotEqual(0, pcscReader.MGetSCardListReaders(ref readers));
        }

        [Fact]
        public void ListsTheReaderAndAnswersAVersionFrameInDirectMode()
        {
            string[] readers = null;
            StandIn.Run("start");
            Assert.Equal(0, pcscReader.MGetSCardListReaders(ref readers));
            Assert.Contains(StandIn.Reader, readers);

            // Disconnecting with nothing open returns 0. Share mode 3 is the direct mode.
            Assert.Equal(0, pcscReader.MDisconnect());
            Assert.Equal(0, pcscReader.MConnect(StandIn.Reader, 3));
            byte[] version = { 0x01, 0x00, 0x00, 0x01 };
            // A 200-byte buffer, which sets the most the reply can return.
            byte[] answer = new byte[0xC8];
            uint answerLength = 0;
            Assert.Equal(0, pcscReader.MTransfer(version, (uint)version.Length, ref answer, ref answerLength));
            Assert.Equal(0, answer[0]);
            // The reply starts with 0, and its length is 3 plus its second byte; for example,
            // answer[1] = 5 means 8 bytes came back.
            Assert.Equal(3 + answer[1], (int)answerLength);
            Assert.Equal(0, pcscReader.MDisconnect());
        }

        [Fact]
        public void ListIsEmptyAndSucceedsAfterTheReaderIsUnplugged()
        {
            string[] readers = null;
            StandIn.Run("unplug");
            Assert.Equal(0, pcscReader.MGetSCardListReaders(ref readers));
            Assert.Empty(readers);
        }
    }
}
