/*
 * Holds the settings and running counters of the level being played: playground size, starting
 * cell, required items, a move or time limit, hearts, score and stars. Create fills it with a move
 * limit and CreateCountdownMode with a time limit, both taking the level id from
 * Game.Instance.Level. Other code then reads and updates it through the static Instance and the
 * property accessors.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level : MonoBehaviour
{
    #region GAME DATA
    /// <summary>
    /// Keyed by MatrixProperty Row and Column. It is null until Create or CreateCountdownMode runs,
    /// so GetPlaygroundAreaValue fails before then.
    /// </summary>
    private Dictionary<MatrixProperty, int> _playgroundArea;
    /// <summary>
    /// Null until SetStartingPointValue is called, so GetStartingPointValue fails before that.
    /// </summary>
    private Dictionary<MatrixProperty, int> _startingPoint;
    private List<CollectableItem> _requiredItems;

    private int _levelID;
    private int _paths;
    private int _moves;
    private int _hearts;
    private int _mode;
    private int _score;
    private int _stars;
    private float _time;
    #endregion

    #region GET SET
    #region GENERAL
    #region FUNCTIONS
    public int GetPlaygroundAreaValue(MatrixProperty type)
    {
        return _playgroundArea[type];
    }

    public int GetStartingPointValue(MatrixProperty type)
    {
        return _startingPoint[type];
    }

    /// <summary>
    /// Builds a new dictionary on each call rather than updating entries, so both Row and Column
    /// are always present afterwards.
    /// </summary>
    public void SetStartingPointValue(int row, int column)
    {
        _startingPoint = new Dictionary<MatrixProperty, int>();
        _startingPoint.Add(MatrixProperty.Row, row);
        _startingPoint.Add(MatrixProperty.Column, column);
    }
    #endregion

    #region PROPERTIES
    public List<CollectableItem> RequiredItems
    {
        get { return _requiredItems; }
        set { _requiredItems = value; }
    }

    public int LevelID
    {
        get { return _levelID; }
        set { _levelID = value; }
    }

    public int Paths
    {
        get { return _paths; }
        set { _paths = value; }
    }

    public int Moves
    {
        get { return _moves; }
        set { _moves = value; }
    }

    public int Hearts
    {
        get { return _hearts; }
        set { _hearts = value; }
    }

    public int Mode
    {
        get { return _mode; }
        set { _mode = value; }
    }

    public int Score
    {
        get { return _score; }
        set { _score = value; }
    }

    public int Stars
    {
        get { return _stars; }
        set { _stars = value; }
    }

    public float Time
    {
        get { return _time; }
        set
        {
            // Zero or negative values store 0; for example, setting -3.5 leaves Time at 0.
            if (value > 0) _time = value;
            else _time = 0;
        }
    }
    #endregion
    #endregion

    #region FOR SINGLETON
    public static Level Instance { get; private set; }
    #endregion
    #endregion

    /// <summary>
    /// Instance is set in Start rather than Awake, so it stays null during other components' Awake
    /// and until this Start runs.
    /// </summary>
    private void Start() { Instance = this; }

    #region MATHODS
    public void Create(int paths, int moves, int hearts, int mode, int playgroundRow, int playgroundColumn, List<CollectableItem> requiredItems)
    {
        // The level id comes from Game.Instance.Level, not from a parameter, so Game.Instance must
        // exist before this is called.
        LevelID = Game.Instance.Level;
        Paths = paths;
        Moves = moves;
        Hearts = hearts;
        Mode = mode;
        // Score and Stars are reset to 0 so that a reused Level object starts fresh.
        Score = 0;
        Stars = 0;

        _playgroundArea = new Dictionary<MatrixProperty, int>();
        _playgroundArea.Add(MatrixProperty.Row, playgroundRow);
        _playgroundArea.Add(MatrixProperty.Column, playgroundColumn);

        _requiredItems = new List<CollectableItem>();
        // The caller's list is kept by reference, so later changes to it show through
        // RequiredItems.
        RequiredItems = requiredItems;
    }

    /// <summary>
    /// Works like Create but sets Time instead of Moves, leaving Moves at whatever it held. The int
    /// time passes through the Time setter, which clamps it at zero.
    /// </summary>
    public void CreateCountdownMode(int paths, int time, int hearts, int mode, int playgroundRow, int playgroundColumn, List<CollectableItem> requiredItems)
    {
        LevelID = Game.Instance.Level;
        Paths = paths;
        Time = time;
        Hearts = hearts;
        Mode = mode;
        Score = 0;
        Stars = 0;

        _playgroundArea = new Dictionary<MatrixProperty, int>();
        _playgroundArea.Add(MatrixProperty.Row, playgroundRow);
        _playgroundArea.Add(MatrixProperty.Column, playgroundColumn);

        _requiredItems = new List<CollectableItem>();
        RequiredItems = requiredItems;
    }
    #endregion
}
