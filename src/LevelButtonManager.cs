/*
 * Plays a click and opens the start-level popup when the pressed button shows the
 * GoldenLevelButton sprite and no map popup is open.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LevelButtonManager : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!MapUIManager.Instance.anyPopupOpen)
        {
            if (gameObject.GetComponent<UnityEngine.UI.Image>().sprite.name == "GoldenLevelButton")
            {
                SoundController.Instance.PlaySound(SoundController.Instance.menuClick);
                MapUIManager.Instance.ShowStartLevelPopup();
            }
        }
    }
}
