// Stand-in for NGUI's UISlider: a 0..1 value that tells eventReceiver.functionName when the user drags it.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";

    float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        // Sends no event, unlike NGUI's setter; only Drag notifies.
        set { mValue = Mathf.Clamp01(value); }
    }

    // Host: the user drags the thumb to v.
    public void Drag(float v)
    {
        float old = mValue;
        sliderValue = v;
        if (mValue != old && eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mValue, SendMessageOptions.DontRequireReceiver);
    }
}
