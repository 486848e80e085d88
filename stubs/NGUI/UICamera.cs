// Stand-in for NGUI's UICamera: the UI's event camera; the host's Click is a tap on a UI object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public static RaycastHit lastHit;

    // The Camera of an enabled UICamera component.
    public static Camera currentCamera
    {
        // A search, not NGUI's current-event camera; null if none.
        get
        {
            foreach (UICamera c in (UICamera[])FindObjectsOfType(typeof(UICamera)))
            {
                if (c.enabled)
                {
                    Camera cam = c.GetComponent<Camera>();
                    if (cam != null) return cam;
                }
            }
            return null;
        }
    }

    // Host: a tap on go: the ray hits its collider and go gets OnClick.
    public static void Click(GameObject go)
    {
        lastHit = new RaycastHit();
        lastHit.collider = go.collider;
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
