/*
 * Loading popup that starts an asynchronous level load and shows its progress as a whole-number
 * percentage.
 */
using UnityEngine;
using NorvaDex.Utils;
using NorvaDex.Patterns;

public class Loading : BasePopupUI
{
    private const string MAX_PROGRESS = "100";

    private UILabel num;

    void Awake()
    {
        // Update stays off until Load has found the Num label, because Update writes to it.
        enabled = false;
    }

    public void Load(string level)
    {
        Show();
        NorvaDex.Core.NorvaDexCore.InitBehaviour(this);
        num = this.transform.Find("Num").GetComponent<UILabel>();
        enabled = true;
        AsyncUtil.AsyncLoadLevel(level);
    }

    void Update()
    {
        // Async progress runs from 0 to 1, so 0.45 is shown as 45.
        num.text = string.Format("{0}", (int)(AsyncUtil.async.progress*100));
    }
}
