/*
 * Forwards pointer-down events to the callbackDown delegate, and does nothing while no delegate is
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonInteractive : UIBehaviour, IPointerDownHandler
{
    public delegate void BtnDownHandler(PointerEventData val);

    public BtnDownHandler callbackDown;

    public void OnPointerDown(PointerEventData data)
    {
        if (callbackDown != null)
        {
            callbackDown(data);
        }
    }
}
