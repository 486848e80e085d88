// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, with an alpha (tweened by name).
using System.Collections.Generic;
using UnityEngine;

public class UISprite : MonoBehaviour
{
    public string spriteName = "";

    // The names of the sprites in this sprite's atlas (the scene sets them, as the atlas would hold them).
    public List<string> atlasSprites = new List<string>();

    float mAlpha = 1f;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }
}
