/*
 * Moves two transforms around a square in the x-y plane, clockwise with x to the right and y up.
 * itemOne slides along a side. At each corner itemTwo is placed beside it, turned a further -90
 * degrees about z, and both move together until itemOne snaps onto itemTwo's pose and continues
 * along the next side. Update steps _AutoRotate once per frame, and its switch on stateOne cycles
 * UP, UPEND, RIGHT, RIGHTEND, DOWN, DOWNEND, LEFT, LEFTEND. movedDistance is the progress shared
 * by every phase and is reset to zero at each change.
 */
using UnityEngine;

public class AutoRotateAroundPoint : MonoBehaviour
{
	private enum ITEMSTATE
	{
		HIDE,
		LEFTBEGIN,
		LEFT,
		LEFTEND,
		DOWNBEGIN,
		DOWN,
		DOWNEND,
		RIGHTBEGIN,
		RIGHT,
		RIGHTEND,
		UPBEGIN,
		UP,
		UPEND
	}

	/// <summary>
	/// Cached item height; a value at or below zero makes ItemLength read it again.
	/// </summary>
	private float _itemLength = -1f;

	private ITEMSTATE stateOne;

	private ITEMSTATE stateTwo;

	/// <summary>
	/// Signed distance itemOne has covered in the current phase, summed from the x or y part of
	/// each step, so it grows negative on the LEFT and DOWN sides; every check compares its
	/// absolute value.
	/// </summary>
	private float movedDistance;

	private Vector3 moveDirOne = Vector3.zero;

	private Vector3 moveDirTwo = Vector3.zero;

	public bool reverse;

	public Transform itemOne;

	public Transform itemTwo;

	public float rotateSpeed = 1f;

	public float squareSideLength = 1f;

	/// <summary>
	/// Starts in the upper corner phase, with itemOne moving up and itemTwo moving right from
	/// wherever the scene placed them, since nothing here sets their positions.
	/// </summary>
	private void Awake()
	{
		this.enabled = true;
		stateOne = ITEMSTATE.UPEND;
		stateTwo = ITEMSTATE.RIGHTBEGIN;
		moveDirOne.y = 1f;
		moveDirTwo.x = 1f;
	}

	/// <summary>
	/// A straight phase runs while |movedDistance| &lt;= squareSideLength - ItemLength, and a
	/// corner phase runs while |movedDistance| &lt;= ItemLength. With side 1, item length 0.2 and
	/// rotateSpeed 1 (units per second), a side takes about 0.8 s and a corner about 0.2 s. The
	/// test comes before the step, so a phase can overshoot by one frame's step.
	/// </summary>
	private void _AutoRotate()
	{
		switch (stateOne)
		{
			case ITEMSTATE.LEFT:
			{
				if (Mathf.Abs(movedDistance) <= squareSideLength - ItemLength)
				{
					Vector3 stepOne = moveDirOne * Time.deltaTime * rotateSpeed;
					movedDistance += stepOne.x;
					itemOne.position += stepOne;
					break;
				}
				else
				{
					// Side done: enter LEFTEND, set stateTwo to the UPBEGIN value that case waits
					// for, and put itemTwo half an item length back and below itemOne, rotated a
					// further -90 degrees about z.
					movedDistance = 0f;
					stateOne = ITEMSTATE.LEFTEND;
					stateTwo = ITEMSTATE.UPBEGIN;
					moveDirTwo.Set(0f, 1f, 0f);
					itemTwo.position = itemOne.position + new Vector3(-ItemLength/2f, -ItemLength/2f, 0f);
					itemTwo.eulerAngles = itemOne.eulerAngles + new Vector3(0f, 0f, -90f);
					break;
				}
			}
			case ITEMSTATE.LEFTEND:
			{
				// The corner only advances while stateTwo still holds the value set when the
				// corner began; any other value leaves both items still.
				if (stateTwo != ITEMSTATE.UPBEGIN)
				{
					break;
				}
				else
				{
					if (Mathf.Abs(movedDistance) <= ItemLength)
					{
						Vector3 stepOne = moveDirOne * Time.deltaTime * rotateSpeed;
						Vector3 stepTwo = moveDirTwo * Time.deltaTime * rotateSpeed;
						movedDistance += stepOne.x;
						itemOne.position += stepOne;
						itemTwo.position += stepTwo;
						break;
					}
					else
					{
						// Corner done: itemOne takes itemTwo's position and rotation and moves on
						// upward, and itemTwo is marked HIDE until the next corner.
						movedDistance = 0f;
						stateOne = ITEMSTATE.UP;
						stateTwo = ITEMSTATE.HIDE;
						moveDirOne.Set(0f, 1f, 0f);
						itemOne.position = itemTwo.position;
						itemOne.eulerAngles = itemTwo.eulerAngles;
						break;
					}
				}
			}
			case ITEMSTATE.UP:
			{
				if (Mathf.Abs(movedDistance) <= squareSideLength - ItemLength)
				{
					Vector3 stepOne = moveDirOne * Time.deltaTime * rotateSpeed;
					movedDistance += stepOne.y;
					itemOne.position += stepOne;
					break;
				}
				else
				{
					movedDistance = 0f;
					stateOne = ITEMSTATE.UPEND;
					stateTwo = ITEMSTATE.RIGHTBEGIN;
					moveDirTwo.Set(1f, 0f, 0f);
					itemTwo.position = itemOne.position + new Vector3(-ItemLength/2f, ItemLength/2f, 0f);
					itemTwo.eulerAngles = itemOne.eulerAngles + new Vector3(0f, 0f, -90f);
					break;
				}
			}
			case ITEMSTATE.UPEND:
			{
				if (stateTwo != ITEMSTATE.RIGHTBEGIN)
				{
					break;
				}
				else
				{
					if (Mathf.Abs(movedDistance) <= ItemLength)
					{
						Vector3 stepOne = moveDirOne * Time.deltaTime * rotateSpeed;
						Vector3 stepTwo = moveDirTwo * Time.deltaTime * rotateSpeed;
						movedDistance += stepOne.y;
						itemOne.position += stepOne;
						itemTwo.position += stepTwo;
						break;
					}
					else
					{
						movedDistance = 0f;
						stateOne = ITEMSTATE.RIGHT;
						stateTwo = ITEMSTATE.HIDE;
						moveDirOne.Set(1f, 0f, 0f);
						itemOne.position = itemTwo.position;
						itemOne.eulerAngles = itemTwo.eulerAngles;
						break;
					}
				}
			}
			case ITEMSTATE.RIGHT:
			{
				if (Mathf.Abs(movedDistance) <= squareSideLength - ItemLength)
				{
					Vector3 stepOne = moveDirOne * Time.deltaTime * rotateSpeed;
					movedDistance += stepOne.x;
					itemOne.position += stepOne;
					break;
				}
				else
				{
					movedDistance = 0f;
					stateOne = ITEMSTATE.RIGHTEND;
					stateTwo = ITEMSTATE.DOWNBEGIN;
					moveDirTwo.Set(0f, -1f, 0f);
					itemTwo.position = itemOne.position + new Vector3(ItemLength/2f, ItemLength/2f, 0f);
					itemTwo.eulerAngles = itemOne.eulerAngles + new Vector3(0f, 0f, -90f);
					break;
				}
			}
			case ITEMSTATE.RIGHTEND:
			{
				if (stateTwo != ITEMSTATE.DOWNBEGIN)
				{
					break;
				}
				else
				{
					if (Mathf.Abs(movedDistance) <= ItemLength)
					{
						Vector3 stepOne = moveDirOne * Time.deltaTime * rotateSpeed;
						Vector3 stepTwo = moveDirTwo * Time.deltaTime * rotateSpeed;
						movedDistance += stepOne.x;
						itemOne.position += stepOne;
						itemTwo.position += stepTwo;
						break;
					}
					else
					{
						movedDistance = 0f;
						stateOne = ITEMSTATE.DOWN;
						stateTwo = ITEMSTATE.HIDE;
						moveDirOne.Set(0f, -1f, 0f);
						itemOne.position = itemTwo.position;
						itemOne.eulerAngles = itemTwo.eulerAngles;
						break;
					}
				}
			}
			case ITEMSTATE.DOWN:
			{
				if (Mathf.Abs(movedDistance) <= squareSideLength - ItemLength)
				{
					Vector3 stepOne = moveDirOne * Time.deltaTime * rotateSpeed;
					movedDistance += stepOne.y;
					itemOne.position += stepOne;
					break;
				}
				else
				{
					movedDistance = 0f;
					stateOne = ITEMSTATE.DOWNEND;
					// The bottom corner sets stateTwo to RIGHTBEGIN, the value DOWNEND tests,
					// while itemTwo itself moves along -x.
					stateTwo = ITEMSTATE.RIGHTBEGIN;
					moveDirTwo.Set(-1f, 0f, 0f);
					itemTwo.position = itemOne.position + new Vector3(ItemLength/2f, -ItemLength/2f, 0f);
					itemTwo.eulerAngles = itemOne.eulerAngles + new Vector3(0f, 0f, -90f);
					break;
				}
			}
			case ITEMSTATE.DOWNEND:
			{
				if (stateTwo != ITEMSTATE.RIGHTBEGIN)
				{
					break;
				}
				else
				{
					if (Mathf.Abs(movedDistance) <= ItemLength)
					{
						Vector3 stepOne = moveDirOne * Time.deltaTime * rotateSpeed;
						Vector3 stepTwo = moveDirTwo * Time.deltaTime * rotateSpeed;
						movedDistance += stepOne.y;
						itemOne.position += stepOne;
						itemTwo.position += stepTwo;
						break;
					}
					else
					{
						movedDistance = 0f;
						stateOne = ITEMSTATE.LEFT;
						stateTwo = ITEMSTATE.HIDE;
						moveDirOne.Set(-1f, 0f, 0f);
						itemOne.position = itemTwo.position;
						itemOne.eulerAngles = itemTwo.eulerAngles;
						break;
					}
				}
			}
		}
	}

	private void Update()
	{
		this._AutoRotate();
	}

	/// <summary>
	/// Height from itemOne's BoxCollider world-space bounds, read on first use and then cached, so
	/// later rotations of itemOne don't change it; both phase limits and the corner offsets depend
	/// on it.
	/// </summary>
	public float ItemLength
	{
		get
		{
			if (this._itemLength <= 0f)
			{
				this._itemLength = this.itemOne.GetComponent<BoxCollider>().bounds.size.y;
			}
			return this._itemLength;
		}
	}
}
