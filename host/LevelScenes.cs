/*
 * Builds the level scene for any level scene name, then fills the managers' fields with the built
 * objects. The tutorial scenes differ only in the chat lines and arrows looked up by scene name.
 * Board and Symbol read that same hierarchy back for the host's board command, so they depend on
 * the tags and child order set up here. Helpers build the popup stars and the sliding panels.
 * SlideAnimation flips a panel's transparency whenever its Animator gains a new slide trigger.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level scenes as scene-inventory.md §3 lists them: "Level" (generated levels and the timed
/// level) and the tutorial scenes Level1, Level2, Level11, Level21, Level31 and Level41. They share
/// one layout; only the tutorial's texts and arrows differ.
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// The mascot's lines for each step of a tutorial scene (TutorialController.texts); their
    /// number is the highest index MoveToAnotherStep shows, plus one.
    /// </summary>
    private static readonly Dictionary<string, string[]> tutorialTexts = new Dictionary<string, string[]>
    {
        ["Level1"] = new[] { "Welcome to the farm! Tap anywhere to begin.", "Tap the ivy next to the path to clear it.",
            "Each cleared tile costs a move. A number tells how far the nearest hidden item is.", "Follow the numbers to the item.",
            "Keep clearing the path.", "There it is! Tap the item to put it in the basket." },
        ["Level2"] = new[] { "Clear the ivy next to the path.", "Keep going along the path.", "A mole! It locks the tiles next to it.",
            "Locked tiles cannot be cleared.", "Tap the mole to chase it away. It costs a heart.", "Now pick up the carrot!" },
        ["Level11"] = new[] { "You have a new booster!", "This is the hammer.", "First find the mole.",
            "Tap the hammer to take it.", "Now tap the mole: the hammer chases it away." },
        ["Level21"] = new[] { "Let's find what is hidden here.", "A mole blocks the way.", "The jump booster clears a tile out of reach.",
            "Tap the jump booster, then a tile beyond the mole.", "Great jump!" },
        ["Level31"] = new[] { "Here comes the plus booster.", "This is the plus booster.", "It clears a tile and its four neighbours.",
            "Tap a tile next to the path." },
        ["Level41"] = new[] { "Find the mole.", "This is the swap booster.", "The swap booster turns a mole into an item you need.",
            "Now tap the mole." },
    };

    /// <summary>
    /// How many arrow images each tutorial scene gets; any other scene name gets none.
    /// </summary>
    private static readonly Dictionary<string, int> tutorialArrows = new Dictionary<string, int>
    {
        ["Level1"] = 2, ["Level2"] = 2, ["Level11"] = 2, ["Level21"] = 1, ["Level31"] = 1, ["Level41"] = 1,
    };

    public static void Level(string sceneName)
    {
        // The camera sits at the centre of the 1080 by 1920 layout that every canvas here shares.
        Build.Object("Main Camera").At(540, 960).Tagged("MainCamera").AddComponent<Camera>();

        // Only the first background is shown at start; all three go to UIController as
        // backgroundImages below.
        Sprite[] backgrounds = { Placeholder("level_background1"), Placeholder("level_background2"), Placeholder("level_background3") };
        GameObject background = Build.Image("BackgroundImage", Build.Object("BackgroundCanvas").At(540, 960, 1080, 1920)).At(0, 0, 1080, 1920);
        background.GetComponent<Image>().sprite = backgrounds[0];

        // The grid: Row1..Row9 (tag "row"), each with Column1..Column7, inactive until the level
        // design shows its path. Tile RowR/ColumnC sits at (60 + 120 C, 1560 - 120 R) on the screen.
        GameObject canvas = Build.Object("Canvas").At(540, 960, 1080, 1920);
        GameObject playground = Build.Object("Playground", canvas);
        for (int r = 1; r <= 9; r++)
        {
            // Rows step down 120 from y 480 (Row1) to -480 (Row9). The "row" tag is what Board and
            // the host's tile command search by.
            GameObject row = Build.Object("Row" + r, playground).Tagged("row").At(0, 600 - 120 * r, 840, 110);
            for (int c = 1; c <= 7; c++)
            {
                // Columns run from x -360 (Column1) to 360 (Column7), and each tile starts
                // inactive, which Board shows as '.'.
                GameObject tile = Build.Object("Column" + c, row, false).At(-480 + 120 * c, 0, 110, 110);
                tile.AddComponent<BoxCollider2D>().size = new Vector2(110, 110);
                // Child order matters: Symbol reads HintText as child 1, IvyImage as child 2 and
                // ObjectImage as child 3, so inserting a child before them breaks the board. Only
                // the ivy starts visible, so an opened path first shows as covered.
                Build.Image("PathImage", tile, null, false);
                Build.Text("HintText", tile, "", false);
                Build.Image("IvyImage", tile);
                Build.Image("ObjectImage", tile, null, false);
            }
        }

        GameObject moveCount = Build.Text("MoveCount", canvas).At(-380, 880, 120, 80).Tagged("move");
        Build.Text("HeartAmount", canvas).At(380, 880, 120, 80);
        GameObject timer = Build.Text("Timer", canvas).At(0, 880, 160, 80);
        GameObject starSlider = Build.Object("StarSlider", canvas).At(0, 780, 600, 40);
        starSlider.AddComponent<Slider>();
        for (int i = 1; i <= 3; i++)
        {
            // Stars sit at x -120, 60 and 240 along the slider.
            Build.Image("Star" + i, starSlider).At(-300 + 180 * i, 0, 50, 50);
        }
        for (int i = 1; i <= 3; i++)
        {
            // Baskets sit at x -200, 0 and 200.
            GameObject basket = Build.Image("Basket" + i, canvas).At(-400 + 200 * i, 660, 160, 100).Tagged("Basket");
            Build.Image("BasketImage", basket);
            Build.Text("ItemAmount", basket);
        }
        Build.Button("SettingsButton", canvas).At(-460, -860, 100, 100);
        string[] boosterNames = { "booster_hammer", "booster_jump", "booster_plus", "booster_swap" };
        GameObject[] boosters = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // Buttons sit at x -330, -110, 110 and 330, named Booster1 to Booster4 in hammer,
            // jump, plus, swap order.
            boosters[i] = Build.Button("Booster" + (i + 1), canvas).At(-330 + 220 * i, -720, 160, 160);
            // The sprite names make show list Booster1 as [booster_hammer] and so on.
            boosters[i].GetComponent<Image>().sprite = Placeholder(boosterNames[i]);
            // Each booster has a counter reading "0" with an AddBooster button on the same spot,
            // and a particle object that starts inactive.
            Build.Text("Count", Build.Image("CounterImage", boosters[i]).At(60, -60, 50, 50), "0");
            Build.Button("AddBooster", boosters[i], "+").At(60, -60, 50, 50);
            Build.Object("BoosterParticle", boosters[i], false);
        }

        // Effects, popups and the tutorial over the board.
        GameObject foreground = Build.Object("ForegroundCanvas").At(540, 960, 1080, 1920);
        GameObject halo = Build.Image("Halo", foreground).At(0, 0, 150, 150);
        GameObject haloParticle = Build.Object("HaloParticle", foreground);
        GameObject cartoonBoomEffect = Build.Image("CartoonBoomEffect", foreground).At(0, 0, 150, 150);
        GameObject grassEffect = Build.Object("GrassEffect", foreground);
        GameObject blackImage = Build.Image("BlackImage", foreground).At(0, 0, 1080, 1920);
        // The dimming layer is 60% opaque black; as an Image without a sprite, the show command
        // never lists it.
        blackImage.GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);

        // Panels passed to Slides start transparent and are revealed by SlideAnimation. Panels
        // only passed to Build.Hide, such as OfferPopup and those Popup builds, get no
        // SlideAnimation.
        GameObject levelFailedPopup = Build.Animated("LevelFailedPopup", foreground).At(0, 0, 800, 900);
        Build.Text("LevelText", levelFailedPopup).At(0, 300);
        Build.Text("ScoreText", levelFailedPopup).At(0, 150);
        Build.Button("RetryButton", levelFailedPopup, "Retry").At(-150, -300, 250, 100);
        Build.Button("ExitLevelButton", levelFailedPopup, "Exit").At(150, -300, 250, 100);
        Slides(levelFailedPopup);

        GameObject levelCompletedPopup = Build.Animated("LevelCompletedPopup", foreground).At(0, 0, 800, 900);
        Build.Text("LevelText", levelCompletedPopup).At(0, 300);
        GameObject leftStar = Star("LeftStar", levelCompletedPopup, "star_left_small", -200);
        GameObject middleStar = Star("MiddleStar", levelCompletedPopup, "star_big", 0);
        GameObject rightStar = Star("RightStar", levelCompletedPopup, "star_right_small", 200);
        Build.Text("ScoreText", levelCompletedPopup).At(0, 0);
        GameObject lightEffect = Build.Image("LightEffect", levelCompletedPopup);
        GameObject fireworks = Build.Image("Fireworks", levelCompletedPopup);
        // This button is both a child of the popup and UIController's continueOnLevelCompleted.
        GameObject continueButton = Build.Button("NextButton", levelCompletedPopup, "Continue").At(0, -300, 300, 100);
        Slides(levelCompletedPopup);

        GameObject offerPopup = Build.Image("OfferPopup", foreground).At(0, 0, 800, 900);
        Build.Text("InfoText", offerPopup).At(0, 300);
        Build.Text("OfferText", offerPopup).At(0, 100);
        // OfferPriceText is a child of ContinueButton, offset into its right half.
        Build.Text("OfferPriceText", Build.Button("ContinueButton", offerPopup, "Continue").At(0, -150, 300, 100)).At(100, 0);
        Build.Button("GiveUpButton", offerPopup, "Give up").At(0, -300, 300, 100);
        // Without SlideAnimation, a SlideInTrigger on this popup changes nothing here.
        Build.Hide(offerPopup);

        GameObject settingsPopup = Build.Animated("SettingsPopup", foreground).At(0, 0, 800, 900);
        Build.Text("SettingsTitle", settingsPopup, "Settings").At(0, 380);
        Build.Scrollbar("MusicOnOff", settingsPopup).At(100, 200, 200, 60);
        Build.Scrollbar("SoundOnOff", settingsPopup).At(100, 80, 200, 60);
        Build.Button("CloseSettingsButton", settingsPopup, "Close").At(0, -300, 300, 100);
        Slides(settingsPopup);

        GameObject exitQuestionPopup = Build.Animated("ExitQuestionPopup", foreground).At(0, 0, 800, 600);
        Build.Text("Question", exitQuestionPopup, "Leave the level?").At(0, 150);
        Build.Button("LeaveButton", exitQuestionPopup, "Exit").At(-150, -150, 250, 100);
        Build.Button("StayButton", exitQuestionPopup, "Stay").At(150, -150, 250, 100);
        Slides(exitQuestionPopup);

        // The booster shops: "Price/Text" shows the player's gold; the options are Boosters'
        // BuyBoosterNOptionM.
        string[][] offers =
        {
            new[] { "3 hammers: 29 gold", "6 hammers: 56 gold", "9 hammers: 79 gold" },
            new[] { "3 jumps: 44 gold", "6 jumps: 82 gold", "9 jumps: 116 gold" },
            new[] { "3 plus: 44 gold", "6 plus: 82 gold", "9 plus: 116 gold" },
            new[] { "1 swap: 24 gold" },
        };
        GameObject[] boosterShops = new GameObject[4];
        // Shops are named Booster1Shop to Booster4Shop. The swap shop has one offer, so it has
        // Option1 only.
        for (int i = 0; i < 4; i++)
        {
            boosterShops[i] = Build.Animated("Booster" + (i + 1) + "Shop", foreground).At(0, 0, 800, 900);
            Build.Text("Text", Build.Image("Price", boosterShops[i]).At(0, 350, 300, 80));
            for (int j = 0; j < offers[i].Length; j++)
            {
                // Options stack 150 apart: Option1 at y 150, Option2 at 0, Option3 at -150.
                Build.Button("Option" + (j + 1), boosterShops[i], offers[i][j]).At(0, 150 - 150 * j, 600, 120);
            }
            Build.Button("CloseShopButton", boosterShops[i], "Close").At(0, -350, 300, 100);
            Slides(boosterShops[i]);
        }

        // The same builder as the Map scene; the amount text and scroll come back through out
        // parameters for UIController.
        GameObject goldShop = GoldShop(foreground, out GameObject goldAmountInShop, out GameObject goldShopScroll);

        GameObject infoPopup = Popup(foreground, "InfoPopup", "Purchase completed");
        GameObject netConnectionPopup = Popup(foreground, "NetConnectionPopup", "No internet connection");
        // Unlike the Map scene's loading screen, this one starts inactive.
        GameObject levelLoadingScreen = Build.Image("LevelLoadingScreen", foreground, null, false).At(0, 0, 1080, 1920);
        Build.Text("LoadingText", levelLoadingScreen, "Loading...");

        GameObject mascot = Build.Image("Mascot", foreground).At(-300, -450, 300, 300);
        mascot.GetComponent<Image>().sprite = Placeholder("mascot");
        GameObject chatBubble = Build.Image("ChatBubble", foreground).At(100, -300, 500, 200);
        // A scene without tutorial lines, such as "Level", gets an empty array and so no
        // TutorialText objects.
        string[] lines = tutorialTexts.TryGetValue(sceneName, out string[] found) ? found : new string[0];
        // Only TutorialText1 starts active. Objects are numbered from 1 while the array is indexed
        // from 0, so texts[2] is TutorialText3.
        GameObject[] texts = lines.Select((line, i) => Build.Text("TutorialText" + (i + 1), chatBubble, line, i == 0)).ToArray();
        GameObject[] arrows = new GameObject[tutorialArrows.TryGetValue(sceneName, out int count) ? count : 0];
        for (int i = 0; i < arrows.Length; i++)
        {
            // Only Level1's Arrow1 starts visible; every arrow waits at (0, -600) with the arrow
            // sprite.
            arrows[i] = Build.Image("Arrow" + (i + 1), foreground, null, sceneName == "Level1" && i == 0).At(0, -600, 80, 120);
            arrows[i].GetComponent<Image>().sprite = Placeholder("arrow");
        }

        // The managers, in their Start order (scene-inventory.md §3.1). TouchController has no
        // Start; it updates first, so that the back key that UIController's Update takes to close
        // the gold shop does not also open the exit question.
        Build.Object("TouchController").AddComponent<TouchController>();
        GameObject manager = Build.Object("LevelManager");
        // UIController, LevelDesignController and GameMechanicController share the LevelManager
        // object, added in that order. Every UIController field below comes from an object built
        // above.
        UIController ui = manager.AddComponent<UIController>();
        ui.foregroundCanvas = foreground;
        ui.levelFailedPopup = levelFailedPopup;
        ui.levelCompletedPopup = levelCompletedPopup;
        ui.halo = halo;
        ui.haloParticle = haloParticle;
        ui.cartoonBoomEffect = cartoonBoomEffect;
        ui.leftStar = leftStar;
        ui.middleStar = middleStar;
        ui.rightStar = rightStar;
        ui.offerPopup = offerPopup;
        ui.settingsPopup = settingsPopup;
        ui.blackImage = blackImage;
        ui.exitQuestionPopup = exitQuestionPopup;
        ui.grassEffect = grassEffect;
        ui.lightEffect = lightEffect;
        ui.fireworks = fireworks;
        ui.continueOnLevelCompleted = continueButton;
        ui.booster1Shop = boosterShops[0];
        ui.booster2Shop = boosterShops[1];
        ui.booster3Shop = boosterShops[2];
        ui.booster4Shop = boosterShops[3];
        ui.goldShop = goldShop;
        ui.goldShopScroll = goldShopScroll;
        ui.goldAmountInShop = goldAmountInShop;
        ui.infoPopup = infoPopup;
        ui.netConnectionPopup = netConnectionPopup;
        ui.moveCount = moveCount;
        ui.timer = timer;
        ui.levelLoadingScreen = levelLoadingScreen;
        ui.currentBackgroundImage = background;
        ui.backgroundImages = backgrounds;
        manager.AddComponent<LevelDesignController>();
        manager.AddComponent<GameMechanicController>();

        GameObject buttons = Build.Object("BoosterManager");
        // Boosters gets the four booster buttons in Booster1 to Booster4 order.
        buttons.AddComponent<Boosters>().boosters = boosters;
        buttons.AddComponent<ButtonEvents>();

        // This scene's text and arrow arrays, empty for scenes without a tutorial.
        TutorialController tutorial = Build.Object("TutorialController").AddComponent<TutorialController>();
        tutorial.mascot = mascot;
        tutorial.chatBubble = chatBubble;
        tutorial.texts = texts;
        tutorial.arrows = arrows;
    }

    /// <summary>
    /// The level grid for the host's board command: a status line, a line per row (a symbol per
    /// tile), and the legend.
    /// </summary>
    public static string Board()
    {
        GameObject[] rows = GameObject.FindGameObjectsWithTag("row");
        GameMechanicController mechanic = GameMechanicController.Instance;
        // Only the rows built by Level carry the "row" tag, so any other scene, or no
        // GameMechanicController instance, gives the fallback line.
        if (rows.Length == 0 || mechanic == null)
        {
            return "no level board in this scene" + System.Environment.NewLine;
        }
        StringBuilder board = new StringBuilder();
        // global:: is needed because inside Scenes the bare name Level means the Level method.
        board.AppendLine("Moves " + global::Level.Instance.Moves + ", Hearts " + global::Level.Instance.Hearts
            + ", Score " + global::Level.Instance.Score + ", Stars " + global::Level.Instance.Stars);
        board.AppendLine("  1234567");
        // Sorting by name yields Row1 to Row9 in numeric order only because each row number is one
        // digit. Substring(3) strips "Row" to leave that digit as the line label, so a line reads
        // like "3 .#+o*..".
        foreach (GameObject row in rows.OrderBy(r => r.name))
        {
            board.Append(row.name.Substring(3) + " ");
            for (int c = 1; c <= 7; c++)
            {
                board.Append(Symbol(row.transform.Find("Column" + c).gameObject, mechanic));
            }
            board.AppendLine();
        }
        board.AppendLine(". no path  # covered  + can open  x locked  o open  0-9 a-k hint (a = 10)  ? far  * item  X locked item  E enemy");
        return board.ToString();
    }

    private static char Symbol(GameObject tile, GameMechanicController mechanic)
    {
        // An inactive tile counts as off the path, whatever its children show.
        if (!tile.activeSelf)
        {
            return '.';
        }
        bool ivy = tile.transform.GetChild(2).gameObject.activeSelf;
        GameObject content = tile.transform.GetChild(3).gameObject;
        bool locked = mechanic.LockedPathArrayContains(tile);
        // A visible object wins over ivy and hints: an enemy prints E even on a locked tile, and
        // any other object prints X when locked and * otherwise.
        if (content.activeSelf)
        {
            return content.tag == "Enemy" ? 'E' : locked ? 'X' : '*';
        }
        if (ivy)
        {
            // Under ivy, locked takes precedence over movable.
            return locked ? 'x' : mechanic.IsMovablePath(tile) ? '+' : '#';
        }
        GameObject hint = tile.transform.GetChild(1).gameObject;
        // A cleared tile with no hint shown is open.
        if (!hint.activeSelf)
        {
            return 'o';
        }
        string text = hint.GetComponent<Text>().text;
        // Hints up to 9 print as digits and 10 and above as letters: "7" gives '7' and "12" gives
        // 'a' + 2 = 'c'. Text that is not a whole number gives '?'.
        return int.TryParse(text, out int distance) ? (distance < 10 ? (char)('0' + distance) : (char)('a' + distance - 10)) : '?';
    }

    /// <summary>
    /// A blank sprite set in the editor (backgrounds, boosters, mascot), named for the show command.
    /// </summary>
    private static Sprite Placeholder(string name)
    {
        // Only the name is set, and show prints it in brackets.
        return new Sprite { name = name };
    }

    private static GameObject Star(string name, GameObject popup, string sprite, float x)
    {
        // Stars share y 150 in the completed popup: LeftStar at x -200, MiddleStar at 0, RightStar
        // at 200.
        GameObject star = Build.Image(name, popup).At(x, 150, 150, 150);
        star.GetComponent<Image>().sprite = Placeholder(sprite);
        star.AddComponent<Animator>();
        return star;
    }

    /// <summary>
    /// Gives an Animator-driven panel its slide animation: it starts out of sight.
    /// </summary>
    private static void Slides(GameObject panel)
    {
        // Hidden before the component is added, which matches SlideAnimation starting in the
        // not-shown state.
        Build.Hide(panel);
        panel.AddComponent<SlideAnimation>();
    }

    /// <summary>
    /// Stands in for the panels' slide animation (an asset in the editor): a frame with a
    /// "SlideInTrigger" slides the panel in or out (a trigger is a flag, so two in one frame are
    /// one).
    /// </summary>
    public class SlideAnimation : MonoBehaviour
    {
        /// <summary>
        /// Whether the panel is currently opaque; it starts false to match the hidden panel.
        /// </summary>
        private bool shown;
        /// <summary>
        /// How many SlideInTrigger entries have already been acted on.
        /// </summary>
        private int triggers;

        private void Start()
        {
            StartCoroutine(Follow());
        }

        // Each frame after the scripts' Updates, as the Animator does.
        private IEnumerator Follow()
        {
            while (true)
            {
                // The Animator's trigger list is counted each pass, and only growth past the tally
                // acts. Growth by two still flips the panel once, because the tally jumps straight
                // to the new count.
                int count = GetComponent<Animator>().triggers.Count(t => t == "SlideInTrigger");
                if (count > triggers)
                {
                    triggers = count;
                    shown = !shown;
                    // Inactive children are included, but only Image and Text change alpha; TMP
                    // text and other Graphic kinds keep their colour.
                    foreach (Graphic graphic in gameObject.GetComponentsInChildren<Graphic>(true).Where(g => g is Image || g is Text))
                    {
                        Color color = graphic.color;
                        color.a = shown ? 1 : 0;
                        graphic.color = color;
                    }
                }
                yield return null;
            }
        }
    }
}
