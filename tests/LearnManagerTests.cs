/*
 * Tests learning a board over TCP against a BoardStandIn listening on loopback. Port 0 lets the
 * system choose a free port, read back through Port. LearnFromBoard sends the learn request, turns
 * the reply block into a BoardInfo and asks BoardManager for its board type, so each test loads
 * the board data first. The server is stopped in finally so its listener closes even when an
 * assertion fails.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace RenriRio.Tests
{
    public class LearnManagerTests : DataFolder
    {
        // As Setup's bwLearn_DoWork calls it for a TCP board
        private static BoardInfo learn(string port)
        {
            // With WorkerReportsProgress false, any progress report made while learning would
            // throw InvalidOperationException.
            BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true };
            return LearnManager.LearnFromBoard("Hall", "127.0.0.1", port, "Hall", "127.0.0.1", port, true, worker);
        }

        [Fact]
        public void LearnedBoardHasTheBoardsConfigurationAndKeepsItsTypeWhenSaved()
        {
            // Four rows and 192 columns, so the learned size can't match the server's defaults by
            // chance.
            BoardStandIn.BoardStandIn standIn = new BoardStandIn.BoardStandIn(0, 4, 192);
            standIn.Start();
            try
            {
                string port = standIn.Port.ToString();
                BoardManager.loadBoardData();

                BoardInfo board = learn(port);
                // Firmware and configuration come from BoardStandIn's constants.
                Assert.Equal((4, 192, "RR2.1", "STAND-IN"), (board.Trows, board.Columns, board.Firmware, board.Configuration));
                Assert.Equal(4, board.Fonts.Count);
                // The server gives each width as 3 + font + character % 3: font 2, character 0
                // gives 5.
                Assert.Equal(5, board.Fonts[2].CharWidths[0]);
                // The five records come back split: the three whose signs start with '*' as
                // macros, the two with '#' as logos.
                Assert.Equal(new[] { "Welcome to the hall", "Closed", "Open" }, board.Macros.Select(m => m.Title));
                Assert.Equal(new[] { "*W", "*C", "*O" }, board.Macros.Select(m => m.Signs));
                Assert.Equal(new[] { "Logo Sun", "Logo Arrow" }, board.Logos.Select(m => m.Title));
                Assert.Equal(1, board.BoardTypeNum);
                // Learning the same board again finds the type it already has.
                Assert.Equal(1, learn(port).BoardTypeNum);

                // As Setup's saveLearnedBoard does
                board.Name = "Hall";
                board.IpNr = "127.0.0.1";
                board.Port = port;
                board.Status = "Active";
                // saveBoards alone writes the board; loadBoardData then reads it back.
                BoardManager.saveBoards(new List<BoardInfo> { board });
                BoardManager.loadBoardData();

                BoardInfo loaded = Assert.Single(BoardManager.getBoards());
                // The saved board keeps its type, size, widths and logos.
                Assert.Equal((1, 4, 192), (loaded.BoardTypeNum, loaded.Trows, loaded.Columns));
                Assert.Equal(board.Fonts[3].CharWidths, loaded.Fonts[3].CharWidths);
                Assert.Equal(new[] { "Logo Sun", "Logo Arrow" }, loaded.Logos.Select(m => m.Title));
            }
            finally
            {
                standIn.Stop();
            }
        }

        [Fact]
        public void BoardWhoseBlockEndsInTheMacroMarkerIsLearned()
        {
            // 3 rows and 347 columns make the block's checksum, its last byte, '|'
            BoardStandIn.BoardStandIn standIn = new BoardStandIn.BoardStandIn(0, 3, 347);
            standIn.Start();
            try
            {
                BoardManager.loadBoardData();
                BoardInfo board = learn(standIn.Port.ToString());
                // The counts show that the block's last byte, equal to the record marker, is not
                // read as another record.
                Assert.Equal((3, 347, 3, 2), (board.Trows, board.Columns, board.Macros.Count, board.Logos.Count));
            }
            finally
            {
                standIn.Stop();
            }
        }

        [Fact]
        public void ReadingAShortReplyEndsWhenNoMoreArrives()
        {
            BoardStandIn.BoardStandIn standIn = new BoardStandIn.BoardStandIn(0, 3, 160);
            standIn.Start();
            try
            {
                Assert.True(TcpHandler.connectShowBoard("127.0.0.1", standIn.Port.ToString()));
                Assert.True(TcpHandler.SendShowBoard(CommandBuilder.getRNcommand(1, false)));
                // Run on a task so that a read that never ends fails after ten seconds instead of
                // hanging the run.
                Task<byte[]> read = Task.Run(() => TcpHandler.readFromBoard());
                Assert.True(read.Wait(10000));
                // The reply repeats the command letters "RN" and gives 0, 12: the 12 bytes of the
                // RN frame received.
                Assert.Equal(new byte[] { 0x02, 0x00, 0x08, 0x3F, 0x41, 0x52, 0x4E, 0, 12, 0x03 }, read.Result.Take(10));
            }
            finally
            {
                // TcpHandler is called statically, so its connection is closed here, before the
                // server stops, leaving none open for later tests.
                TcpHandler.CloseConnection();
                standIn.Stop();
            }
        }

        [Fact]
        public void LearningWhereNothingListensGivesTheFailedBoard()
        {
            // Takes a free port, then stops listening on it, so the connection is refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();

            // A failed learn gives a board named "-1".
            Assert.Equal("-1", learn(port).Name);
        }
    }
}
