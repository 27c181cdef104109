/*
 * Forwards pointer down, up and exit on this object to the callbacks given to Initialize. Press
 * and release receive the button's index. Exit always reports and clears the pressed flag, so a
 * release counts only after a press that has not left the button.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

// 押下/離す/範囲外をコールバックで通知するボタン
public class ButtonPressController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    private int index;
    private Action<int> onPress;
    private Action<int> onRelease;
    private Action onExit;
    private bool isPressed;

    public void Initialize(int index, Action<int> press, Action<int> release, Action exit)
    {
        this.index = index;
        onPress = press;
        onRelease = release;
        onExit = exit;
        isPressed = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        if (onPress != null) onPress(index);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!isPressed) return;
        isPressed = false;
        if (onRelease != null) onRelease(index);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPressed = false;
        if (onExit != null) onExit();
    }
}
