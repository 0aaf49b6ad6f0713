/*
 * Builds level data and opens the matching scene. LoadLevel handles levels 1, 2, 11, 21, 31 and 41
 * with hand-set values written straight into Level.Instance. For other levels it picks a
 * Difficulty from the level number, the failure count and a random draw, then hands that
 * Difficulty to CreateLevelWithDifficulty. That method rolls path, move, heart and item counts. It
 * uses SelectObjects for the item names and CreateObjectNumbers for their numbers, wraps each pair
 * in a CollectableItem through the image and tag lookups, and returns a built Level whose values
 * are copied into Level.Instance. Instance is only set once Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelGeneratorWithDifficulty : MonoBehaviour
{
	/// <summary>
	/// Holds the instance whose Start ran last, and stays null until then.
	/// </summary>
	public static LevelGeneratorWithDifficulty Instance { get; private set; }
   	
	void Start()
	{
		Instance = this;
	}

	/// <summary>
	/// Does nothing at zero hearts. Otherwise it opens the level with LOAD.
	/// </summary>
	public void LoadLevelFromButton()
	{
		if (Game.Instance.Heart > 0)
		{
			LoadLevel(LoadLevelType.LOAD);
		}
	}

	/// <summary>
	/// Level data is rebuilt only on RELOAD, or on CREATE when no level or the timed level has been built; a plain
	/// LOAD reuses whatever Level.Instance already holds and only opens the scene.
	/// </summary>
	public void LoadLevel(LoadLevelType type)
	{
		List<CollectableItem> items = new List<CollectableItem>();

		// These defaults survive only when no branch below overrides them; every level number
		// reaches one branch, so rowCount and columnCount are the only values always kept.
		Difficulty enumDifficulty = Difficulty.I;
		int rowCount = 9;
		int columnCount = 7;
		int pathNumber = 1;
		int hearts = 1;
		int mode = 1;
		int moveNumber = 1;
		string[] _object = new string[]{"Apple"};
		int[] object_number = new int[]{2};
		bool createDifficult = false;

        // RELOAD always rebuilds, so a generated level gets freshly rolled difficulty and counts
        // on every retry.
        if (((type == LoadLevelType.CREATE) && (Level.Instance.RequiredItems == null || Level.Instance.Mode == 3)) || (type == LoadLevelType.RELOAD))
        {
        	if (type == LoadLevelType.RELOAD)
        	{
        		// This is read before Create runs, so it is the mode of the level being replaced.
        		// Only a Mode 1 level shows the loading screen here.
        		if (Level.Instance.Mode == 1)
	        	{
	        		UIController.Instance.levelLoadingScreen.SetActive(true);
	        	}
        	}

        	// Levels 1, 2, 11, 21, 31 and 41 use fixed Mode 2 setups and their own scenes. Every
        	// other level number falls into one of the generated branches below.
        	if (Game.Instance.Level == 1)
        	{
        		pathNumber = 4;
				moveNumber = 10;
				mode = 2;
				hearts = 2;

				// Each name in _object is paired with the object_number at the same index, so both
				// arrays must keep the same length.
				_object = new string[]{"Apple"};
				object_number = new int[]{4};
        	}
        	else if (Game.Instance.Level == 2)
			{
				pathNumber = 7;
				moveNumber = 10;
				mode = 2;
				hearts = 2;

				_object = new string[]{"Carrot", "Enemy"};
				object_number = new int[]{4, 5};
			}
			else if (Game.Instance.Level == 11)
			{
				pathNumber = 9;
				moveNumber = 12;
				mode = 2;
				hearts = 2;

				_object = new string[]{"Apple","Apple","Enemy"};
				object_number = new int[]{2,2,2};
			}
			else if (Game.Instance.Level == 21)
			{
				pathNumber = 10;
				moveNumber = 12;
				mode = 2;
				hearts = 1;

				_object = new string[]{"Corn", "Enemy", "Enemy"};
				object_number = new int[]{2,2,2};
			}
			else if (Game.Instance.Level == 31)
			{
				pathNumber = 17;
				moveNumber = 21;
				mode = 2;
				hearts = 1;

				_object = new string[]{"Tomato", "Blueberry", "Apple"};
				object_number = new int[]{2,2,2};
			}
			else if (Game.Instance.Level == 41)
			{
				pathNumber = 15;
				moveNumber = 18;
				mode = 2;
				hearts = 2;

				_object = new string[]{"Wheat", "Wheat", "Enemy"};
				object_number = new int[]{2,2,2};
			}
			else if (Game.Instance.Level >= 3 && Game.Instance.Level <= 10)
			{
				enumDifficulty = Difficulty.I;
				createDifficult = true;
			}
			else if (Game.Instance.Level >= 12 && Game.Instance.Level <= 15)
			{
				if (Game.Instance.levelFailedNumber == 2)
				{
					enumDifficulty = Difficulty.I;
					Game.Instance.levelFailedNumber = 0;
				}
				else
				{
					enumDifficulty = Difficulty.II;
				}

				createDifficult = true;
			}
			else if (Game.Instance.Level >= 16 && Game.Instance.Level <= 25)
			{
				// Random.Range with int arguments excludes its upper bound, so this is 0 or 1.
				// That gives an even chance of II or III unless two failures force I.
				int difficulty = Random.Range(0, 2);

				if (Game.Instance.levelFailedNumber == 2)
				{
					enumDifficulty = Difficulty.I;
					Game.Instance.levelFailedNumber = 0;	
				}
				else if (Game.Instance.levelFailedNumber != 2 && difficulty == 0)
				{
					enumDifficulty = Difficulty.II;
				}
				else if (Game.Instance.levelFailedNumber != 2 && difficulty == 1)
				{
					enumDifficulty = Difficulty.III;
				}

				createDifficult = true;

			}
			else if (Game.Instance.Level >= 26 && Game.Instance.Level <= 49)
			{
				// A 0 gives III and a 1 gives IV. Two failures give II instead and clear the
				// counter.
				int difficulty = Random.Range(0, 2);

				if (Game.Instance.levelFailedNumber == 2)
				{
					enumDifficulty = Difficulty.II;
					Game.Instance.levelFailedNumber = 0;
				}
				else if (Game.Instance.levelFailedNumber != 2 && difficulty == 0)
				{
					enumDifficulty = Difficulty.III;
				}
				else if (Game.Instance.levelFailedNumber != 2 && difficulty == 1)
				{
					enumDifficulty = Difficulty.IV;
				}
				createDifficult = true;
			}
			else
			{
				int difficulty = Random.Range(0, 2);

				// Levels from 50 up pick a fixed pair by their last digit: the usual tier, or one
				// tier lower after two failures. For example, level 63 gives 63 % 10 = 3, so it is
				// VI normally and V after two failures.
				switch (Game.Instance.Level%10)
				{
					case 0:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.III;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.IV;
							}
					break;
					case 1:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.IV;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.V;
							}
					break;
					case 2:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.II;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.III;
							}
					break;
					case 3:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.V;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.VI;
							}
					break;
					case 4:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.IV;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.V;
							}
					break;
					case 5:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.IV;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.V;
							}
					break;
					case 6:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.V;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.VI;
							}
					break;
					case 7:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.II;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.III;
							}
					break;
					case 8:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.IV;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.V;
							}
					break;
					case 9:
							if (Game.Instance.levelFailedNumber == 2)
							{
								enumDifficulty = Difficulty.III;
								Game.Instance.levelFailedNumber = 0;
							}
							else
							{
								enumDifficulty = Difficulty.IV;
							}
					break;
				}

				createDifficult = true;

			}

			// A generated level is built as a separate Level, then copied into Level.Instance with
			// the local 9 by 7 grid.
			if (createDifficult == true)
			{
				Level newLevel;

				if (SceneManager.GetActiveScene().name == "Map")
				{
					newLevel = gameObject.AddComponent<Level>();
				}
				else
				{
					newLevel = new Level();
				}

				newLevel = CreateLevelWithDifficulty(enumDifficulty);
				// Level.Instance receives the new level's paths, moves, hearts, mode and items
				// value by value.
				Level.Instance.Create(newLevel.Paths, newLevel.Moves, newLevel.Hearts, newLevel.Mode, rowCount, columnCount, newLevel.RequiredItems);
			}
			else
			{
				// Fixed levels build their items here, one CollectableItem per name, each with the
				// number at the same index.
				for (int i = 0; i < _object.Length; i++)
				{
					items.Add(new CollectableItem(_object[i], GetImageNameOfTheObject(_object[i]), GetTagNameOfTheObject(_object[i]), 1, object_number[i]));
				}
				Level.Instance.Create(pathNumber, moveNumber, hearts, mode, rowCount, columnCount, items);
			}

        	// Scenes open only for RELOAD with hearts left, so a CREATE call only rebuilds data.
        	// Mode 1 uses the shared Level scene and Mode 2 uses the scene named after the level.
        	if ((Game.Instance.Heart > 0) && (type == LoadLevelType.RELOAD) && (Level.Instance.Mode == 1))
            {
            	SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
				SceneManager.LoadScene("Level");
            }
            else if ((Game.Instance.Heart > 0) && (type == LoadLevelType.RELOAD) && (Level.Instance.Mode == 2))
            {
            	SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

	            if (Game.Instance.Level == 1)
	        	{
					SceneManager.LoadScene("Level1");
	        	}
	        	else if (Game.Instance.Level == 2)
	        	{
					SceneManager.LoadScene("Level2");
	        	}
	        	else if (Game.Instance.Level == 11)
	        	{
					SceneManager.LoadScene("Level11");
	        	}
	        	else if (Game.Instance.Level == 21)
	        	{
					SceneManager.LoadScene("Level21");
	        	}
	        	else if (Game.Instance.Level == 31)
	        	{
					SceneManager.LoadScene("Level31");
	        	}
	        	else if (Game.Instance.Level == 41)
	        	{
					SceneManager.LoadScene("Level41");
	        	}
            }
        }
        else if ((Game.Instance.Heart > 0) && (type == LoadLevelType.LOAD) && (Level.Instance.Mode == 1))
        {
            // A LOAD with hearts left opens the current Level.Instance without rebuilding it. Mode
            // 1 goes through the shared Level scene.
            SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
            MapUIManager.Instance.levelLoadingScreen.SetActive(true);
			SceneManager.LoadScene("Level");
        }
        else if ((Game.Instance.Heart > 0) && (type == LoadLevelType.LOAD) && (Level.Instance.Mode == 2))
        {
        	SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
			MapUIManager.Instance.levelLoadingScreen.SetActive(true);

        	// In Mode 2 each fixed level number maps to its own scene, and any other level number
        	// loads nothing.
        	if (Game.Instance.Level == 1)
        	{
				SceneManager.LoadScene("Level1");
        	}
        	else if (Game.Instance.Level == 2)
        	{
				SceneManager.LoadScene("Level2");
        	}
        	else if (Game.Instance.Level == 11)
        	{
				SceneManager.LoadScene("Level11");
        	}
        	else if (Game.Instance.Level == 21)
        	{
				SceneManager.LoadScene("Level21");
        	}
        	else if (Game.Instance.Level == 31)
        	{
				SceneManager.LoadScene("Level31");
        	}
        	else if (Game.Instance.Level == 41)
        	{
				SceneManager.LoadScene("Level41");
        	}
        }
	}


	/// <summary>
	/// Returns itemNumber fruit names followed by enemyNumber copies of Enemy. It first draws three
	/// fruits from the nine, with repeats allowed, and each item slot then draws from those three,
	/// so a level shows at most three kinds of fruit. For example, (2, 3) gives five entries such
	/// as Corn, Apple, Enemy, Enemy, Enemy.
	/// </summary>
	public string[] SelectObjects(int itemNumber, int enemyNumber)
	{
		string[] fruitNames = new string[]{"Tomato", "Pepper", "Strawberry", "Carrot", "Corn", "Wheat", "Apple", "Blueberry", "Eggplant"};
		string[] selectedObject = new string[3];

		for (int i = 0; i < 3; i++) 
        {
			selectedObject[i] = fruitNames[Random.Range(0, fruitNames.Length)];
		}

		string[] items = new string[itemNumber + enemyNumber];

		for (int i = 0; i < itemNumber; i++)
		{
			items[i] = selectedObject[Random.Range(0, selectedObject.Length)];
		}

		// Because fruits come first, the last fruit slot is the one CreateObjectNumbers ties every
		// enemy to.
		for (int i = itemNumber; i < itemNumber + enemyNumber; i++)
		{
			items[i] = "Enemy";
		}

		return items;
	}


	/// <summary>
	/// Maps each of the ten names used in this class to its image name. Any other name returns
	/// null, including a known name written in a different case.
	/// </summary>
	public string GetImageNameOfTheObject(string itemName)
	{
		if (itemName == "Tomato")
		{
			return "object01";
		}
		else if (itemName == "Pepper")
		{
			return "object02";
		}
		else if (itemName == "Strawberry")
		{
			return "object03";
		}
		else if (itemName == "Enemy")
		{
			return "object04";
		}
		else if (itemName == "Carrot")
		{
			return "object05";
		}
		else if (itemName == "Corn")
		{
			return "object06";
		}
		else if (itemName == "Wheat")
		{
			return "object07";
		}
		else if (itemName == "Apple")
		{
			return "object08";
		}
		else if (itemName == "Blueberry")
		{
			return "object09";
		}
		else if (itemName == "Eggplant")
		{
			return "object10";
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Any name other than Enemy, known or not, is tagged as a collectable.
	/// </summary>
	public string GetTagNameOfTheObject(string itemName)
	{
		if (itemName == "Enemy")
		{
			return "Enemy";
		}
		else
		{
			return "CollectableItem";
		}
	}


	public Level CreateLevelWithDifficulty(Difficulty difficulty)
	{
		List<CollectableItem> items = new List<CollectableItem>();
		int rowCount = 9;
		int columnCount = 7;

		int pathNumber = 1;
		int moveNumber = 1;
		int itemNumber = 1;
		int hearts = 1;
		int mode = 1;
		int enemyNumber = 1;
		string[] _object = new string[]{"Apple"};
		int[] object_number = new int[]{2};

		if (difficulty == Difficulty.I)
		{
			mode = 1;
			pathNumber = Random.Range(15, 21);
			moveNumber = Random.Range(12, pathNumber);
			itemNumber = 1;
			enemyNumber = 1;
			// One fruit and one enemy, so hearts is 2.
			hearts = enemyNumber + 1;
			_object = SelectObjects(itemNumber, enemyNumber);
			object_number = CreateObjectNumbers(_object, 2, 6, 2);
		}
		else if (difficulty == Difficulty.II)
		{
			mode = 1;
			pathNumber = Random.Range(24, 31);
			moveNumber = Random.Range(22, 25);
			itemNumber = 2;
			enemyNumber = 3;
			hearts = 3;
			_object = SelectObjects(itemNumber, enemyNumber);
			object_number = CreateObjectNumbers(_object, 3, 7, 2);
		}
		else if (difficulty == Difficulty.III)
		{
			mode = 1;
			pathNumber = Random.Range(32, 43);
			moveNumber = Random.Range(31, 34);
			// This gives 3 or 4 fruits, which means 5 or 6 enemies and 4 or 5 hearts.
			itemNumber = Random.Range(3, 5);
			enemyNumber = itemNumber + 2;
			hearts = enemyNumber - 1;
			_object = SelectObjects(itemNumber, enemyNumber);
			object_number = CreateObjectNumbers(_object, 3, 8, 2);
		}
		else if (difficulty == Difficulty.IV)
		{
			mode = 1;
			pathNumber = Random.Range(45, 51);
			moveNumber = Random.Range(37, 39);
 			// This gives 5 or 6 fruits, which means 7 or 8 enemies and 5 or 6 hearts.
 			itemNumber = Random.Range(5, 7);
			// This range has a single value, so enemies are always itemNumber + 2.
			enemyNumber = Random.Range(itemNumber + 2, itemNumber + 3);
			hearts = enemyNumber - 2;
			_object = SelectObjects(itemNumber, enemyNumber);
			object_number = CreateObjectNumbers(_object, 4, 11, 3);
		}
		else if (difficulty == Difficulty.V)
		{
			mode = 1;
			pathNumber = Random.Range(45, 51);
			moveNumber = Random.Range(37, 39);
 			itemNumber = Random.Range(5, 7);
			// This range has a single value, so enemies are itemNumber + 3 (8 or 9) and hearts
			// equal itemNumber.
			enemyNumber = Random.Range(itemNumber + 3, itemNumber + 4);
			hearts = enemyNumber - 3;
			_object = SelectObjects(itemNumber, enemyNumber);
			object_number = CreateObjectNumbers(_object, 4, 11, 2);
		}
		else if (difficulty == Difficulty.VI)
		{
			mode = 1;
			pathNumber = Random.Range(55, 63);
			moveNumber = Random.Range(44, 49);
 			// Range(7, 8) always yields 7, so VI has 10 enemies and 6 hearts.
 			itemNumber = Random.Range(7, 8);
			enemyNumber = Random.Range(itemNumber + 3, itemNumber + 4);
			hearts = enemyNumber - 4;
			_object = SelectObjects(itemNumber, enemyNumber);
			object_number = CreateObjectNumbers(_object, 5, 11, 2);
		}
		else if (difficulty == Difficulty.BoosterA)
		{
			mode = 1;
			pathNumber = Random.Range(40, 46);
			moveNumber = Random.Range(38, 41);
 			itemNumber = Random.Range(5, 7);
			// Hearts reduce to itemNumber, 5 or 6, while enemies are 14 or 15.
			enemyNumber = itemNumber + 9;
			hearts = enemyNumber - 9;
			_object = SelectObjects(itemNumber, enemyNumber);
			object_number = CreateObjectNumbers(_object, 4, 11, 4);
		}
		else if (difficulty == Difficulty.BoosterB)
		{
			mode = 1;
			pathNumber = Random.Range(45, 51);
			moveNumber = Random.Range(32, 36);
 			// Counts and numbers match IV, but moves are 32 to 35 instead of 37 or 38.
 			itemNumber = Random.Range(5, 7);
			enemyNumber = Random.Range(itemNumber + 2, itemNumber + 3);
			hearts = enemyNumber - 2;
			_object = SelectObjects(itemNumber, enemyNumber);
			object_number = CreateObjectNumbers(_object, 4, 11, 3);
		}

    	// Each name is paired with the number at the same index.
    	for (int i = 0; i < _object.Length; i++)
		{
			items.Add(new CollectableItem(_object[i], GetImageNameOfTheObject(_object[i]), GetTagNameOfTheObject(_object[i]), 1, object_number[i]));
		}
		Level newLevel;

		// In the Map scene the Level is added as a component on this object; in any other scene it
		// is constructed directly.
		if (SceneManager.GetActiveScene().name == "Map")
		{
			newLevel = gameObject.AddComponent<Level>();
		}
		else
		{
			newLevel = new Level();
		}

		newLevel.Create(pathNumber, moveNumber, hearts, mode, rowCount, columnCount, items);
		return newLevel;
	}

	/// <summary>
	/// Gives every entry a random number from minNumber to maxNumber - 1, then moves each enemy's
	/// number just below a fruit's number, within enemyGap of it and never equal to it. The inner
	/// loop rewrites the enemy's number for each fruit in turn, so the last fruit in the array
	/// decides. For example, with fruits at 5 then 3 and a gap of 2, an enemy gets 1 or 2 from the
	/// fruit at 3. If the array holds no fruit, enemies keep their first roll.
	/// </summary>
	private int[] CreateObjectNumbers(string[] _object, int minNumber, int maxNumber, int enemyGap)
	{
		int[] object_number = new int[_object.Length];

		for (int i = 0; i < _object.Length; i++)
		{
			object_number[i] = Random.Range(minNumber, maxNumber);
		}

		for (int i = 0; i < object_number.Length; i++)
        {
        	if (_object[i] == "Enemy")
        	{
        		for (int j = 0; j < object_number.Length; j++)
        		{
        			if (_object[j] != "Enemy")
					{
						// The range starts at 1 at least, so an enemy never lands on the start
						// tile (distance 0) even with a fruit at 2 and gap 2.
						object_number[i] = Random.Range(System.Math.Max(1, object_number[j] - enemyGap), object_number[j]);
					}
        		}
        	}
        }

		return object_number;
	}

}
