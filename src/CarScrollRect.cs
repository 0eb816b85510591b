/*
 * Sends the end of a drag on the car list to CarSelectPanel, which snaps the list to the nearest
 * car.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CarScrollRect : MonoBehaviour, IEndDragHandler
{
 
    public void OnEndDrag(PointerEventData data)
    {
        CarSelectPanel.Instance.CarScrollRectDragEnd();
    }
}
