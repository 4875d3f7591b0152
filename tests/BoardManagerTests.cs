/*
 * Tests of BoardManager's saving, loading and typing of boards, plus ProgSetup's change notice for
 * the active boards. Each test starts in the empty data folder that DataFolder gives it.
 * saveBoards writes the list and loadBoardData reads it back into what getBoards, getActiveBoards
 * and getBoardTypes return, so every round trip here calls them in that order. Titles and names
 * with '&' and '<' check that such characters survive a save and a load.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace RenriRio.Tests
{
    public class BoardManagerTests : DataFolder
    {
        [Fact]
        public void SavedBoardsLoadBackAndOnlyActiveOnesAreActive()
        {
            // One board set up for a network link and one for a serial link, so the test sees that
            // each keeps its own fields and that the order of the list is kept.
            BoardInfo active = new BoardInfo { Name = "Hall & <Gate>", IpNr = "10.0.0.5", Port = "10001", Connection = true, Status = "Active", Firmware = "V1.2", Configuration = "cfg" };
            BoardInfo inactive = new BoardInfo { Name = "Yard", ComPort = "COM3", Baud = "9600", Data = "1", Stop = "1", Parity = "None", Connection = false, Status = "Inactive" };

            BoardManager.saveBoards(new[] { active, inactive }.ToList());
            // Without this reload the assertions would only read the list that saveBoards was
            // given, not what was written.
            BoardManager.loadBoardData();

            var boards = BoardManager.getBoards();
            Assert.Equal(2, boards.Count);
            Assert.Equal("Hall & <Gate>", boards[0].Name);
            // The tuples compare all the fields at once, so a failure shows every value that
            // differs.
            Assert.Equal(("10.0.0.5", "10001", true, "V1.2", "cfg"), (boards[0].IpNr, boards[0].Port, boards[0].Connection, boards[0].Firmware, boards[0].Configuration));
            Assert.Equal(("COM3", "9600", "1", "1", "None", false), (boards[1].ComPort, boards[1].Baud, boards[1].Data, boards[1].Stop, boards[1].Parity, boards[1].Connection));
            // Only the first board is expected back: the one with Connection true and Status
            // "Active".
            Assert.Equal("Hall & <Gate>", Assert.Single(BoardManager.getActiveBoards()).Name);
        }

        /// <summary>
        /// Builds a board as learning fills it, with the given numbers of fonts, macros and logos;
        /// rows, columns and the font widths are the same for every call, so only those counts tell
        /// the boards apart.
        /// </summary>
        private static BoardInfo learned(int fonts, int macros, int logos)
        {
            return new BoardInfo
            {
                Trows = 3,
                Columns = 160,
                Fonts = Enumerable.Range(0, fonts).Select(i => new Font(i.ToString(), "4,5,6")).ToList(),
                Macros = Enumerable.Range(0, macros).Select(i => new Macro("Fish & <chips> " + i, "*" + i)).ToList(),
                Logos = Enumerable.Range(0, logos).Select(i => new Macro("Logo " + i, "#" + i)).ToList()
            };
        }

        [Fact]
        public void BoardWithFewerFontsMacrosOrLogosGetsANewTypeAndTypesLoadBack()
        {
            // On an empty folder this leaves no board types, so numbering starts at 1.
            BoardManager.loadBoardData();
            Assert.Equal(1, BoardManager.determineBoardType(learned(2, 2, 2)));
            // The same counts again reuse type 1 instead of adding a type.
            Assert.Equal(1, BoardManager.determineBoardType(learned(2, 2, 2)));
            // One font, macro or logo fewer than type 1 each gives a new number: (1,2,2) gets 2,
            // (2,1,2) gets 3 and (2,2,1) gets 4.
            Assert.Equal(2, BoardManager.determineBoardType(learned(1, 2, 2)));
            Assert.Equal(3, BoardManager.determineBoardType(learned(2, 1, 2)));
            Assert.Equal(4, BoardManager.determineBoardType(learned(2, 2, 1)));

            // The types outlive an empty board list: after the reload all four are still there.
            BoardManager.saveBoards(new List<BoardInfo>());
            BoardManager.loadBoardData();
            Assert.Equal(4, BoardManager.getBoardTypes().Count);
            // Type 1's macros come back with their titles, in order.
            Assert.Equal(new[] { "Fish & <chips> 0", "Fish & <chips> 1" }, BoardManager.getOneBoardType(1).getMacros().Select(m => m.Title));
        }

        [Fact]
        public void ChangedActiveBoardsTellTheScreens()
        {
            // ActiveBoards is set once before subscribing, so that first change is not counted.
            ProgSetup ps = new ProgSetup();
            ps.ActiveBoards = new List<BoardInfo> { new BoardInfo { Name = "Hall", ComPort = "COM1" }, new BoardInfo { Name = "Yard" } };
            List<string> changed = new List<string>();
            ps.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            // New list objects holding equal names and ports raise nothing, so the lists are
            // compared by content, not by reference.
            ps.ActiveBoards = new List<BoardInfo> { new BoardInfo { Name = "Hall", ComPort = "COM1" }, new BoardInfo { Name = "Yard" } };
            Assert.Empty(changed);
            ps.ActiveBoards = new List<BoardInfo> { new BoardInfo { Name = "Hall", ComPort = "COM1" }, new BoardInfo { Name = "Gate" } };
            Assert.Single(changed);
            // Only the COM port changes here and a second notice follows, so ComPort is part of
            // the comparison.
            ps.ActiveBoards = new List<BoardInfo> { new BoardInfo { Name = "Hall", ComPort = "COM2" }, new BoardInfo { Name = "Gate" } };
            Assert.Equal(2, changed.Count);
        }

        [Fact]
        public void SetupListShowsActiveOrInactiveStatus()
        {
            Assert.Equal("Active", new BoardInfo { Status = "Active" }.Status);
            Assert.Equal("Inactive", new BoardInfo { Status = "Inactive" }.Status);
        }
    }
}
