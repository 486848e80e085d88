using UnityEngine;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;


public class ReinforcedConfirmedDlg : ConfirmDlg
{
    protected override void OnConfirm()
    {
        Hide();
        ((INotifier)Facade.Instance).SendNotification("reinforcedCar", gameObject);
    }

    protected virtual void OnCancel()
    {
        Hide();
    }
}
