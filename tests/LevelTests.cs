/*
 * Plays whole level scenes through GameHost. LevelHost opens a level from the Map with a fixed
 * seed, Board and Symbol read the text board from Scenes.Board as (row, column, symbol) triples,
 * Tile finds a tile's object, and PlayOn picks taps from those symbols until the level ends. The
 * tests tap tiles, call button handlers by name and read the shown screen. They then check Level
 * and Game values, and the saved data that a new host reads back. The tutorial theory gives each
 * tutorial level its list of taps and the step it should end on.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The level scenes' jobs played through the host: a generated level to a win, losing and the
/// offers, the boosters and their shops, settings and the exit question, the six tutorial levels,
/// and the level's gold shop.
/// </summary>
public class LevelTests
{
    /// <summary>
    /// The Map at that level, then the golden stone and Play; the seed fixes a generated board.
    /// </summary>
    public static GameHost LevelHost(int level, int seed = 1)
    {
        GameHost host = CoreTests.MapHost(level);
        // Seeding just before the level is built means the same seed gives the same board.
        Random.InitState(seed);
        host.Run("tap Level " + level);
        host.Run("call LevelGeneratorWithDifficulty.LoadLevelFromButton");
        host.Run("frames 2");
        return host;
    }

    public static GameObject Tile(int row, int column)
    {
        // Rows are found by their row tag and the names Row1 to Row9, and columns by the child
        // names Column1 to Column7 inside them.
        return GameObject.FindGameObjectsWithTag("row").First(r => r.name == "Row" + row).transform.Find("Column" + column).gameObject;
    }

    /// <summary>
    /// Every tile of the board command with its symbol.
    /// </summary>
    public static List<(int row, int column, char symbol)> Board()
    {
        string[] lines = Scenes.Board().Split('\n');
        // Rows run 1 to 9 and columns 1 to 7. The symbol for row r, column c sits at lines[r +
        // 1][c + 1], so row 1, column 1 is read from lines[2][2].
        return (from r in Enumerable.Range(1, 9) from c in Enumerable.Range(1, 7) select (r, c, lines[r + 1][c + 1])).ToList();
    }

    public static char Symbol(int row, int column)
    {
        return Board().First(t => t.row == row && t.column == column).symbol;
    }

    /// <summary>
    /// Plays as a player would, until the level ends: a shown item first, then the openable tile
    /// beside the lowest hint, then an enemy. Returns the boards seen.
    /// </summary>
    public static List<string> PlayOn(GameHost host)
    {
        List<string> boards = new List<string>();
        while (!GameMechanicController.Instance.gameWin && !GameMechanicController.Instance.gameEnd && boards.Count < 100)
        {
            boards.Add(Scenes.Board());
            List<(int row, int column, char symbol)> board = Board();
            // The lowest cost is tapped first: a shown item at -1, an openable tile at the
            // smallest hint beside it, an E at 99, anything else never. Hints 0 to 9 then a to k
            // read as 0 to 20, and a neighbour with no hint counts 50. For example, a + beside 3
            // and # costs 3, ahead of one beside c at 12.
            int Cost((int row, int column, char symbol) t)
            {
                IEnumerable<int> hints = board.Where(n => System.Math.Abs(n.row - t.row) + System.Math.Abs(n.column - t.column) == 1)
                    .Select(n => "0123456789abcdefghijk".IndexOf(n.symbol)).Select(h => h < 0 ? 50 : h);
                return t.symbol == '*' ? -1 : t.symbol == 'E' ? 99 : t.symbol == '+' ? hints.Min() : int.MaxValue;
            }
            var next = board.OrderBy(Cost).First();
            // When no tile is left to tap, play stops before the 100-board cap.
            if (Cost(next) == int.MaxValue)
            {
                break;
            }
            host.Run("tile " + next.row + " " + next.column);
        }
        return boards;
    }

    [Fact]
    public void AGeneratedLevelIsPlayedToAWinAndContinuesToTheMap()
    {
        GameHost host = LevelHost(12);
        Game.Instance.Heart = 3;
        int moves = global::Level.Instance.Moves;
        var far = Board().First(t => t.symbol == '#');
        // A far covered tile can't be opened: its symbol stays #, and no move is spent on it.
        host.Run("tile " + far.row + " " + far.column);
        Assert.Equal('#', Symbol(far.row, far.column));
        var near = Board().First(t => t.symbol == '+');
        host.Run("tile " + near.row + " " + near.column);
        // An openable tile shows its hint and costs one move.
        Assert.True(char.IsDigit(Symbol(near.row, near.column)));
        Assert.Equal(moves - 1, global::Level.Instance.Moves);

        List<string> boards = PlayOn(host);
        // At some point during play an enemy was shown beside a locked tile.
        Assert.Contains(boards, b => b.Contains("xE"));
        Assert.True(GameMechanicController.Instance.gameWin);
        Assert.Equal(1, GameMechanicController.Instance.destroyedEnemy);
        Assert.Equal(2, global::Level.Instance.Hearts);
        // The win moves the saved level on to 13, adds a heart to the 3 set above and gives three
        // stars.
        Assert.Equal(13, Game.Instance.Level);
        Assert.Equal(4, Game.Instance.Heart);
        Assert.Equal(3, Game.Instance.Star);
        // Two seconds let the win screen show.
        string screen = host.Run("wait 2") + host.Run("show");
        Assert.Contains("ItemAmount: 2/2", screen);
        Assert.Contains("Star3 [star_in_indicator]", screen);
        Assert.Contains("LevelText: Level 12", screen);
        Assert.Contains("Label: Continue", screen);

        host.Run("call ButtonEvents.Continue");
        host.Run("frames 1");
        Assert.Equal("Map", Engine.ActiveSceneName);
        // A new host reads level 13 back from the save.
        new GameHost(PlayerPrefs.FilePath);
        Assert.Equal(13, Game.Instance.Level);
    }

    /// <summary>
    /// Spends the last move on an openable tile.
    /// </summary>
    public static void RunOutOfMoves(GameHost host)
    {
        global::Level.Instance.Moves = 1;
        var near = Board().First(t => t.symbol == '+');
        host.Run("tile " + near.row + " " + near.column);
    }

    [Fact]
    public void LosingOffersMovesOrHeartsForGoldThenFailsRetriesOrLeaves()
    {
        GameHost host = LevelHost(12);
        UIController ui = UIController.Instance;
        // 30 gold pays for one offer at 20, leaving 30 - 20 = 10, and gives 5 moves back.
        Game.Instance.Gold = 30;
        RunOutOfMoves(host);
        Assert.True(AnimationManager.Instance.IsVisible(ui.offerPopup));
        Assert.Equal("Out of moves!", ui.offerPopup.transform.Find("InfoText").GetComponent<Text>().text);
        host.Run("call ButtonEvents.AcceptOffer");
        Assert.Equal(10, Game.Instance.Gold);
        Assert.Equal(5, global::Level.Instance.Moves);
        Assert.False(GameMechanicController.Instance.gameEnd);

        // 10 gold can't pay again, so accepting opens the gold shop, and hiding the shop returns
        // to the offer.
        RunOutOfMoves(host);
        host.Run("call ButtonEvents.AcceptOffer");
        Assert.True(ui.goldShop.activeSelf);
        host.Run("call UIController.HideGoldShop");
        Assert.True(AnimationManager.Instance.IsVisible(ui.offerPopup));
        Assert.Contains("Label: Retry", host.Run("call ButtonEvents.DeclineOffer") + host.Run("show"));

        // Retry reloads the Level scene with the hearts back at 5 and the game running.
        host.Run("call ButtonEvents.ReLoadLevel");
        host.Run("frames 1");
        Assert.Equal("Level", Engine.ActiveSceneName);
        Assert.Equal(5, Game.Instance.Heart);
        Assert.False(GameMechanicController.Instance.gameEnd);

        // With no spare hearts, losing the last level heart brings the hearts offer, and declining
        // it leaves for the Map.
        Game.Instance.Heart = 0;
        global::Level.Instance.Hearts = 1;
        host.Run("call GameMechanicController.DecreaseHeart");
        Assert.Equal("Out of hearts!", UIController.Instance.offerPopup.transform.Find("InfoText").GetComponent<Text>().text);
        host.Run("call ButtonEvents.DeclineOffer");
        host.Run("frames 1");
        Assert.Equal("Map", Engine.ActiveSceneName);
    }

    [Fact]
    public void BoostersHammerJumpAndSwapCountDownAndAreSoldInTheirShops()
    {
        GameHost host = LevelHost(45);
        // Covered tiles whose object is an enemy.
        var enemies = Board().Where(t => t.symbol == '#' && Tile(t.row, t.column).transform.GetChild(3).tag == "Enemy").ToList();
        var (row, column, _) = enemies[0];
        host.Run("call Boosters.SetBooster2");
        // The jump shows the covered enemy as E and spends one of three.
        host.Run("tile " + row + " " + column);
        Assert.Equal('E', Symbol(row, column));
        Assert.Equal("2", Boosters.Instance.boosters[1].transform.Find("CounterImage").GetComponentInChildren<Text>().text);
        int hearts = global::Level.Instance.Hearts;
        host.Run("call Boosters.SetBooster1");
        // The hammer on the shown enemy opens it without costing a heart.
        host.Run("tile " + row + " " + column);
        Assert.Equal('o', Symbol(row, column));
        Assert.Equal(hearts, global::Level.Instance.Hearts);

        (row, column, _) = enemies[enemies.Count - 1];
        host.Run("call Boosters.SetBooster2");
        host.Run("tile " + row + " " + column);
        // A jump and then a swap on the last enemy turn it into a shown item.
        host.Run("call Boosters.SetBooster4");
        host.Run("tile " + row + " " + column);
        Assert.Equal('*', Symbol(row, column));

        // Starting from 3 each: the hammer was used once, the jump twice, the swap once and the
        // plus never.
        Assert.Equal(new[] { 2, 1, 3, 2 }, new[] { Game.Instance.Booster1, Game.Instance.Booster2, Game.Instance.Booster3, Game.Instance.Booster4 });

        Game.Instance.Booster1 = 0;
        host.Run("call Boosters.LoadBoostersAmount");
        Assert.True(Boosters.Instance.boosters[0].transform.Find("AddBooster").gameObject.activeSelf);
        // Out of hammers, the button opens the hammer shop. Buying three for 29 leaves 50 - 29 =
        // 21 gold.
        Assert.Contains("Label: 3 hammers: 29 gold", host.Run("call Boosters.SetBooster1") + host.Run("show"));
        host.Run("call Boosters.BuyBooster1Option1");
        Assert.Equal(3, Game.Instance.Booster1);
        Assert.Equal(21, Game.Instance.Gold);
        Assert.DoesNotContain("3 hammers", host.Run("show"));
        Game.Instance.Booster4 = 0;
        host.Run("call Boosters.SetBooster4");
        // 21 gold doesn't buy the swaps, so nothing is added and the gold shop opens.
        host.Run("call Boosters.BuyBooster4Option1");
        Assert.Equal(0, Game.Instance.Booster4);
        Assert.True(UIController.Instance.goldShop.activeSelf);
    }

    [Fact]
    public void SettingsPauseAndSaveAndEscapeAsksBeforeFailingTheLevel()
    {
        GameHost host = LevelHost(12);
        Assert.Contains("SettingsTitle: Settings", host.Run("call ButtonEvents.Settings") + host.Run("show"));
        Assert.True(GameMechanicController.Instance.gamePaused);
        // A value of 1 means the music is on. The switch turns it off, and the saved value is read
        // back at the end.
        Assert.Equal(1, GameObject.Find("MusicOnOff").GetComponent<Scrollbar>().value);
        host.Run("call UIController.MusicOnOffSwitch");
        Assert.DoesNotContain("SettingsTitle", host.Run("call ButtonEvents.CloseSettings") + host.Run("show"));
        Assert.False(GameMechanicController.Instance.gamePaused);

        // Escape asks first. Confirming fails the level and closes the question.
        Assert.Contains("Question: Leave the level?", host.Run("key escape") + host.Run("show"));
        Assert.Contains("Label: Retry", host.Run("call ButtonEvents.ExitButtonOnExitQuestionPopup") + host.Run("show"));
        Assert.DoesNotContain("Question", host.Run("show"));
        Assert.True(GameMechanicController.Instance.gameEnd);

        new GameHost(PlayerPrefs.FilePath);
        Assert.False(Game.Instance.Music);
    }

    [Fact]
    public void TheLevelsGoldShopSellsClosesOnEscapeAndNeedsTheNetwork()
    {
        GameHost host = LevelHost(12);
        UIController ui = UIController.Instance;
        // The shop shows the default 50 gold. After PayNextPurchase, Option2 adds 50 gold, making
        // 100, and the shop closes for the completed popup.
        Assert.Contains("GoldAmountInShop: 50", host.Run("call UIController.ShowGoldShop") + host.Run("show"));
        UnityEngine.Purchasing.UnityPurchasing.PayNextPurchase();
        host.Run("tap Option2Button");
        Assert.Equal(100, Game.Instance.Gold);
        Assert.False(ui.goldShop.activeSelf);
        Assert.True(AnimationManager.Instance.IsVisible(ui.infoPopup));
        host.Run("call UIController.HidePurchaseCompletedPopup");

        host.Run("call UIController.ShowGoldShop");
        // Escape closes the shop and unpauses the game.
        host.Run("key escape");
        Assert.False(ui.goldShop.activeSelf);
        Assert.False(GameMechanicController.Instance.gamePaused);

        // With the network off, the purchase shows the connection popup and the gold stays at 100.
        host.Run("net off");
        host.Run("call UIController.ShowGoldShop");
        host.Run("tap Option2Button");
        Assert.True(AnimationManager.Instance.IsVisible(ui.netConnectionPopup));
        Assert.Equal(100, Game.Instance.Gold);
    }

    [Fact]
    public void APaidPurchaseInATutorialLevelShowsTheCompletedPopup()
    {
        // Level 1 is a tutorial level, and a paid purchase there must still show the completed
        // popup.
        GameHost host = LevelHost(1);
        host.Run("call UIController.ShowGoldShop");
        UnityEngine.Purchasing.UnityPurchasing.PayNextPurchase();
        host.Run("tap Option2Button");
        Assert.Equal(100, Game.Instance.Gold);
        Assert.True(AnimationManager.Instance.IsVisible(UIController.Instance.infoPopup));
    }

    /// <summary>
    /// Each row gives a tutorial level, its taps and presses separated by semicolons, and the
    /// tutorial step it must end on.
    /// </summary>
    [Theory]
    [InlineData(1, "press;tile 4 3;tile 4 4;tile 4 5;tile 4 5", 5)]
    [InlineData(2, "tile 4 3;tile 4 4;tile 4 5;tile 4 6;press;press;tile 4 6;tile 3 6;tile 3 6", 7)]
    [InlineData(11, "press;press;press;tile 4 3;tile 4 4;tile 4 5;tile 4 6;tile 3 6;call Boosters.SetBooster1;tile 3 6;tile 3 7;tile 3 7;tile 5 6;tile 5 7;tile 5 7", 6)]
    [InlineData(21, "press;tile 2 3;tile 2 4;tile 2 5;press;call Boosters.SetBooster2;tile 3 6;tile 3 6", 4)]
    [InlineData(31, "press;press;call Boosters.SetBooster3;tile 3 3;tile 3 2;tile 3 5;tile 3 6;tile 4 6;tile 4 6;tile 2 6;tile 2 6", 4)]
    [InlineData(41, "press;tile 3 3;tile 3 4;tile 4 4;call Boosters.SetBooster4;tile 4 4;tile 4 4;tile 3 5;tile 3 6;tile 3 6", 4)]
    public void TutorialLevelsPlayThroughTheirStepsToAWin(int level, string taps, int lastStep)
    {
        GameHost host = LevelHost(level);
        Assert.Equal("Level" + level, Engine.ActiveSceneName);
        // The mascot is shown from the start of each tutorial level.
        Assert.True(TutorialController.Instance.mascot.activeSelf);
        // No tap is handled twice: each costs one move at most.
        string output = string.Concat(taps.Split(';').Select(tap =>
        {
            int moves = global::Level.Instance.Moves;
            string said = host.Run(tap);
            Assert.InRange(moves - global::Level.Instance.Moves, 0, 1);
            return said;
        }));
        // No tap may report a script error. The tutorial must end on its last step, with the level
        // won and the mascot hidden.
        Assert.DoesNotContain("script error", output);
        Assert.Equal(lastStep, TutorialController.Instance.step);
        Assert.Equal(level + 1, Game.Instance.Level);
        Assert.False(TutorialController.Instance.mascot.activeSelf);
    }
}
