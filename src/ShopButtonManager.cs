/*
 * Handles a press on a shop button. When the device reports no network, it shows a connection
 * warning popup, using the map scene's UI manager in the "Map" scene and the general UI controller
 * in any other scene. Otherwise it plays the menu click sound and starts the purchase chosen by
 * the button's GameObject name on the IAPManager singleton. A button whose name is not listed gets
 * only the click sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class ShopButtonManager : MonoBehaviour, IPointerDownHandler
{
    private static Dictionary<string, int> productId;

    public void OnPointerDown(PointerEventData eventData)
    {
        // Checked first, so an offline tap shows only the warning popup of the scene's own UI,
        // with no click sound and no purchase call.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Only the scene named exactly "Map" uses MapUIManager, so every other scene that
            // holds these buttons needs a UIController instance.
            if (SceneManager.GetActiveScene().name == "Map")
            {
                MapUIManager.Instance.ShowNetConnectionPopup();
            }
            else
            {
                UIController.Instance.ShowNetConnectionPopup();
            }
        }
        else
        {
            SoundController.Instance.PlaySound(SoundController.Instance.menuClick);

            // Purchases are chosen by the object's name, so renaming a button in the scene stops
            // it from buying anything, and it falls through to the default case.
            switch (gameObject.name)
            {
                case "BuyGoldenPack":
                    IAPManager.Instance.BuyPackStarter();
                    break;
                case "BuyPack1":
                    IAPManager.Instance.BuyPack1();
                    break;
                case "BuyPack2":
                    IAPManager.Instance.BuyPack2();
                    break;
                case "BuyPack3":
                    IAPManager.Instance.BuyPack3();
                    break;
                case "BuyPack4":
                    IAPManager.Instance.BuyPack4();
                    break;
                // Option1Button to Option6Button map in order to the gold amounts 15, 50, 100,
                // 250, 500 and 1000.
                case "Option1Button":
                    IAPManager.Instance.BuyGold15();
                    break;
                case "Option2Button":
                    IAPManager.Instance.BuyGold50();
                    break;
                case "Option3Button":
                    IAPManager.Instance.BuyGold100();
                    break;
                case "Option4Button":
                    IAPManager.Instance.BuyGold250();
                    break;
                case "Option5Button":
                    IAPManager.Instance.BuyGold500();
                    break;
                case "Option6Button":
                    IAPManager.Instance.BuyGold1000();
                    break;
                // An unmatched name has already played the click sound but makes no purchase call.
                default:
                    break;
            }
        }        
    }
}
