/*
 * Lets the mouse drag a content transform along one axis, fling it with momentum and ease it back
 * inside its limits. Start finds the IItemLayer on ScrollContent, takes its initial position as
 * the start limit and works out how many items fit in activeArea. Update begins a drag only when a
 * press ray hits the collider bounds. It recomputes the end limit on each press and moves content
 * with the pointer. On release it tweens S_X or S_Y by name through Go, then tweens back to any
 * limit that was crossed.
 */
using UnityEngine;

/// <summary>
/// 可拖拽滚动的面板，支持惯性滚动与越界回弹
/// </summary>
[AddComponentMenu("NorvaDex/UI/NGUI/IceScrollPanel")]
[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
[RequireComponent(typeof(UIPanel))]
public class IceScrollPanel : IceBehaviour
{
	public enum DebugInfo
	{
		None = 0,
		Gizmos = 1,
	}

	public enum SCROLL_STYLE
	{
		HORIZONTAL = 0,
		VERTICAL = 1,
		BOTH = 2,
	}

	/// <summary>
	/// A fling tween lasts at most 0.6 seconds. 0.3 seconds is the base roll-back time, which the
	/// horizontal path multiplies by mouseMomentum.
	/// </summary>
	private const float MAX_SCROLL_TIME = 0.6f;
	private const float ROLL_BACK_TIME = 0.3f;

	private bool mouseDown;
	private BoxCollider bc;
	private Vector3 mousePosition;
	private Vector3 mouseDownPosition;
	private float mouseDownTime;
	private Vector3 contentOffset;
	private Vector2 scrollContentStart;
	private Vector2 scrollContentEnd;
	private IItemLayer layer;
	private Vector2 clipsize;

	[HideInInspector]
	public Transform ScrollContent;
	[HideInInspector]
	public bool mouseEnabled;
	[HideInInspector]
	public bool autoScroll;
	public Camera viewCamera;
	[HideInInspector]
	[SerializeField]
	private DebugInfo mDebugInfo = DebugInfo.Gizmos;
	/// <summary>
	/// Number of items visible at once, activeArea over ItemSize on the scroll axis; it stays 1 if
	/// no IItemLayer is found.
	/// </summary>
	private float showCount = 1f;
	public SCROLL_STYLE ScrollType = SCROLL_STYLE.VERTICAL;
	[HideInInspector]
	public float mouseMomentum = 3f;
	[HideInInspector]
	public float scrollSpeed = 3f;
	/// <summary>
	/// Turns release speed into tween time as (|speed| * speedRate) squared, so 50 px/s gives 0.25
	/// s, and anything above about 77.5 px/s hits the 0.6 s cap.
	/// </summary>
	public float speedRate = 0.01f;
	public Vector2 activeArea = Vector2.zero;

	public DebugInfo debugInfo
	{
		get { return mDebugInfo; }
		set
		{
			if (mDebugInfo != value)
				mDebugInfo = value;
		}
	}

	private void Start()
	{
		if (viewCamera == null)
			viewCamera = Camera.main;
		bc = GetComponent<BoxCollider>();
		Vector4 range = GetComponent<UIPanel>().clipRange;
		Debug.Log("range " + range);
		Debug.Log("hlRange " + (range * 0.5f));
		clipsize = new Vector2(range.z, range.w);
		if (ScrollContent == null)
		{
			Debug.LogError("You mast first set the scroll content object!");
		}
		else
		{
			MonoBehaviour[] behaviours = ScrollContent.GetComponents<MonoBehaviour>();
			bool missingLayer = true;
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour is IItemLayer)
				{
					layer = behaviour as IItemLayer;
					scrollContentStart = new Vector2(ScrollContent.localPosition.x, ScrollContent.localPosition.y);
					Debug.Log("contentStart " + scrollContentStart);
					missingLayer = false;
					break;
				}
			}
			if (missingLayer)
			{
				Debug.LogError("The scroll content object must add the component that implements the interface IItemLayer !");
			}
			else
			{
				// Example: activeArea.y 400 and ItemSize.y 100 give 4 visible items.
				showCount = ScrollType == SCROLL_STYLE.HORIZONTAL ? activeArea.x / layer.ItemSize.x : activeArea.y / layer.ItemSize.y;
				Debug.Log("showCount " + showCount);
			}
		}
	}

	private void Update()
	{
		if (!mouseEnabled)
			return;

		mousePosition = Input.mousePosition;
		mousePosition.z = 100f;
		if (mouseDown)
		{
			// Content keeps its press-time offset from the pointer, so it moves one local unit per
			// screen pixel; VERTICAL and BOTH both drive only Y.
			if (ScrollType == SCROLL_STYLE.HORIZONTAL)
				S_X = mousePosition.x + contentOffset.x;
			else
				S_Y = mousePosition.y + contentOffset.y;

			if (Input.GetMouseButtonUp(0))
			{
				mouseDown = false;
				float velocity = 0f;
				float duration = 0f;
				float target = 0f;
				if (ScrollType == SCROLL_STYLE.HORIZONTAL)
				{
					// Average speed over the whole press in screen pixels per second, not the
					// speed at the moment of release.
					velocity = (mousePosition.x - mouseDownPosition.x) / (Time.realtimeSinceStartup - mouseDownTime);
					if (velocity != 0f)
					{
						duration = (velocity < 0f ? -velocity : velocity) * speedRate;
						duration *= duration;
						duration = duration > MAX_SCROLL_TIME ? MAX_SCROLL_TIME : duration;
						// Carries content further in the same direction: with mouseMomentum 3, 50
						// px/s over 0.25 s lands 37.5 units past the current x.
						target = mouseMomentum * velocity * duration + ScrollContent.localPosition.x;
						Go.to(this, duration, new GoTweenConfig().floatProp("S_X", target, false).onComplete(tween =>
						{
							Vector3 position = ScrollContent.localPosition;
							// After the fling, content past either limit tweens back to it over
							// mouseMomentum times 0.3 s, which is 0.9 s by default.
							if (position.x < scrollContentStart.x)
								Go.to(this, mouseMomentum * ROLL_BACK_TIME, new GoTweenConfig().floatProp("S_X", scrollContentStart.x, false));
							else if (position.x > scrollContentEnd.x)
								Go.to(this, mouseMomentum * ROLL_BACK_TIME, new GoTweenConfig().floatProp("S_X", scrollContentEnd.x, false));
						}));
					}
				}
				else
				{
					velocity = (mousePosition.y - mouseDownPosition.y) / (Time.realtimeSinceStartup - mouseDownTime);
					if (velocity != 0f)
					{
						duration = (velocity < 0f ? -velocity : velocity) * speedRate;
						duration *= duration;
						duration = duration > MAX_SCROLL_TIME ? MAX_SCROLL_TIME : duration;
						target = mouseMomentum * velocity * duration + ScrollContent.localPosition.y;
						Go.to(this, duration, new GoTweenConfig().floatProp("S_Y", target, false).onComplete(tween =>
						{
							Vector3 position = ScrollContent.localPosition;
							// The vertical roll-back takes 0.3 s regardless of mouseMomentum.
							if (position.y < scrollContentStart.y)
								Go.to(this, ROLL_BACK_TIME, new GoTweenConfig().floatProp("S_Y", scrollContentStart.y, false));
							else if (position.y > scrollContentEnd.y)
								Go.to(this, ROLL_BACK_TIME, new GoTweenConfig().floatProp("S_Y", scrollContentEnd.y, false));
						}));
					}
				}
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			// Tests the collider's world-space bounding box, so presses outside the panel are
			// ignored.
			if (bc.bounds.IntersectRay(viewCamera.ScreenPointToRay(mousePosition)))
			{
				mouseDown = true;
				mouseDownPosition = mousePosition;
				contentOffset = ScrollContent.localPosition - mouseDownPosition;
				mouseDownTime = Time.realtimeSinceStartup;
				// Example: 10 active items with 4 visible give overflow 6, so the end limit is
				// start plus six item sizes. With 4 or fewer items the two limits match, and any
				// fling rolls back to start.
				float overflow = layer.ActiveItems.Count - showCount;
				if (overflow > 0f)
					scrollContentEnd = scrollContentStart + layer.ItemSize * overflow;
				else
					scrollContentEnd = scrollContentStart;
				Debug.Log("contentEnd " + scrollContentEnd);
				Debug.Log("activeItes.count " + layer.ActiveItems.Count + ", count " + overflow);
			}
		}
	}

	/// <summary>
	/// Horizontal tween target that Go animates by the name S_X; a NaN value is stored as 0.
	/// </summary>
	public float S_X
	{
		get { return ScrollContent.localPosition.x; }
		set
		{
			Vector3 position = ScrollContent.localPosition;
			position.x = float.IsNaN(value) ? 0f : value;
			ScrollContent.localPosition = position;
		}
	}

	public float S_Y
	{
		get { return ScrollContent.localPosition.y; }
		set
		{
			Vector3 position = ScrollContent.localPosition;
			position.y = float.IsNaN(value) ? 0f : value;
			ScrollContent.localPosition = position;
		}
	}
}
