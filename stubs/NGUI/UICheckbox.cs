// Stand-in for NGUI's UICheckbox: a checked state that tells eventReceiver.functionName when the user taps it.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    /// <summary>
    /// A plain field: setting it sends nothing, unlike NGUI's isChecked setter.
    /// </summary>
    public bool isChecked = true;

    // Host: the user taps the checkbox.
    public void Toggle()
    {
        if (!enabled) return;
        isChecked = !isChecked;
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, isChecked, SendMessageOptions.DontRequireReceiver);
    }
}
