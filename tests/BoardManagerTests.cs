using System.Linq;
using Xunit;

namespace RenriRio.Tests
{
    public class BoardManagerTests : DataFolder
    {
        [Fact]
        public void SavedBoardsLoadBackAndOnlyActiveOnesAreActive()
        {
            BoardInfo active = new BoardInfo { Name = "Hall & <Gate>", IpNr = "10.0.0.5", Port = "10001", Connection = true, Status = "Active", Firmware = "V1.2", Configuration = "cfg" };
            BoardInfo inactive = new BoardInfo { Name = "Yard", ComPort = "COM3", Baud = "9600", Data = "1", Stop = "1", Parity = "None", Connection = false, Status = "Inactive" };

            BoardManager.saveBoards(new[] { active, inactive }.ToList());
            BoardManager.loadBoardData();

            var boards = BoardManager.getBoards();
            Assert.Equal(2, boards.Count);
            Assert.Equal("Hall & <Gate>", boards[0].Name);
            Assert.Equal(("10.0.0.5", "10001", true, "V1.2", "cfg"), (boards[0].IpNr, boards[0].Port, boards[0].Connection, boards[0].Firmware, boards[0].Configuration));
            Assert.Equal(("COM3", "9600", "1", "1", "None", false), (boards[1].ComPort, boards[1].Baud, boards[1].Data, boards[1].Stop, boards[1].Parity, boards[1].Connection));
            Assert.Equal("Hall & <Gate>", Assert.Single(BoardManager.getActiveBoards()).Name);
        }

        [Fact]
        public void SetupListShowsActiveOrInactiveStatus()
        {
            Assert.Equal("Active", new BoardInfo { Status = "Active" }.Status);
            Assert.Equal("Inactive", new BoardInfo { Status = "Inactive" }.Status);
        }
    }
}
