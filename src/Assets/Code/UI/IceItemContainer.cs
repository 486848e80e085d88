using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items that an IceScrollPanel scrolls: its children, laid out in a column one ItemSize apart.
/// </summary>
public class IceItemContainer : MonoBehaviour, IItemLayer
{
	public Vector2 itemSize = new Vector2(400f, 60f);

	public Vector2 ItemSize
	{
		get { return itemSize; }
	}

	public List<Transform> Items
	{
		get
		{
			List<Transform> items = new List<Transform>();
			foreach (Transform child in transform)
			{
				items.Add(child);
			}
			return items;
		}
	}

	public List<Transform> ActiveItems
	{
		get { return Items.FindAll(item => item.gameObject.active); }
	}

	public void Reposition()
	{
		int i = 0;
		foreach (Transform item in Items)
		{
			item.localPosition = new Vector3(0f, -i * itemSize.y, 0f);
			i++;
		}
	}
}
