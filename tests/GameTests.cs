/*
 * Checks the game by playing it through Host as the console would: commands in, then the screen
 * text, field texts and saved best times. Each test's constructor points PlayerPrefs at a new
 * temporary file and loads SelectMode again. Engine state such as the roots, GameMode's statics
 * and the quit flag is static and outlives a test, so tests run serially and undo what they
 * change.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game runs on one engine's static state: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        // A new file name each time means no saved times at the start, so GetInt gives its default
        // until a win writes one.
        PlayerPrefs.m_Path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Host.Start();
    }

    [Fact]
    public void MineMapHoldsItsMinesAndCountsThemAround()
    {
        var map = new MineMap(16, 30, 99);
        int mines = 0;
        for (int x = 0; x < 16; x++)
        {
            for (int y = 0; y < 30; y++)
            {
                int around = 0;
                // Neighbours are clamped at the edges: corner (0,0) looks only at (0,1), (1,0) and
                // (1,1).
                for (int i = System.Math.Max(x - 1, 0); i <= System.Math.Min(x + 1, 15); i++)
                {
                    for (int j = System.Math.Max(y - 1, 0); j <= System.Math.Min(y + 1, 29); j++)
                    {
                        around += map.IsMine(i, j) && (i != x || j != y) ? 1 : 0;
                    }
                }
                mines += map.IsMine(x, y) ? 1 : 0;
                // Mine cells' own values are not checked; every other cell must count exactly its
                // mine neighbours.
                Assert.True(map.IsMine(x, y) || map.GetItemValue(x, y) == around);
            }
        }
        Assert.Equal(99, mines);
    }

    [Theory]
    [InlineData("Junior", 9, 9, 10)]
    [InlineData("Senior", 16, 16, 40)]
    [InlineData("Expert", 16, 30, 99)]
    public void ModeStartsItsBoardAndReturnGoesBack(string mode, int xLen, int yLen, int mineCount)
    {
        Host.Play("click " + mode);
        // One grid child per cell: Junior gives 9×9 = 81.
        Assert.Equal(xLen * yLen, Host.Find("MineArea").transform.childCount);
        Assert.Equal((xLen, yLen), (GameMode.m_XLen, GameMode.m_YLen));
        Assert.Equal(mineCount.ToString(), Text("LeftMineCount"));
        Assert.Equal("0", Text("Time"));
        Host.Play("click Return");
        // Return has reloaded SelectMode: the mode button is visible again and no grid is left.
        Assert.NotNull(Host.Find(mode));
        Assert.Null(Host.Find("MineArea"));
    }

    [Fact]
    public void CustomerTypedSizeGivesThatBoardOpenedWhole()
    {
        string screen = Custom(5, 3, 0);
        Assert.Equal(15, Host.Find("MineArea").transform.childCount);
        // With no mines, 5 columns by 3 rows show as three rows of five "." with nothing covered,
        // before any click.
        Assert.Contains("\n.....\n.....\n.....\n", screen);
    }

    [Fact]
    public void CustomerEmptyFieldLeavesTheModeScreen()
    {
        Host.Play("click Customer");
        Host.Play("type XLen 5");
        Host.Play("type MineCount 0");
        Host.Play("click CustomerConfirm");
        // YLen was left empty, so confirming must leave the panel open and build no board.
        Assert.NotNull(Host.Find("CustomerPanel"));
        Assert.Null(Host.Find("MineArea"));
    }

    [Fact]
    public void ExistCancelHidesAndConfirmQuits()
    {
        Host.Play("click Exist");
        Host.Play("click ExistCancel");
        Assert.Null(Host.Find("ExistConfirmPanel"));
        Assert.False(Player.m_Quit);
        Host.Play("click Exist");
        Host.Play("click ExistConfirm");
        Assert.True(Player.m_Quit);
        // The flag is static and Main stops on it, so it is reset for later tests.
        Player.m_Quit = false;
    }

    [Fact]
    public void MineLosesShowsEveryMineAndIgnoresLaterClicks()
    {
        // Every one of the 4 cells is a mine, so any click loses; after that, right clicks neither
        // flag nor change the count.
        Assert.Contains("\n##\n##\n", Custom(2, 2, 4));
        Assert.Contains("\n**\n**\n", Host.Play("click Item_1_0"));
        Assert.Contains("\n**\n**\n", Host.Play("right Item_0_1"));
        Assert.Equal("4", Text("LeftMineCount"));
    }

    [Fact]
    public void FlagMarksCoveredCellsAndKeepsThemShut()
    {
        Custom(2, 2, 4);
        // Item_0_0 is x 0, y 0, the top-left character; flagging it lowers the count from 4 to 3.
        Assert.Contains("\nF#\n##\n", Host.Play("right Item_0_0"));
        Assert.Equal("3", Text("LeftMineCount"));
        Assert.Contains("\nF#\n##\n", Host.Play("click Item_0_0"));
        Assert.Contains("\n##\n##\n", Host.Play("right Item_0_0"));
        Assert.Equal("4", Text("LeftMineCount"));
        // With the Flag toggle on, a left click flags instead of opening.
        Host.Play("click Flag");
        Assert.Contains("\n#F\n##\n", Host.Play("click Item_1_0"));
        Assert.Equal("3", Text("LeftMineCount"));
    }

    [Fact]
    public void WinShowsModeAndTimeAndKeepsTheBestTime()
    {
        // Without mines, one click wins; a Customer win shows no NewLog and stores no
        // Customer_Time.
        Custom(2, 2, 0);
        Host.Play("click Item_0_0");
        Assert.Null(Host.Find("NewLog"));
        Assert.Equal(99999, PlayerPrefs.GetInt("Customer_Time", 99999));
        Host.Play("click WinConfirm");
        Assert.Null(Host.Find("WinPanel"));
        // Set straight on the static so the next win counts as Junior without leaving the board;
        // being the first Junior time, it is a new record.
        GameMode.m_CurMode = EGameMode.Junior;
        Host.Play("click Item_0_0");
        int time = int.Parse(Text("Time"));
        Assert.Equal("初级", Text("Mode"));
        Assert.Equal(time + "秒", Text("WinTime"));
        Assert.NotNull(Host.Find("NewLog"));
        Assert.Equal(time, PlayerPrefs.GetInt("Junior_Time", 99999));
        Host.Play("click WinConfirm");
        Host.Play("click Item_0_0");
        int next = int.Parse(Text("Time"));
        // NewLog shows only for a strictly faster time, and the stored best is the smaller of the
        // two.
        Assert.Equal(next < time, Host.Find("NewLog") != null);
        Assert.Equal(System.Math.Min(next, time), PlayerPrefs.GetInt("Junior_Time", 99999));
    }

    [Fact]
    public void ResetRestoresCountBoardAndTimer()
    {
        Custom(2, 2, 4);
        Host.Play("right Item_0_0");
        Host.Play("click Item_1_1");
        // The timer moves only with frames, so after 1.1 s of sleep one frame must show 1.
        Thread.Sleep(1100);
        Player.Frame();
        Assert.Equal("1", Text("Time"));
        string screen = Host.Play("click Reset");
        Assert.Contains("\n##\n##\n", screen);
        Assert.Equal("4", Text("LeftMineCount"));
        Assert.Equal("0", Text("Time"));
        // Item_1_1 was a mine, so the game had been lost; flagging working again shows that Reset
        // made play live.
        Assert.Contains("\nF#\n##\n", Host.Play("right Item_0_0"));
    }

    private static string Text(string name)
    {
        return Host.Find(name).GetComponent<Text>().text;
    }

    private static string Custom(int xLen, int yLen, int mineCount)
    {
        Host.Play("click Customer");
        Host.Play("type XLen " + xLen);
        Host.Play("type YLen " + yLen);
        Host.Play("type MineCount " + mineCount);
        return Host.Play("click CustomerConfirm");
    }
}
