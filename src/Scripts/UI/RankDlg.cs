/*
 * Ranking screen. The first Show wraps each row of the item container as a RankItem. Every Show
 * copies LocalDB.rankList into the rows in order and deactivates the leftover rows. RankItem
 * caches a row's three labels and skips rewriting unchanged values.
 */
using System.Collections.Generic;
using NorvaDex.Interfaces;
using NorvaDex.Patterns;
using UnityEngine;

public class RankDlg : BaseUI
{
    private readonly List<RankItem> items = new List<RankItem>();

    public override void Show()
    {
        Transform trans = transform;
        // Rows are collected once, after Reposition lays out the container.
        if (items.Count <= 0)
        {
            IceItemContainer ic = trans.Find("DragPanel/ItemLayer").GetComponent<IceItemContainer>();
            ic.Reposition();
            foreach (Transform item in ic.Items)
            {
                items.Add(new RankItem(item));
            }
        }
        base.Show();
        List<RankObj> scoreList = LocalDB.rankList;
        int i = 0;
        foreach (RankItem item in items)
        {
            // For example, with 10 rows and 3 scores, rows 1 to 3 show ranks 1 to 3 and rows 4 to
            // 10 are deactivated.
            if (i < scoreList.Count)
            {
                item.idx = i + 1;
                item.name = scoreList[i].name;
                item.score = scoreList[i].score;
                item.active = true;
            }
            else
            {
                item.active = false;
            }
            i++;
        }
    }

    void OnClick()
    {
        IFacade facade = Facade.Instance;
        facade.SendNotification("playSound", "click");
        var obj = UICamera.lastHit.collider.gameObject;
        // Two separate checks rather than else; a name matching neither only plays the sound.
        if (obj.name.Equals("backBtn"))
        {
            facade.SendNotification("showMain");
            Hide();
        }
        if (obj.name.Equals("rate"))
        {
            facade.SendNotification("showRate", gameObject);
        }
    }
}

class RankItem
{
    private Transform m_trans;
    private UILabel _idx;
    private UILabel _nameField;
    private UILabel _score;

    public RankItem(Transform item)
    {
        this.m_trans = item;
        _idx = item.Find("idx").GetComponent<UILabel>();
        _score = item.Find("score").GetComponent<UILabel>();
        _nameField = item.Find("namefield").GetComponent<UILabel>();
        // Blank labels read back as 0 through idx and score.
        _idx.text = string.Empty;
        _score.text = string.Empty;
        _nameField.text = string.Empty;
    }

    public void Show()
    {
    }

    public bool active
    {
        get { return m_trans.gameObject.active; }
        set { m_trans.gameObject.SetActiveRecursively(value); }
    }

    public int idx
    {
        // Empty text maps to 0; any other text is parsed, and this class only writes ints or
        // blanks.
        get { return int.Parse(_idx.text == string.Empty ? "0" : _idx.text); }
        set
        {
            // Equal values return early, so the label text is not rewritten on every Show.
            if (idx == value)
                return;
            _idx.text = value.ToString();
        }
    }

    public int score
    {
        get { return int.Parse(_score.text == string.Empty ? "0" : _score.text); }
        set
        {
            if (score == value)
                return;
            _score.text = value.ToString();
        }
    }

    public string name
    {
        get { return _nameField.text; }
        set
        {
            if (_nameField.text == value)
                return;
            _nameField.text = value;
        }
    }
}
