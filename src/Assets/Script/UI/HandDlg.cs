/*
 * Shows a help popup with one of five fixed messages, placed at a per-message position that
 * callers set in the static Positions array before calling Show. The pointer child is mirrored for
 * one message, and child lookups are cached on first use.
 */
using UnityEngine;

public class HandDlg : BasePopupUI
{
    private const string HELP_OPEN_ACHIEVEMENT = "See all the achievements\n you can be got.";
    private const string HELP_GET_ACHIEVEMENT = "Click to get the\n achievement rewards.";
    private const string HELP_UPGRADE_MOTO = "Upgrade the moto";
    private const string HELP_ATTACKING_MOTO = "Throw to the NPCMoto in a line";
    private const string HELP_BUYING_MOTO = "Buy this better moto";

    /// <summary>
    /// Order matters: each message's index here must match the matching id constant below.
    /// </summary>
    private static readonly string[] HELP_CONTENTS = new string[] {
        HELP_OPEN_ACHIEVEMENT,
        HELP_GET_ACHIEVEMENT,
        HELP_UPGRADE_MOTO,
        HELP_ATTACKING_MOTO,
        HELP_BUYING_MOTO
   };

    /// <summary>
    /// Sized to the message count; entries default to zero vectors, so an unset id places the
    /// dialog at the origin.
    /// </summary>
    public static Vector3[] Positions = new Vector3[HELP_CONTENTS.Length];

    public static int OPEN_ACHIEVEMENT = 0;

    public static int GET_ACHIEVEMENT = 1;

    public static int UPGRADE_MOTO = 2;

    public static int ATTACKING_MOTO = 3;

    public static int BUYING_MOTO = 4;

    private Transform pointerContainer;

    private UILabel content;

    public void Show(int id)
    {
        // Out-of-range ids are clamped, e.g. -3 becomes 0 and 9 becomes 4.
        id = id < 0 ? 0 : id >= HELP_CONTENTS.Length ? HELP_CONTENTS.Length - 1 : id;
        var trans = this.transform;
        if (pointerContainer == null)
        {
            pointerContainer = trans.Find("pointerContainer");
        }
        if (id == UPGRADE_MOTO)
        {
            // A 180-degree turn about Y mirrors the pointer for the upgrade hint.
            pointerContainer.eulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            pointerContainer.eulerAngles = new Vector3(0, 0, 0);
        }
        if (content == null)
        {
            content = trans.Find("content").GetComponent<UILabel>();
        }
        content.text = HELP_CONTENTS[id];
        // Only the attacking hint treats its entry as a world position; the others are relative to
        // the parent.
        if (id == ATTACKING_MOTO)
        {
            trans.position = Positions[id];
        }
        else
        {
            trans.localPosition = Positions[id];
        }
        base.Show();
        enabled = true;
    }
}
