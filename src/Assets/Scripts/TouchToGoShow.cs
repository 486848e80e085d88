/*
 * Popup that slides its Hint child in from the right whenever it is shown. The first Show saves
 * the hint's resting world position in static fields shared by all instances; each Show starts the
 * hint at x 1500 and tweens it back over 0.4 seconds. Update stays disabled until the tween ends,
 * when the hint's z is lowered by one.
 */
using UnityEngine;

using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class TouchToGoShow : BasePopupUI
{

	Transform hint;

	bool startCountDown = false;

    static Vector3 hintOriginalPos;
    static bool isSavedOriginalPos = false;

    public override void Show()
    {
        base.Show();
        enabled = false;

        Transform trans = transform;
        hint = trans.Find("Hint");

        if (!isSavedOriginalPos)
        {
            isSavedOriginalPos = true;
            hintOriginalPos = hint.position;
        }

        hint.position = new Vector3(1500, hintOriginalPos.y, 0);

        Go.to(hint, 0.4f, new GoTweenConfig().position(hintOriginalPos, false)
                                                    .setEaseType(GoEaseType.BackOut)
                                                    .onComplete(c =>
                                                    {
                                                        enabled = true;
                                                        Vector3 v = hint.transform.position;
                                                        v.z--;
                                                        hint.transform.position = v;
                                                    }));
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Sets the inherited parentEnabled flag on the first frame Update runs.
    /// </summary>
    void Update()
    {
        if (!parentEnabled)
        {
            parentEnabled = true;
        }

        if (!Global.m_gamePause && !startCountDown && Input.GetMouseButtonDown(0))
        {
        }
    }
}
