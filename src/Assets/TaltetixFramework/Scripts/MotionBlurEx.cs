using UnityEngine;

/// <summary>
/// The camera's motion blur image effect (nothing is drawn here).
/// </summary>
public class MotionBlurEx : MonoBehaviour
{
    public float blurAmount = 0.8f;

    /// <summary>
    /// Exposes the public, serialized field blurAmount unchanged; it adds no checks.
    /// </summary>
    public float BlurAmount
    {
        get { return blurAmount; }
        set { blurAmount = value; }
    }
}
