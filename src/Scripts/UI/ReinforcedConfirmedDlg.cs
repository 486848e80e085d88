/*
 * Confirm hides and sends reinforcedCar with this dialog's object; cancel only hides.
 */
using UnityEngine;
using NorvaDex.Patterns;


public class ReinforcedConfirmedDlg : ConfirmDlg
{
    protected override void OnConfirm()
    {
        Hide();
        Facade.Instance.SendNotification("reinforcedCar", gameObject);
    }

    protected virtual void OnCancel()
    {
        Hide();
    }
}
