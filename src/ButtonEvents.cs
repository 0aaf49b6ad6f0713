/*
 * Handles the level screen's button clicks: buying a continue when moves or hearts run out, giving
 * up, reloading or leaving the level, and the settings and exit prompts. The handlers work through
 * singletons. GameMechanicController's progressLock, a set of string keys, blocks repeated clicks.
 * Its gameEnd flag is cleared after a paid continue and set on exit. The offer handlers act only
 * while Level.Instance shows zero moves or zero hearts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonEvents : MonoBehaviour
{
	/// <summary>
	/// Counts the continues bought of each kind; they go up only when payment succeeds.
	/// </summary>
	public int continueHeartBooster;
	public int continueMoveBooster;

	public static ButtonEvents Instance { get; private set; }

	void Start()
	{
		// Set in Start, so Instance stays unset until this component's Start has run.
		Instance = this;
	}

	public void AcceptOffer()
	{
		if(!GameMechanicController.Instance.progressLock.Contains("AcceptOffer"))
		{
			if(Level.Instance.Moves == 0 || Level.Instance.Hearts == 0)
			{
				// Disabling the button and adding the lock stop a second click from paying twice;
				// both are undone at the end, whether or not payment went through.
				UIController.Instance.offerPopup.transform.Find("ContinueButton").GetComponent<Button>().interactable = false;

				GameMechanicController.Instance.progressLock.Add("AcceptOffer");

				UIController.Instance.HideOfferPopup();

				SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

				Boosters b = gameObject.GetComponent<Boosters>();

				if(GameMechanicController.Instance.selectedBooster == GameOverReason.MOVE)
				{
					// If Pay returns false, the popup is already hidden, no moves are added, and
					// the gold shop opens instead.
					if(PaymentService.Pay(b.moveOfferPrice))
					{
						DataSaveManager.Instance.WriteLocal(WriteDataType.General);
						GameMechanicController.Instance.AddMoves(b.moveOfferAmount);
						GameMechanicController.Instance.gameEnd = false;

						continueMoveBooster++;
					}
					else
					{
						UIController.Instance.ShowGoldShop();
					}
				}
				else if(GameMechanicController.Instance.selectedBooster == GameOverReason.HEART)
				{
					if(PaymentService.Pay(b.heartOfferPrice))
					{
						DataSaveManager.Instance.WriteLocal(WriteDataType.General);
						GameMechanicController.Instance.AddHearts(b.heartOfferAmount);
						GameMechanicController.Instance.gameEnd = false;

						continueHeartBooster++;
					}
					else
					{
						UIController.Instance.ShowGoldShop();
					}
				}

				GameMechanicController.Instance.progressLock.Remove("AcceptOffer");

				UIController.Instance.offerPopup.transform.Find("ContinueButton").GetComponent<Button>().interactable = true;
			}
		}
	}

	//EndGame
	public void DeclineOffer()
	{
		if(!GameMechanicController.Instance.progressLock.Contains("GiveUpButton"))
		{
			if(Level.Instance.Moves == 0 || Level.Instance.Hearts == 0)
			{
				// This class never removes this key, so later give-up clicks do nothing unless
				// other code clears it.
				GameMechanicController.Instance.progressLock.Add("GiveUpButton");

				SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

				GameMechanicController.Instance.GameFailed();
			}
		}
	}

	//FailedLevel Button
	public void ReLoadLevel()
	{
		SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

		// For example, Mode 2 with Heart 1 reloads the level in place, while Mode 1 with Heart 0,
		// or any other mode, loads the Map scene.
		if((Level.Instance.Mode == 1 || Level.Instance.Mode == 2) && Game.Instance.Heart > 0)
		{
			LevelGeneratorWithDifficulty.Instance.LoadLevel(LoadLevelType.RELOAD);
		}
		else
		{
			SceneManager.LoadScene("Map");
		}
	}

	//FailedLevel Button
	public void ExitLevel()
	{
		SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

		SceneManager.LoadScene("Map");
	}

	//EndLevel Button
	public void Continue()
	{
		SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

		SceneManager.LoadScene("Map");
	}

	//Level Buttons
	public void Settings()
	{
		UIController.Instance.ShowSettingsPopup();
	}

	//Settings Popup Button
	public void CloseSettings()
	{
		SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

		UIController.Instance.HideSettingsPopup();
	}

	public void ExitButtonOnExitQuestionPopup()
	{
		// This key is never removed here, so only the first click marks the game ended and swaps
		// the exit prompt for the failure screen.
		if(!GameMechanicController.Instance.progressLock.Contains("ExitButtonOnExitQuestionPopup"))
		{
			GameMechanicController.Instance.progressLock.Add("ExitButtonOnExitQuestionPopup");

			GameMechanicController.Instance.gameEnd = true;

			UIController.Instance.HideExitQuestion();
			UIController.Instance.ShowLevelFailed();
		}
	}
}
