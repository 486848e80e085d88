// Stand-in for NGUI's UILabel: a widget that shows a text.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    string mText = "";

    public string text
    {
        get { return mText; }
        set { if (value != null) mText = value; }
    }
}
