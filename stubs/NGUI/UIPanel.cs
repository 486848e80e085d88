// Stand-in for NGUI's UIPanel: holds the clipping rectangle (center x, y, width, height).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
}
