/*
 * Builds and queries a grid playground made of path cells, each stored as a two-character
 * row-then-column string, plus the subset of those cells that hold collectable objects. On Start
 * it does one of two things. For certain levels in mode 2 it lays out a fixed tutorial grid.
 * Otherwise it grows a random connected path from a random start cell, then places each required
 * item on an empty cell chosen by its distance from the start. Every distance, hint and placement
 * method reads pathArray and filledPathArray, so the layout must be built before those methods are
 * called. Visuals change by locating scene objects tagged "row", their "ColumnN" children, and the
 * IvyImage, ObjectImage, PathImage or HintText children beneath those.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LevelDesignController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start rather than Awake, so it stays null until this component's Start has run;
    /// other scripts must not read it earlier.
    /// </summary>
    public static LevelDesignController Instance { get; private set; }
    /// <summary>
    /// Playground cells as the row digit followed by the column digit, so row 4, column 2 is "42".
    /// Every parser reads exactly one character for each coordinate, so rows and columns must stay
    /// single digits. List order matters: FindShortestPath and FindLongestPath use indexes into it,
    /// and CreateAdjacencyMatrixForDijkstra builds its matrix in the same order.
    /// </summary>
    public ArrayList pathArray;
    /// <summary>
    /// Cells that hold a placed object, using the same encoding and always also present in
    /// pathArray. Placement appends here immediately, so IsThePointFull excludes those cells from
    /// later placements, and GetDistanceOfTheClosestObject measures hints against them.
    /// </summary>
    public ArrayList filledPathArray;


    public ArrayList distancesOfObject;

    /// <summary>
    /// Decides in Start whether the fixed tutorial layout replaces random generation.
    /// </summary>
    public bool tutorial;

    void Start()
    {
        Instance = this;

        // Only mode 2 has tutorials, and within it only levels 1, 2, 11, 21, 31 and 41; every
        // other combination gets a random playground.
        if (Level.Instance.Mode == 2 && (Game.Instance.Level == 1 || Game.Instance.Level == 2
            || Game.Instance.Level == 11 || Game.Instance.Level == 21 || Game.Instance.Level == 31
            || Game.Instance.Level == 41))
        {
            tutorial = true;
        }

        // The lists are created before either branch because both branches add cells to them right
        // away.
        pathArray = new ArrayList();
        filledPathArray = new ArrayList();
        distancesOfObject = new ArrayList();
        if (tutorial)
        {
            PrepareSceneForTutorial();
        }
        else
        {
            // Level.Instance.Paths is the total number of cells, including the start cell.
            GeneratePlayground(Level.Instance.Paths);

            // Must run after GeneratePlayground, because placement measures distances over the
            // finished pathArray from the start cell stored there.
            AddObjectsInPlayground();
        }

    }

    /// <summary>
    /// Hard-codes the path cells, start cell and object cells for each tutorial level, then reveals
    /// those cells the same way GeneratePlayground does. RequiredItems must have at least as many
    /// entries as the indexes used below: index 0 for level 1, index 1 for level 2, and index 2 for
    /// levels 11, 21, 31 and 41. An unlisted level adds no cells, and the reveal loop then does
    /// nothing.
    /// </summary>
    public void PrepareSceneForTutorial()
    {
        if (Game.Instance.Level == 1)
        {

            // The start cell (4,2) is also the first path entry, so distance searches from the
            // start find it in pathArray.
            Level.Instance.SetStartingPointValue(4, 2);

            pathArray.Add(4.ToString() + 2.ToString());
            pathArray.Add(4.ToString() + 3.ToString());
            pathArray.Add(4.ToString() + 4.ToString());
            pathArray.Add(4.ToString() + 5.ToString());


            // The object cell is recorded before its image is set, so hints see it.
            // ChangeObjectImage loads the item sprite into ObjectImage but keeps it inactive
            // (setActive false), shows the IvyImage and gives the object the item's tag.
            filledPathArray.Add(4.ToString() + 5.ToString());
            ChangeObjectImage(4, 5, "ObjectImage",
                                          "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[0].imageName, false, true, Level.Instance.RequiredItems[0].tagName);


        }
        else if (Game.Instance.Level == 2)
        {

            Level.Instance.SetStartingPointValue(4, 2);

            pathArray.Add(4.ToString() + 2.ToString());
            pathArray.Add(4.ToString() + 3.ToString());
            pathArray.Add(4.ToString() + 4.ToString());
            pathArray.Add(4.ToString() + 5.ToString());
            pathArray.Add(4.ToString() + 6.ToString());
            pathArray.Add(3.ToString() + 6.ToString());
            pathArray.Add(5.ToString() + 6.ToString());

            filledPathArray.Add(4.ToString() + 6.ToString());
            ChangeObjectImage(4, 6, "ObjectImage",
                                          "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[1].imageName, false, true, Level.Instance.RequiredItems[1].tagName);


            // Two object cells sit next to each other at (4,6) and (3,6), each holding a different
            // item.
            filledPathArray.Add(3.ToString() + 6.ToString());
            ChangeObjectImage(3, 6, "ObjectImage",
                                         "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[0].imageName, false, true, Level.Instance.RequiredItems[0].tagName);


        }
        else if (Game.Instance.Level == 11)
        {

            Level.Instance.SetStartingPointValue(4, 2);

            pathArray.Add(4.ToString() + 2.ToString());
            pathArray.Add(4.ToString() + 3.ToString());
            pathArray.Add(4.ToString() + 4.ToString());
            pathArray.Add(4.ToString() + 5.ToString());
            pathArray.Add(4.ToString() + 6.ToString());
            pathArray.Add(3.ToString() + 6.ToString());
            pathArray.Add(3.ToString() + 7.ToString());
            pathArray.Add(5.ToString() + 6.ToString());
            pathArray.Add(5.ToString() + 7.ToString());

            filledPathArray.Add(3.ToString() + 6.ToString());
            ChangeObjectImage(3, 6, "ObjectImage",
                                         "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[2].imageName, false, true, Level.Instance.RequiredItems[2].tagName);


            filledPathArray.Add(3.ToString() + 7.ToString());
            ChangeObjectImage(3, 7, "ObjectImage",
                                         "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[0].imageName, false, true, Level.Instance.RequiredItems[0].tagName);


            filledPathArray.Add(5.ToString() + 7.ToString());
            ChangeObjectImage(5, 7, "ObjectImage",
                                          "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[1].imageName, false, true, Level.Instance.RequiredItems[1].tagName);

        }
        else if (Game.Instance.Level == 21)
        {

            Level.Instance.SetStartingPointValue(2, 2);

            pathArray.Add(2.ToString() + 2.ToString());
            pathArray.Add(2.ToString() + 3.ToString());
            pathArray.Add(2.ToString() + 4.ToString());
            pathArray.Add(2.ToString() + 5.ToString());
            pathArray.Add(2.ToString() + 6.ToString());
            pathArray.Add(3.ToString() + 6.ToString());
            pathArray.Add(4.ToString() + 4.ToString());
            pathArray.Add(4.ToString() + 5.ToString());
            pathArray.Add(4.ToString() + 6.ToString());
            pathArray.Add(5.ToString() + 4.ToString());


            filledPathArray.Add(2.ToString() + 5.ToString());
            ChangeObjectImage(2, 5, "ObjectImage",
                                         "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[2].imageName, false, true, Level.Instance.RequiredItems[2].tagName);

            filledPathArray.Add(3.ToString() + 6.ToString());
            ChangeObjectImage(3, 6, "ObjectImage",
                                          "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[0].imageName, false, true, Level.Instance.RequiredItems[0].tagName);


        }
        else if (Game.Instance.Level == 31)
        {

            // Here the start (3,4) lies in the middle of the cell list rather than first; the
            // index searches in FindShortestPath and FindLongestPath find it by value, so its
            // position does not matter.
            Level.Instance.SetStartingPointValue(3, 4);

            pathArray.Add(2.ToString() + 3.ToString());
            pathArray.Add(2.ToString() + 4.ToString());
            pathArray.Add(2.ToString() + 5.ToString());
            pathArray.Add(2.ToString() + 6.ToString());
            pathArray.Add(3.ToString() + 2.ToString());
            pathArray.Add(3.ToString() + 3.ToString());
            pathArray.Add(3.ToString() + 4.ToString());
            pathArray.Add(3.ToString() + 5.ToString());
            pathArray.Add(3.ToString() + 6.ToString());
            pathArray.Add(4.ToString() + 3.ToString());
            pathArray.Add(4.ToString() + 4.ToString());
            pathArray.Add(4.ToString() + 5.ToString());
            pathArray.Add(4.ToString() + 6.ToString());
            pathArray.Add(5.ToString() + 2.ToString());
            pathArray.Add(5.ToString() + 3.ToString());
            pathArray.Add(5.ToString() + 4.ToString());
            pathArray.Add(5.ToString() + 5.ToString());


            filledPathArray.Add(3.ToString() + 2.ToString());
            ChangeObjectImage(3, 2, "ObjectImage",
                                         "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[0].imageName, false, true, Level.Instance.RequiredItems[0].tagName);

            filledPathArray.Add(4.ToString() + 6.ToString());
            ChangeObjectImage(4, 6, "ObjectImage",
                                        "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[1].imageName, false, true, Level.Instance.RequiredItems[1].tagName);


            filledPathArray.Add(2.ToString() + 6.ToString());
            ChangeObjectImage(2, 6, "ObjectImage",
                                          "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[2].imageName, false, true, Level.Instance.RequiredItems[2].tagName);


        }
        else if (Game.Instance.Level == 41)
        {


            // Start (3,2) is listed among the path cells below, which keeps it reachable for the
            // distance searches.
            Level.Instance.SetStartingPointValue(3, 2);


            pathArray.Add(2.ToString() + 3.ToString());
            pathArray.Add(2.ToString() + 4.ToString());
            pathArray.Add(2.ToString() + 5.ToString());
            pathArray.Add(3.ToString() + 2.ToString());
            pathArray.Add(3.ToString() + 3.ToString());
            pathArray.Add(3.ToString() + 4.ToString());
            pathArray.Add(3.ToString() + 5.ToString());
            pathArray.Add(3.ToString() + 6.ToString());
            pathArray.Add(4.ToString() + 3.ToString());
            pathArray.Add(4.ToString() + 4.ToString());
            pathArray.Add(4.ToString() + 5.ToString());
            pathArray.Add(5.ToString() + 4.ToString());
            pathArray.Add(6.ToString() + 4.ToString());
            pathArray.Add(6.ToString() + 5.ToString());
            pathArray.Add(6.ToString() + 6.ToString());


            filledPathArray.Add(3.ToString() + 6.ToString());
            ChangeObjectImage(3, 6, "ObjectImage",
                                          "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[0].imageName, false, true, Level.Instance.RequiredItems[0].tagName);


            filledPathArray.Add(6.ToString() + 6.ToString());
            ChangeObjectImage(6, 6, "ObjectImage",
                                          "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[1].imageName, false, true, Level.Instance.RequiredItems[1].tagName);


            filledPathArray.Add(4.ToString() + 4.ToString());
            ChangeObjectImage(4, 4, "ObjectImage",
                                          "Sprites/LevelScene/Objects/", Level.Instance.RequiredItems[2].imageName, false, true, Level.Instance.RequiredItems[2].tagName);

        }
        #region Showing the path on the screen


        // Reveal step: for each path cell, search every row object for its column child, activate
        // it and tint its ivy.
        GameObject[] rows = GameObject.FindGameObjectsWithTag("row");
        // Matching is by name, so the sort order does not change which children are activated; it
        // only fixes the visiting order.
        var sortedRowArray = rows.OrderBy(go => go.name).ToList();
        foreach (string path in pathArray)
        {
            // Parses the single row digit and the single column digit, so "42" yields row 4 and
            // column 2.
            int row = System.Convert.ToInt32(path.Substring(0, 1));
            int column = System.Convert.ToInt32(path.Substring(1, 1));

            // Visits child indexes 0 up to the grid's column count, so each row object needs at
            // least that many children or GetChild throws.
            for (int i = 0; i < Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Column); i++)//Column sayısı kadar dön
            {
                foreach (var go in sortedRowArray)
                {
                    if (go.name == "Row" + row.ToString() && go.transform.GetChild(i).name == "Column" + column.ToString())
                    {
                        go.transform.GetChild(i).gameObject.SetActive(true);
                        // White ivy at alpha 140 of 255 marks the cell as part of the path while
                        // staying partly see-through.
                        SetIvyColor(go.transform.GetChild(i).gameObject, 255, 255, 255, 140);
                    }
                }

            }

        }
        #endregion

    }

    /// <summary>
    /// Picks a random start cell, then grows a connected set of cells one orthogonal neighbor at a
    /// time until it holds totalPoint cells. It reveals them in the scene and marks the start with
    /// a path sprite. totalPoint must not exceed the number of grid cells; otherwise no free
    /// neighbor ever remains and the retry loop never ends.
    /// </summary>
    public void GeneratePlayground(int totalPoint)
    {
        // The start cell counts as one of the points, so only totalPoint - 1 more are grown. For
        // example, Paths = 5 runs four growth steps and yields five cells. A value of 0 or 1 still
        // yields just the start.
        totalPoint--;

        // Integer Random.Range excludes its upper bound, so the +1 gives rows 1 through the grid's
        // row count.
        int row = Random.Range(1, Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Row) + 1);
        int column = Random.Range(1, Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Column) + 1);

        // Stored on Level before any item placement, because AddObjectsInPlayground reads the
        // start back from there.
        Level.Instance.SetStartingPointValue(row, column);

        pathArray.Add(row.ToString() + column.ToString());

        for (int j = 0; j < totalPoint; j++)
        {
            // Any existing cell can be the growth center, so the shape spreads in branches rather
            // than as a single line.
            string centerPoint = SelectCenterPath();

            int centerRow = System.Convert.ToInt32(centerPoint.Substring(0, 1));
            int centerColumn = System.Convert.ToInt32(centerPoint.Substring(1, 1));

            if (!FindRandomPath(centerRow, centerColumn))
            {
                // A center with no free neighbor adds nothing, so the counter is stepped back to
                // retry with a new random center; only successful growth counts toward the total.
                j--;
                continue;
            }

        }
        #region Showing the path on the screen

        GameObject[] rows = GameObject.FindGameObjectsWithTag("row");
        var sortedRowArray = rows.OrderBy(go => go.name).ToList();

        foreach (string path in pathArray)
        {
            int pathRow = System.Convert.ToInt32(path.Substring(0, 1));
            int pathColumn = System.Convert.ToInt32(path.Substring(1, 1));

            for (int i = 0; i < Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Column); i++)//Column sayısı kadar dön
            {
                foreach (var go in sortedRowArray)
                {
                    if (go.name == "Row" + pathRow.ToString() && go.transform.GetChild(i).name == "Column" + pathColumn.ToString())
                    {
                        go.transform.GetChild(i).gameObject.SetActive(true);
                        SetIvyColor(go.transform.GetChild(i).gameObject, 255, 255, 255, 140);
                    }
                }

            }

        }

        #endregion

        // Shows the path02 sprite on the start cell's PathImage and hides its ivy, which sets the
        // start apart from the other cells.
        ChangeObjectImage(row, column, "PathImage", "Sprites/LevelScene/Paths/", "path02", true, false);

    }

    /// <summary>
    /// Places every required item totalAmount times. Each copy goes at the point returned by the
    /// maxDistance overload of GetTheFurhestPoint when the item's maxDistance flag is set,
    /// otherwise at a cell whose shortest-path distance from the start equals minDistance. Enough
    /// empty cells must remain, because the fallback picks fail on an empty candidate list.
    /// </summary>
    public void AddObjectsInPlayground()
    {
        foreach (CollectableItem item in Level.Instance.RequiredItems)
        {
            for (int i = 0; i < item.totalAmount; i++)
            {

                string point = string.Empty;

                if (item.maxDistance)
                {
                    // The flag itself is passed, so this overload always takes its maxDistance
                    // branch here and never returns null.
                    point = GetTheFurhestPoint(Level.Instance.GetStartingPointValue(MatrixProperty.Row),
                 Level.Instance.GetStartingPointValue(MatrixProperty.Column), item.maxDistance, item.offset);
                }
                else
                {
                    point = GetTheFurhestPoint(Level.Instance.GetStartingPointValue(MatrixProperty.Row),
                    Level.Instance.GetStartingPointValue(MatrixProperty.Column), item.minDistance);
                }



                int row = System.Convert.ToInt32(point.Substring(0, 1));
                int column = System.Convert.ToInt32(point.Substring(1, 1));

                // Recorded before the next copy is placed, so IsThePointFull treats this cell as
                // taken and no two objects share a cell.
                filledPathArray.Add(row.ToString() + column.ToString());

                // The object image is loaded but left inactive and the ivy is shown, so placed
                // objects start hidden under ivy.
                ChangeObjectImage(row, column, "ObjectImage",
                "Sprites/LevelScene/Objects/", item.imageName, false, true, item.tagName);

            }
        }



    }
    /// <summary>
    /// Returns a uniformly random existing path cell; Random.Range with integers excludes Count, so
    /// the index is always valid when the list is non-empty.
    /// </summary>
    private string SelectCenterPath()
    {
        int number = Random.Range(0, pathArray.Count);

        return pathArray[number].ToString();
    }

    /// <summary>
    /// Collects the orthogonal neighbors of the center that lie inside the grid (rows and columns
    /// from 1 to the grid size) and are not already path cells, then appends one at random. For
    /// example, at center (1,1) on a 5x5 grid with "12" taken, only "21" qualifies and is added.
    /// Returns false when all four neighbors are out of bounds or taken.
    /// </summary>
    public bool FindRandomPath(int centerRow, int centerColumn)
    {
        int row = 0;
        int column = 0;

        ArrayList availablePointArray = new ArrayList();

        if (centerRow > 1)
        {
            row = centerRow - 1;
            column = centerColumn;
            if (!pathArray.Contains(row.ToString() + column.ToString()))
            {
                availablePointArray.Add(row.ToString() + column.ToString());
            }

        }

        if (centerRow < Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Row))
        {
            row = centerRow + 1;
            column = centerColumn;
            if (!pathArray.Contains(row.ToString() + column.ToString()))
            {
                availablePointArray.Add(row.ToString() + column.ToString());
            }
        }

        if (centerColumn > 1)
        {
            row = centerRow;
            column = centerColumn - 1;
            if (!pathArray.Contains(row.ToString() + column.ToString()))
            {
                availablePointArray.Add(row.ToString() + column.ToString());
            }
        }


        if (centerColumn < Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Column))
        {
            row = centerRow;
            column = centerColumn + 1;
            if (!pathArray.Contains(row.ToString() + column.ToString()))
            {
                availablePointArray.Add(row.ToString() + column.ToString());
            }
        }

        // Picks uniformly among the free neighbors, so each has equal chance regardless of
        // direction.
        if (availablePointArray.Count > 0)
        {
            int number = Random.Range(0, availablePointArray.Count);
            pathArray.Add(availablePointArray[number]);

            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Tints only a child named IvyImage among the first four children of a column object; the
    /// column object must have at least four children or GetChild throws.
    /// </summary>
    public void SetIvyColor(GameObject columnObject, byte R, byte G, byte B, byte A)
    {
        for (int i = 0; i < 4; i++)
        {
            if (columnObject.transform.GetChild(i).name == "IvyImage")
            {
                Image image = columnObject.transform.GetChild(i).GetComponent<Image>();
                if (image != null)
                {
                    Color color = new Color32(R, G, B, A);
                    image.color = color;
                }
            }
        }

    }

    /// <summary>
    /// Applies the color to the IvyImage and ObjectImage children among the first four.
    /// </summary>
    public void SetColorOfColumnChilds(GameObject columnObject, byte R, byte G, byte B, byte A)
    {
        // Declared outside the loop, so once a match is found later children re-apply the color to
        // that same image; the end result is both named images tinted with the given color.
        Image image = null;
        for (int i = 0; i < 4; i++)
        {
            if (columnObject.transform.GetChild(i).name == "IvyImage")
            {
                image = columnObject.transform.GetChild(i).GetComponent<Image>();
            }
            else if (columnObject.transform.GetChild(i).name == "ObjectImage")
            {
                image = columnObject.transform.GetChild(i).GetComponent<Image>();
            }

            if (image != null)
            {
                Color color = new Color32(R, G, B, A);
                image.color = color;
            }
        }
    }

    /// <summary>
    /// Changes only the alpha of every Image among the first four children, keeping their RGB.
    /// </summary>
    public void SetPathTransparency(GameObject columnObject, float transparency)
    {
        for (int i = 0; i < 4; i++)
        {
            Image image = columnObject.transform.GetChild(i).GetComponent<Image>();
            if (image != null)
            {
                Color color = image.color;
                // Color alpha is a float, so transparency is expected in 0 to 1, not 0 to 255 as
                // in the byte-based setters.
                color.a = transparency;

                image.color = color;
            }
        }

    }

    /// <summary>
    /// Searches the scene for tagged row objects on every call and returns the one named "Row" plus
    /// the number, or null when none matches.
    /// </summary>
    public GameObject GetGameObjectToRow(int row)
    {
        GameObject[] rows = GameObject.FindGameObjectsWithTag("row");
        var sortedRowArray = rows.OrderBy(go => go.name).ToList();
        foreach (var go in sortedRowArray)
        {
            if (go.name == "Row" + row.ToString())
            {
                return go;
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the "ColumnN" child of the matching row object, searching only the first
    /// column-count children; returns null when the row or column is not found.
    /// </summary>
    public GameObject GetGameObjectToColumn(int row, int column)
    {

        GameObject[] rows = GameObject.FindGameObjectsWithTag("row");
        var sortedRowArray = rows.OrderBy(go => go.name).ToList();

        foreach (var go in sortedRowArray)
        {
            if (go.name == "Row" + row.ToString())
            {
                for (int i = 0; i < Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Column); i++)//Column sayısı kadar dön
                {
                    if (go.transform.GetChild(i).name == "Column" + column.ToString())
                    {
                        return go.transform.GetChild(i).gameObject;
                    }

                }

            }

        }
        return null;
    }

    /// <summary>
    /// Finds the cell at (row, column). Among its first four children, it sets the active state and
    /// the sprite (loaded from Resources at path + imageName) on the child named gameObjectName,
    /// and sets the IvyImage child's active state separately.
    /// </summary>
    public void ChangeObjectImage(int row, int column, string gameObjectName, string path, string imageName, bool setActive, bool ivyImageSetActive)
    {
        for (int i = 0; i < Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Column); i++)//Column sayısı kadar dön
        {
            // GetGameObjectToRow repeats a full scene search on each use in this method; if no row
            // matches it returns null and this access throws.
            if (GetGameObjectToRow(row).transform.GetChild(i).name == "Column" + column.ToString())
            {
                for (int j = 0; j < 4; j++)
                {
                    if (GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).name == gameObjectName)
                    {
                        GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.SetActive(setActive);
                        // Resources.Load returns null for a missing asset, which leaves the Image
                        // with no sprite rather than failing.
                        GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(path + imageName);
                    }
                    if (GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).name == "IvyImage")
                    {
                        GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.SetActive(ivyImageSetActive);
                    }

                }

            }

        }
    }

    /// <summary>
    /// Same as the overload above but also sets the tag of the changed child, which is how placed
    /// objects carry their item's tag.
    /// </summary>
    public void ChangeObjectImage(int row, int column, string gameObjectName, string path, string imageName, bool setActive, bool ivyImageSetActive, string tagName)
    {
        for (int i = 0; i < Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Column); i++)//Column sayısı kadar dön
        {
            if (GetGameObjectToRow(row).transform.GetChild(i).name == "Column" + column.ToString())
            {
                for (int j = 0; j < 4; j++)
                {
                    if (GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).name == gameObjectName)
                    {
                        GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.SetActive(setActive);
                        GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(path + imageName);
                        // Unity throws if tagName is not a tag defined in the project's tag list.
                        GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.tag = tagName;

                    }
                    if (GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).name == "IvyImage")
                    {
                        GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.SetActive(ivyImageSetActive);
                    }

                }

            }

        }
    }


    /// <summary>
    /// Reports whether a cell cannot take a new object. A cell outside pathArray counts as full,
    /// and a path cell counts as full only when filledPathArray holds it. Row and column are
    /// single-character strings compared against each stored entry's two characters.
    /// </summary>
    public bool IsThePointFull(string row, string column)
    {
        bool isFull = false;
        bool isContains = pathArray.Contains(row + column);

        if (isContains)
        {
            foreach (string path in filledPathArray)
            {
                string filledRow = path.Substring(0, 1);
                string filledColumn = path.Substring(1, 1);

                if (row == filledRow && column == filledColumn)
                {
                    isFull = true;
                }
            }

            return isFull;
        }
        else
        {
            // Cells off the path return true so callers never place objects outside the
            // playground.
            return true;
        }

    }

    /// <summary>
    /// Shows a distance number in the cell's HintText child and starts its fade animation.
    /// </summary>
    public void AddHintText(int row, int column, int value, bool setActive)
    {
        for (int i = 0; i < Level.Instance.GetPlaygroundAreaValue(MatrixProperty.Column); i++)//Column sayısı kadar dön
        {
            if (GetGameObjectToRow(row).transform.GetChild(i).name == "Column" + column.ToString())
            {
                for (int j = 0; j < 4; j++)
                {
                    if (GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).name == "HintText")
                    {
                        GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.SetActive(setActive);
                        // Values above 20 appear as "?" and also increment Level.Instance.Moves
                        // instead of showing the number.
                        if (value > 20)
                        {
                            GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.GetComponent<UnityEngine.UI.Text>().text = "?";
                            Level.Instance.Moves++;
                        }
                        else
                        {
                            GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject.GetComponent<UnityEngine.UI.Text>().text = value.ToString();
                        }
                        AnimationManager.Instance.StartTextFadeAnimation(GetGameObjectToRow(row).transform.GetChild(i).GetChild(j).gameObject);
                    }
                }

            }

        }
    }

    /// <summary>
    /// Walks from start toward destination over path cells only, counting each step. Each pass
    /// tries one row step toward the target, or away from it if the toward cell is not on the path,
    /// then one column step from the updated row. The result is the length of this greedy walk, not
    /// necessarily the shortest. For example, from (1,1) to (2,2) with "21" and "22" on the path:
    /// the row step reaches (2,1), the column step reaches (2,2), and it returns 2.
    /// </summary>
    public float FindDistance(int startRow, int startColumn, int destinationRow, int destinationColumn)
    {
        int currentRow = startRow;
        int currentColumn = startColumn;
        float straightMove = 0;
        int passes = 0;
        int breakValue = 5000;

        while ((currentRow != destinationRow || currentColumn != destinationColumn))
        {
            // A walk that stalls or oscillates gives up after more than 5000 passes and returns
            // 99.
            if (passes > breakValue) { return 99; }
            passes++;
            if (currentRow < destinationRow)
            {
                if (pathArray.Contains((currentRow + 1).ToString() + currentColumn.ToString()))
                {
                    currentRow += 1;
                    straightMove++;
                }
                else if (pathArray.Contains((currentRow - 1).ToString() + currentColumn.ToString()))
                {
                    currentRow -= 1;
                    straightMove++;
                }
            }
            else if (currentRow > destinationRow)
            {
                if (pathArray.Contains((currentRow - 1).ToString() + currentColumn.ToString()))
                {
                    currentRow -= 1;
                    straightMove++;
                }
                else if (pathArray.Contains((currentRow + 1).ToString() + currentColumn.ToString()))
                {
                    currentRow += 1;
                    straightMove++;
                }
            }

            // Uses the row just updated above, so a single pass can move diagonally in two steps
            // and count 2.
            if (currentColumn < destinationColumn)
            {
                if (pathArray.Contains(currentRow.ToString() + (currentColumn + 1).ToString()))
                {
                    currentColumn += 1;
                    straightMove++;
                }
                else if (pathArray.Contains(currentRow.ToString() + (currentColumn - 1).ToString()))
                {
                    currentColumn -= 1;
                    straightMove++;
                }
            }
            else if (currentColumn > destinationColumn)
            {
                if (pathArray.Contains(currentRow.ToString() + (currentColumn - 1).ToString()))
                {
                    currentColumn -= 1;
                    straightMove++;
                }
                else if (pathArray.Contains(currentRow.ToString() + (currentColumn + 1).ToString()))
                {
                    currentColumn += 1;
                    straightMove++;
                }
            }

        }

        return straightMove;
    }

    /// <summary>
    /// Same greedy walk as FindDistance, except for how it gives up.
    /// </summary>
    public float FindDistance2(int startRow, int startColumn, int destinationRow, int destinationColumn)
    {
        int currentRow = startRow;
        int currentColumn = startColumn;
        float straightMove = 0;
        int passes = 0;
        int breakValue = 5000;

        while ((currentRow != destinationRow || currentColumn != destinationColumn))
        {
            // On giving up, when the walker shares a row or column with the target, it returns
            // steps so far plus the remaining gap plus 3. For example, 4 steps taken at (3,2) with
            // target (3,5) gives 4 + 3 + 3 = 10. With neither coordinate shared, it returns 99.
            if (passes > breakValue)
            {
                if (currentRow == destinationRow)
                {
                    return straightMove + Mathf.Abs(currentColumn - destinationColumn) + 3f;
                }
                else if (currentColumn == destinationColumn)
                {
                    return straightMove + Mathf.Abs(currentRow - destinationRow) + 3f;
                }
                else return 99;
            }
            passes++;
            if (currentRow < destinationRow)
            {
                if (pathArray.Contains((currentRow + 1).ToString() + currentColumn.ToString()))
                {
                    currentRow += 1;
                    straightMove++;
                }
                else if (pathArray.Contains((currentRow - 1).ToString() + currentColumn.ToString()))
                {
                    currentRow -= 1;
                    straightMove++;
                }
            }
            else if (currentRow > destinationRow)
            {
                if (pathArray.Contains((currentRow - 1).ToString() + currentColumn.ToString()))
                {
                    currentRow -= 1;
                    straightMove++;
                }
                else if (pathArray.Contains((currentRow + 1).ToString() + currentColumn.ToString()))
                {
                    currentRow += 1;
                    straightMove++;
                }
            }

            if (currentColumn < destinationColumn)
            {
                if (pathArray.Contains(currentRow.ToString() + (currentColumn + 1).ToString()))
                {
                    currentColumn += 1;
                    straightMove++;
                }
                else if (pathArray.Contains(currentRow.ToString() + (currentColumn - 1).ToString()))
                {
                    currentColumn -= 1;
                    straightMove++;
                }
            }
            else if (currentColumn > destinationColumn)
            {
                if (pathArray.Contains(currentRow.ToString() + (currentColumn - 1).ToString()))
                {
                    currentColumn -= 1;
                    straightMove++;
                }
                else if (pathArray.Contains(currentRow.ToString() + (currentColumn + 1).ToString()))
                {
                    currentColumn += 1;
                    straightMove++;
                }
            }

        }

        return straightMove;
    }

    /// <summary>
    /// Builds an n-by-n matrix in the list's order, with 1 where two cells are orthogonal neighbors
    /// and 0 otherwise, including diagonals and the cell itself. For ["42","43","52"], entries
    /// [0,1] and [0,2] are 1, and [1,2] is 0 because those cells are diagonal. The matrix is
    /// symmetric.
    /// </summary>
    public int[,] CreateAdjacencyMatrixForDijkstra(ArrayList paths)
    {
        int[,] matrix = new int[paths.Count, paths.Count];
        for (int i = 0; i < paths.Count; i++)
        {
            int row = System.Convert.ToInt32(paths[i].ToString().Substring(0, 1));
            int column = System.Convert.ToInt32(paths[i].ToString().Substring(1, 1));
            for (int j = 0; j < paths.Count; j++)
            {
                int jrow = System.Convert.ToInt32(paths[j].ToString().Substring(0, 1));
                int jcolumn = System.Convert.ToInt32(paths[j].ToString().Substring(1, 1));

                if (jrow == row && jcolumn == column)
                {
                    matrix[i, j] = 0;
                }
                else if (jrow + 1 == row && jcolumn == column)
                {
                    matrix[i, j] = 1;
                }
                else if (jrow - 1 == row && jcolumn == column)
                {
                    matrix[i, j] = 1;
                }
                else if (jrow == row && jcolumn + 1 == column)
                {
                    matrix[i, j] = 1;
                }
                else if (jrow == row && jcolumn - 1 == column)
                {
                    matrix[i, j] = 1;
                }
                else
                {
                    matrix[i, j] = 0;
                }
            }
        }


        return matrix;
    }

    /// <summary>
    /// Maps both cells to their indexes in pathArray and returns the destination's entry from the
    /// array Dijkstra.DijkstraAlgorithm produces for the start index over the adjacency matrix. A
    /// cell missing from pathArray keeps index 0 and is treated as the first cell.
    /// </summary>
    public int FindShortestPath(int startRow, int startColumn, int destinationRow, int destinationColumn)
    {
        int begin = 0;
        int last = 0;
        // Scans the whole list without stopping, so a duplicated cell would resolve to its last
        // occurrence.
        for (int i = 0; i < pathArray.Count; i++)
        {
            int row = System.Convert.ToInt32(pathArray[i].ToString().Substring(0, 1));
            int column = System.Convert.ToInt32(pathArray[i].ToString().Substring(1, 1));

            if (row == startRow && column == startColumn)
            {
                begin = i;
            }
            if (row == destinationRow && column == destinationColumn)
            {
                last = i;
            }
        }

        // Rebuilds the full matrix on every call, so callers that loop over cells pay the matrix
        // construction and the search each time.
        int[] dist = Dijkstra.DijkstraAlgorithm(CreateAdjacencyMatrixForDijkstra(pathArray), begin, pathArray.Count);

        return dist[last];
    }

    /// <summary>
    /// Finds the start's index and runs Dijkstra.DijkstraAlgorithm, but the returned cell depends
    /// only on the result's length. It is pathArray[length - 1 - offset], so with 8 cells and
    /// offset 2 it returns pathArray[5]. In a generated playground that is a cell added late in
    /// growth. offset must be below the cell count.
    /// </summary>
    public string FindLongestPath(int startRow, int startColumn, int offset)
    {
        int startIndex = 0;
        for (int i = 0; i < pathArray.Count; i++)
        {
            int row = System.Convert.ToInt32(pathArray[i].ToString().Substring(0, 1));
            int column = System.Convert.ToInt32(pathArray[i].ToString().Substring(1, 1));

            if (row == startRow && column == startColumn)
            {
                startIndex = i;
            }
        }

        int[] dist = Dijkstra.DijkstraAlgorithm(CreateAdjacencyMatrixForDijkstra(pathArray), startIndex, pathArray.Count);

        return pathArray[dist.Length - 1 - offset].ToString();
    }


    /// <summary>
    /// Returns the smallest FindShortestPath value from the given cell to any object cell, or 0
    /// when no objects exist.
    /// </summary>
    public int GetDistanceOfTheClosestObject(int row, int column)
    {
        int distance = int.MaxValue;
        if (filledPathArray.Count == 0)
        {
            return 0;
        }
        for (int i = 0; i < filledPathArray.Count; i++)
        {

            int anotherRow = System.Convert.ToInt32(filledPathArray[i].ToString().Substring(0, 1));
            int anotherColumn = System.Convert.ToInt32(filledPathArray[i].ToString().Substring(1, 1));

            // Runs one full Dijkstra search per object cell.
            int pathDistance = FindShortestPath(row, column, anotherRow, anotherColumn);

            if (pathDistance < distance)
            {
                distance = pathDistance;
            }


        }

        return distance;
    }

    /// <summary>
    /// Reads the column from the last character of the touched object's name and the row from the
    /// last character of its parent's name. A touched "Column4" under "Row3" gives (3,4). It then
    /// shows that cell's distance to the nearest object as a hint.
    /// </summary>
    public void GenerateHint(GameObject touchedGameObject)
    {
        int column = System.Convert.ToInt32(touchedGameObject.name.Substring(touchedGameObject.name.Length - 1, 1));
        int row = System.Convert.ToInt32(touchedGameObject.transform.parent.name.Substring(touchedGameObject.transform.parent.name.Length - 1, 1));

        int hintValue = GetDistanceOfTheClosestObject(row, column);

        AddHintText(row, column, hintValue, true);
    }

    /// <summary>
    /// Colors a single object's own Image, if it has one; objects without an Image are left
    /// unchanged.
    /// </summary>
    public void SetTransparencyGameObject(GameObject obj, byte R, byte G, byte B, byte A)
    {
        Image image = obj.GetComponent<Image>();
        if (image != null)
        {
            Color color = new Color32(R, G, B, A);
            image.color = color;
        }
    }

    /// <summary>
    /// Returns a random empty path cell whose shortest-path distance from the start equals distance
    /// exactly. If none matches, it returns a random empty path cell other than the start.
    /// </summary>
    public string GetTheFurhestPoint(int startRow, int startColumn, int distance)
    {
        List<string> rcString = new List<string>();

        foreach (string p in pathArray)
        {
            int row = System.Convert.ToInt32(p.Substring(0, 1));
            int column = System.Convert.ToInt32(p.Substring(1, 1));
            

            if (!IsThePointFull(row.ToString(), column.ToString()))
            {
                // Runs a Dijkstra search for each empty cell, so this loop costs one search per
                // candidate.
                int fDistance = FindShortestPath(startRow, startColumn, row, column);

                if (fDistance == distance)
                {
                    rcString.Add(row.ToString() + column.ToString());
                }
            }
        }

        if (rcString.Count != 0)
        {
          
            // Splitting and rejoining the two characters returns the stored string unchanged.
            int value = Random.Range(0, rcString.Count);

            string rowString = rcString[value].Substring(0, 1);
            string columnString = rcString[value].Substring(1, 1);

            return rowString + columnString;
        }
        else
        {
            // At least one empty non-start cell must remain here: with an empty list
            // Random.Range(0, 0) returns 0 and the index lookup throws.
            rcString = new List<string>();

            foreach (string p in pathArray)
            {
                int row = System.Convert.ToInt32(p.Substring(0, 1));
                int column = System.Convert.ToInt32(p.Substring(1, 1));



                if (!IsThePointFull(row.ToString(), column.ToString()) && p != startRow.ToString() + startColumn.ToString())
                {
                    rcString.Add(row.ToString() + column.ToString());
                }
                
            }
            int value = Random.Range(0, rcString.Count);

            string rowString = rcString[value].Substring(0, 1);
            string columnString = rcString[value].Substring(1, 1);

            return rowString + columnString;
        }
    }

    /// <summary>
    /// With maxDistance true, it returns the cell picked by FindLongestPath when that cell is
    /// empty, otherwise a random empty non-start cell. The candidate list in the first branch holds
    /// at most that one cell.
    /// </summary>
    public string GetTheFurhestPoint(int startRow, int startColumn, bool maxDistance, int offset)
    {
        if (maxDistance)
        {
            List<string> rcString = new List<string>();

            string p = FindLongestPath(startRow, startColumn, offset);

            int row = System.Convert.ToInt32(p.Substring(0, 1));
            int column = System.Convert.ToInt32(p.Substring(1, 1));

            if (!IsThePointFull(row.ToString(), column.ToString()))
            {
                rcString.Add(row.ToString() + column.ToString());
            }

            if (rcString.Count != 0)
            {
                int value = Random.Range(0, rcString.Count);

                string rowString = rcString[value].Substring(0, 1);
                string columnString = rcString[value].Substring(1, 1);

                return rowString + columnString;
            }
            else
            {
                // Used when the FindLongestPath cell already holds an object or lies off the path;
                // it shares the other overload's requirement that an empty non-start cell remains.
                rcString = new List<string>();

                foreach (string path in pathArray)
                {
                    int pathRow = System.Convert.ToInt32(path.Substring(0, 1));
                    int pathColumn = System.Convert.ToInt32(path.Substring(1, 1));



                    if (!IsThePointFull(pathRow.ToString(), pathColumn.ToString()) && path != startRow.ToString() + startColumn.ToString())
                    {
                        rcString.Add(pathRow.ToString() + pathColumn.ToString());
                    }
                }
                int value = Random.Range(0, rcString.Count);

                string rowString = rcString[value].Substring(0, 1);
                string columnString = rcString[value].Substring(1, 1);

                return rowString + columnString;
            }
        }
        
        // Only reached when maxDistance is false; AddObjectsInPlayground never calls this overload
        // that way.
        return null;

    }

}
