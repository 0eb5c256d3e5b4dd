/*
 * Forwards pointer click, enter and exit on this UI element to HubSceneManager, tagged with this
 * element's level number.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TextEventDetector : MonoBehaviour, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler
{
    public HubSceneManager hubSceneManager;
    /// <summary>
    /// HubSceneManager acts on levels -1 through 5; other values do nothing.
    /// </summary>
    public int level;

    public void OnPointerClick(PointerEventData eventData)
    {
        hubSceneManager.OnLevelTextPointerClick(level);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        hubSceneManager.OnLevelTextPointerEnter(level);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hubSceneManager.OnLevelTextPointerExit(level);
    }

}
