using UnityEngine;
using UnityEngine.SceneManagement;

public class CountdownLevelGenerator : MonoBehaviour
{

    //Singleton Pattern
    public static CountdownLevelGenerator Instance { get; private set; }

    private void Start()
    {
        Instance = this;
    }

    public void LoadLevel(LoadLevelType type)
    {
        
    }

    public string[] SelectObjects(int itemNumber, int enemyNumber)
    {
        // Length is itemNumber + enemyNumber, so 3 + 2 gives 5 entries, all null.
        string[] spawners = new string[itemNumber + enemyNumber];
        return spawners;
    }
}
