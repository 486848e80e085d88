/*
 * Gold-shortfall dialog: it shows the parent car-select dialog's shortfall, and confirming opens
 * the free-coin offer, then hides.
 */
using UnityEngine;

using NorvaDex.Core;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;

public class NotEnoughGoldDlg : ConfirmDlg
{
    protected override void OnConfirm()
    {
        TaltetixFacade.Instance.ShowFreeCoin();
        Hide();
    }

    public override void Show(GameObject parent)
    {
        base.Show(parent);
        UILabel goldLabel = this.transform.Find("shortGold").GetComponent<UILabel>();
        SelectCarDlg dlg = parent.GetComponent<SelectCarDlg>();
        goldLabel.text = dlg.ShortGold.ToString();
    }
}
