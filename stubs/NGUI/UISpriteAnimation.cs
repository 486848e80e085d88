// Stand-in for NGUI's UISpriteAnimation (with the project's gotoAndStop): plays the atlas sprites named namePrefix*.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
    public int framesPerSecond = 30;
    public string namePrefix = "";
    public bool loop = true;

    UISprite mSprite;
    List<string> mSpriteNames = new List<string>();
    int mIndex;
    float mDelta;
    bool mActive = true;

    public int frames { get { return mSpriteNames.Count; } }

    public int currentFrame { get { return mIndex; } }

    void Start()
    {
        RebuildSpriteList();
    }

    void Update()
    {
        if (!mActive || mSpriteNames.Count < 2 || framesPerSecond <= 0) return;
        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        if (rate >= mDelta) return;
        mDelta -= rate;
        if (++mIndex >= mSpriteNames.Count)
        {
            mIndex = 0;
            mActive = loop;
        }
        if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
    }

    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite == null) return;
        // Frame names come from the scene-set atlasSprites list of the UISprite on the same
        // object, where NGUI reads them from the sprite's atlas.
        foreach (string s in mSprite.atlasSprites)
            if (string.IsNullOrEmpty(namePrefix) || s.StartsWith(namePrefix, System.StringComparison.Ordinal)) mSpriteNames.Add(s);
        mSpriteNames.Sort(System.StringComparer.Ordinal);
    }

    // Stops the animation on the given frame.
    public void gotoAndStop(int frame)
    {
        mActive = false;
        mIndex = frame;
        if (mSprite != null && frame >= 0 && frame < mSpriteNames.Count) mSprite.spriteName = mSpriteNames[frame];
    }
}
