/*
 * Spins a slot-machine reel. Start chains the Items into MoveItem links stacked ItemHeight apart,
 * and StartRoll picks a stop index and a speed. Each Update moves every item down, sends the head
 * to the top and slows the reel. At StopSpeed the reel rolls on until the head's Id equals the
 * stop index, then snaps it to y = 0, relays the chain and calls onComplete. Start must run before
 * rolling.
 */
using UnityEngine;

/// <summary>
/// 老虎机式滚动槽，按概率停在指定项
/// </summary>
[AddComponentMenu("NorvaDex/UI/NGUI/IceSlot")]
[ExecuteInEditMode]
public class IceSlot : MonoBehaviour
{
	public float ItemHeight;
	public Transform[] Items;
	public float[] Rates;
	public bool Reposition;
	private MoveItem Item;
	private System.Action onComplete;
	private bool HasStart;
	private float speed;
	private float speedAcc;
	public float StartSpeed = 60f;
	public float Duration = 5f;
	public Vector3 ItemOffset = Vector3.zero;
	public float StopSpeed = 6f;
	private int stopIdx = -1;

	private void Start()
	{
		if (Items == null)
			return;
		int id = 0;
		this.Item = null;
		MoveItem moveItem = null;
		foreach (Transform trans in Items)
		{
			moveItem = new MoveItem(trans, id++, ItemHeight, ItemOffset);
			if (this.Item != null)
			{
				this.Item.Next = moveItem;
				moveItem.Prev = this.Item;
			}
			this.Item = moveItem;
		}
		// Keeps Duration - 1 in StartRoll from going negative.
		Duration = Duration < 1f ? 1f : Duration;
		this.Item = this.Item.First;
		this.Item.Reset();
	}

	private void Update()
	{
		if (Reposition)
		{
			Start();
			Reposition = false;
		}
		if (!HasStart)
			return;

		this.Item = this.Item.Last;
		this.Item.Move(speed);
		while (this.Item.Prev != null)
		{
			this.Item = this.Item.Prev;
			this.Item.Move(speed);
			// Only the head item is relinked by MoveToLast, which ignores any item that still has
			// a Prev.
			if (this.Item.Trans.localPosition.y < -ItemHeight)
				this.Item.MoveToLast();
		}
		if (speed > StopSpeed)
		{
			speed -= speedAcc;
		}
		else
		{
			this.Item = this.Item.First;
			if (this.Item.Id == stopIdx)
			{
				Vector3 position = this.Item.Trans.localPosition;
				float tolerance = StopSpeed * 0.2f;
				if (position.y <= tolerance || position.y >= -tolerance)
				{
					position.y = 0f;
					this.Item.Trans.localPosition = position;
					this.Item.Reset();
					HasStart = false;
					if (onComplete != null)
						onComplete();
				}
				speed -= tolerance;
			}
			else
			{
				// Holds the reel at StopSpeed until the chosen item becomes the head.
				speed = StopSpeed;
			}
		}
	}

	public int StartRoll(float Speed = -1, System.Action onComplete = null, int idx = -1)
	{
		speed = Speed < 0f ? StartSpeed : Speed;
		this.onComplete = onComplete;
		// Example: speed 60, Duration 5 and deltaTime 0.02 give 60*0.02/4 = 0.3 per frame, so 180
		// frames to fall from 60 to a StopSpeed of 6. Max keeps the divisor above zero when
		// Duration is 1.
		speedAcc = speed * Time.deltaTime / Mathf.Max(Duration - 1f, Time.deltaTime);
		if (idx < 0)
		{
			// Weighted pick: Rates {0.5, 0.3, 0.2} with a roll of 0.65 passes sum 0.5 and stops at
			// 0.8, giving index 1. If the rates sum below the roll, idx stays -1.
			float roll = Random.Range(0f, 1f);
			float sum = 0f;
			int index = 0;
			foreach (float rate in Rates)
			{
				sum += rate;
				if (roll <= sum)
				{
					idx = index;
					break;
				}
				index++;
			}
		}
		stopIdx = idx;
		HasStart = true;
		return stopIdx;
	}
}

internal class MoveItem
{
	public int Id;
	public Transform Trans;
	public MoveItem Next;
	public MoveItem Prev;
	public float Height;
	public Vector3 Offset;

	public MoveItem(Transform trans, int id, float height, Vector3 offset)
	{
		Trans = trans;
		Id = id;
		Height = height;
		Offset = offset;
	}

	/// <summary>
	/// The head goes to the origin without Offset, and each later item sits at index * Height plus
	/// Offset.
	/// </summary>
	public void Reset()
	{
		MoveItem item = First;
		item.Trans.localPosition = Vector3.zero;
		int index = 0;
		while (item.Next != null)
		{
			item = item.Next;
			item.Trans.localPosition = new Vector3(0f, ++index * Height, 0f) + Offset;
		}
	}

	public MoveItem First
	{
		get
		{
			MoveItem item = this;
			while (item.Prev != null)
				item = item.Prev;
			return item;
		}
	}

	public MoveItem Last
	{
		get
		{
			MoveItem item = this;
			while (item.Next != null)
				item = item.Next;
			return item;
		}
	}

	public void MoveToLast()
	{
		if (Prev == null)
		{
			Prev = Last;
			Next.Prev = null;
			Next = null;
			Vector3 position = Prev.Trans.localPosition;
			position.y += Height;
			Trans.localPosition = position;
			Prev.Next = this;
		}
	}

	public void Move(float speed)
	{
		Trans.Translate(Vector3.down * speed);
	}
}
