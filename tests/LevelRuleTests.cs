/*
 * Checks single game rules inside a level reached with LevelTests.LevelHost, reading the board
 * through LevelTests' symbol grid and the Level, Game and controller singletons. Several tests set
 * Level.Instance values or controller flags directly and then call one method. This tests the rule
 * apart from the taps that would normally lead to it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the level jobs rest on: locks around enemies, the mission's merge by name, star
/// thresholds, the offer's reason, booster activation, and the plus booster's free neighbours.
/// </summary>
public class LevelRuleTests
{
    [Fact]
    public void EnemiesLockTheirCoveredNeighboursUntilTheLastEnemyBesideThemGoes()
    {
        // Level 41's fixed board (enemy at 44) with a second enemy at 24: both border 34.
        GameHost host = LevelTests.LevelHost(41);
        host.Run("call TutorialController.FinishTutorial");
        global::Level.Instance.Hearts = 5;
        // Tile 24 joins the path and gets an enemy image, so two enemies now border tile 34.
        LevelDesignController.Instance.filledPathArray.Add("24");
        LevelDesignController.Instance.ChangeObjectImage(2, 4, "ObjectImage", "Sprites/LevelScene/Objects/", "object04", false, true, "Enemy");
        foreach (string tap in new[] { "tile 3 3", "tile 2 3", "tile 2 4", "tile 4 3", "tile 4 4" })
        {
            host.Run(tap);
        }
        // While both enemies stand, tiles 25 and 34 read x.
        Assert.Equal("xx", "" + LevelTests.Symbol(2, 5) + LevelTests.Symbol(3, 4));
        Assert.Equal('2', LevelTests.Symbol(3, 3));

        // Tapping 24 frees 25, which borders only that enemy. Tile 34 stays x until 44 is gone
        // too.
        host.Run("tile 2 4");
        Assert.Equal("+x", "" + LevelTests.Symbol(2, 5) + LevelTests.Symbol(3, 4));
        host.Run("tile 4 4");
        Assert.Equal('+', LevelTests.Symbol(3, 4));
        // Each of the two enemy taps cost one heart: 5 to 3.
        Assert.Equal(3, global::Level.Instance.Hearts);
    }

    [Fact]
    public void NoEnemyIsHiddenUnderTheStartTile()
    {
        // Seed 25 rolls level 5's fruit at distance 2, so its enemy could roll distance 0.
        LevelTests.LevelHost(5, 25);
        GameObject start = LevelTests.Tile(global::Level.Instance.GetStartingPointValue(MatrixProperty.Row), global::Level.Instance.GetStartingPointValue(MatrixProperty.Column));
        // The fourth child holds the tile's object tag, as in the other tests.
        Assert.NotEqual("Enemy", start.transform.GetChild(3).tag);
    }

    [Fact]
    public void TheMissionMergesItemsByNameAndIgnoresEnemies()
    {
        GameHost host = LevelTests.LevelHost(1);
        List<CollectableItem> items = new List<CollectableItem>
        {
            new CollectableItem("Apple", "object08", "CollectableItem", 1, 1, 2),
            new CollectableItem("Apple", "object08", "CollectableItem", 0, 1, 3),
            new CollectableItem("Enemy", "object04", "Enemy", 0, 2, 2),
        };
        // The goals are two Apple entries and an enemy.
        global::Level.Instance.RequiredItems = items;
        UIController.Instance.LoadBasket(false);
        // The basket shows both Apple entries as one goal, 1 of 2. The enemy gets no basket and
        // doesn't count towards the mission.
        Assert.Equal("1/2", GameObject.Find("Basket1").transform.Find("ItemAmount").GetComponent<Text>().text);
        Assert.False(GameMechanicController.Instance.IsTheMissionCompleted());

        items[1].pickedAmount = 1;
        Assert.True(GameMechanicController.Instance.IsTheMissionCompleted());
        // The merge is only for display: the first entry still totals 1.
        Assert.Equal(1, items[0].totalAmount);
    }

    [Fact]
    public void StarsRiseOneAtATimeAtAFifthAndAHalfAndTheThirdNeedsAFifthOfTheMovesLeft()
    {
        // Level 1: one item and 10 moves, so the slider's maximum is 1000 + 10 * 50.
        GameHost host = LevelTests.LevelHost(1);
        // 1000 + 10 × 50 = 1500. A fifth of that is 300 and a half is 750.
        Assert.Equal(1500, GameObject.Find("StarSlider").GetComponent<Slider>().maxValue);
        host.Run("call GameMechanicController.IncreaseScore 299");
        Assert.Equal(0, global::Level.Instance.Stars);
        // 299 + 600 = 899 passes both 300 and 750 in one step but adds only one star. The next
        // point adds the second.
        host.Run("call GameMechanicController.IncreaseScore 600");
        Assert.Equal(1, global::Level.Instance.Stars);
        host.Run("call GameMechanicController.IncreaseScore 1");
        Assert.Equal(2, global::Level.Instance.Stars);

        global::Level.Instance.Moves = 1;
        // One move left is below a fifth of ten, which is 2, so the win keeps two stars and saves
        // 2.
        host.Run("call GameMechanicController.GameWin");
        Assert.Equal(2, global::Level.Instance.Stars);
        Assert.Equal(2, Game.Instance.Star);
    }

    [Fact]
    public void TheOfferIsForMovesWhenMovesAndHeartsRunOutTogetherAndNoneComesAfterAWin()
    {
        GameHost host = LevelTests.LevelHost(12);
        // After a win, running out of moves doesn't end the game.
        GameMechanicController.Instance.gameWin = true;
        global::Level.Instance.Moves = 1;
        host.Run("call GameMechanicController.DecreaseMoves");
        Assert.False(GameMechanicController.Instance.gameEnd);

        GameMechanicController.Instance.gameWin = false;
        global::Level.Instance.Moves = 1;
        // When moves and hearts run out together, the offer is for moves, and its reason is kept
        // in selectedBooster.
        global::Level.Instance.Hearts = 0;
        host.Run("call GameMechanicController.DecreaseMoves");
        Assert.Equal(GameOverReason.MOVE, GameMechanicController.Instance.selectedBooster);
        Assert.Equal("x5 Extra Moves", UIController.Instance.offerPopup.transform.Find("OfferText").GetComponent<Text>().text);
    }

    [Fact]
    public void BoostersActivateFromTheirLevelOneAtATimeWhilePlayingAndAnEmptyOneOpensItsShop()
    {
        // Level 22: hammer and jump are unlocked, plus and swap are not.
        GameHost host = LevelTests.LevelHost(22);
        Boosters boosters = Boosters.Instance;
        // Plus isn't unlocked at level 22: nothing activates and its counter stays hidden.
        host.Run("call Boosters.SetBooster3");
        Assert.False(boosters.booster3);
        Assert.False(boosters.boosters[2].transform.Find("CounterImage").gameObject.activeSelf);

        host.Run("call Boosters.SetBooster1");
        // While the hammer is active the jump is refused, and tapping the hammer again turns it
        // off.
        host.Run("call Boosters.SetBooster2");
        Assert.True(boosters.booster1);
        Assert.False(boosters.booster2);
        host.Run("call Boosters.SetBooster1");
        Assert.False(boosters.activeBooster);

        // A paused game refuses boosters.
        GameMechanicController.Instance.gamePaused = true;
        host.Run("call Boosters.SetBooster2");
        Assert.False(boosters.booster2);
        GameMechanicController.Instance.gamePaused = false;
        // With no jumps left, the button opens the jump shop instead of activating the booster.
        Game.Instance.Booster2 = 0;
        Assert.Contains("Label: 3 jumps: 44 gold", host.Run("call Boosters.SetBooster2") + host.Run("show"));
        Assert.False(boosters.booster2);
    }

    [Fact]
    public void ThePlusBoosterOpensTheNeighboursWithTheCentresMoveScoringEachNewTileOnce()
    {
        GameHost host = LevelTests.LevelHost(45);
        GameObject[] boosters = Boosters.Instance.boosters;
        List<(int row, int column, char symbol)> board = LevelTests.Board();
        IEnumerable<(int row, int column, char symbol)> Cross((int row, int column, char symbol) centre)
        {
            // Tiles at a Manhattan distance of at most 1: the centre and its four neighbours.
            return board.Where(t => System.Math.Abs(t.row - centre.row) + System.Math.Abs(t.column - centre.column) <= 1);
        }
        // Picks an openable centre whose whole cross lies on the path and already holds an o tile,
        // which must add nothing to the score.
        var centre = board.First(t => t.symbol == '+' && Cross(t).All(n => n.symbol != '.') && Cross(t).Any(n => n.symbol == 'o'));
        // Scores only the tiles still closed: 500 for fruit, 0 for an enemy, 50 for anything else.
        // For example, a fruit, an empty tile and two o tiles give 550.
        int expected = Cross(centre).Where(t => "#+x".Contains(t.symbol)).Sum(t =>
        {
            string tag = LevelTests.Tile(t.row, t.column).transform.GetChild(3).tag;
            return tag == "CollectableItem" ? 500 : tag == "Enemy" ? 0 : 50;
        });
        int moves = global::Level.Instance.Moves;
        int score = global::Level.Instance.Score;

        host.Run("call Boosters.SetBooster3");
        host.Run("tile " + centre.row + " " + centre.column);
        // Opening the whole cross costs one move.
        Assert.Equal(moves - 1, global::Level.Instance.Moves);
        Assert.Equal(score + expected, global::Level.Instance.Score);
        Assert.DoesNotContain(LevelTests.Board(), t => System.Math.Abs(t.row - centre.row) + System.Math.Abs(t.column - centre.column) <= 1 && "#+x".Contains(t.symbol));
        // There were three plus boosters, and one has been used.
        Assert.Equal("2", boosters[2].transform.Find("CounterImage").GetComponentInChildren<Text>().text);
    }
}
