// Stand-in for NGUI's UIInput: a text field; the user's typing sets text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
