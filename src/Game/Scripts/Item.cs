/*
 * Wraps a pooled item GameObject with its type, collider and start pose. Init fills one pool per
 * item type. CreateInstance takes an object from the pool and wraps it. Deactivating an item
 * always hands its GameObject back to that type's pool. The first wrap of each type records the
 * prefab's position and rotation, which later spawns reuse for height and angle.
 */
using UnityEngine;

public class Item : DeObject
{
    /// <summary>
    /// Indexed by item type. A zero vector means the type's start position has not been recorded
    /// yet.
    /// </summary>
    private static Vector3[] InitPositions = new Vector3[Global.ITEM_NAME.Length];
	private static Vector3[] InitEulerAngles = new Vector3[Global.ITEM_NAME.Length];

	public const int ITEM_STATE_IDLE = 0;
	public const int ITEM_STATE_MOVING = 1;

    const float rotate_speed = 3;
    const float moving_speed = 90;

	public int Type;
	
    float item_rotate_angle;

	bool _isMoving;
	Transform _moveTarget;
	
    public Collider collider;
	
	Item(int type, Vector3 pos, Transform trans) : base(trans)
	{
		Type = type;
		_isMoving = false;
		_moveTarget = null;

		// Only the first wrap of a type records its pose. For example, spawn pos (2, 0, 150) with
		// recorded y 0.5 gives (2, 0.5, 150).
		if (InitPositions[type] == Vector3.zero)
		{
			InitPositions[type] = trans.position;
			InitEulerAngles[type] = trans.eulerAngles;
		}
		transform.position = new Vector3(pos.x, InitPositions[type].y, pos.z);
		transform.eulerAngles = InitEulerAngles[type];
		SetActiveRecursively(true, true);
		collider = transform.GetComponent<BoxCollider>();
		// Prefers a BoxCollider and falls back to a MeshCollider.
		if (collider == null) { collider = transform.GetComponent<MeshCollider>(); }
		if (collider == null) { Debug.LogError("item hadn't band collier");}
	}
	
	public Vector3 ItemInitPosition
	{
		get
		{
			return InitPositions[Type];
		}
	}
	
	public bool isMoving
	{
		get
		{
			return _isMoving;
		}
	}

    public bool HitTest(Bounds bounds)
    {
        return collider.bounds.Intersects(bounds);
    }

	public override void SetActiveRecursively(bool value, bool recursively = true)
	{
		base.SetActiveRecursively(value, recursively);
		BoxCollider bc = transform.GetComponent<BoxCollider>();
		// Re-enables a box collider turned off by RemoveItemCollider.
		if (value && bc) { bc.enabled = true; }
		// Every deactivation returns the GameObject to the pool under key P_ITEM + Type.
		if (!value) NorvaDex.Utils.SafeObjPool<GameObject>.Add(Global.P_ITEM + Type, transform.gameObject);
	}
	public void MoveTo(Transform target)
	{
		if (transform == null)
		{
			return;
		}
		_moveTarget = target;
		_isMoving = true;
	}

    public void Update()
    {
    }

	public void RemoveItemCollider()
	{
		if (transform != null)
        {
			BoxCollider bc = transform.GetComponent<BoxCollider>();
            if (bc)   { bc.enabled = false; }
        }
    }

	public override void Dispose()
	{
		if (transform)
		{
			SetActiveRecursively(false, true);
			// Clearing transform makes a second Dispose do nothing.
			transform = null;
		}
	}
	
	public static void Init()
	{
		for (int i=0; i<Global.ITEM_NAME.Length; i++)
		{
			int key = Global.P_ITEM + i;
			int poolSize = Global.P_SIZE_ITEM[i];
			// Each type gets its own pool size from P_SIZE_ITEM, and the pool is filled with
			// inactive clones.
			NorvaDex.Utils.SafeObjPool<GameObject>.Init(key, poolSize, true);
			for (int j = 0; j < poolSize; ++j)
			{
				GameObject o = GameScene.LoadGameObject(Global.ITEM_NAME[i]);
				o.SetActiveRecursively(false);
				NorvaDex.Utils.SafeObjPool<GameObject>.Add(key, o);
			}
		}
	}
	
	public static Item CreateInstance(int type, Vector3 pos)
    {
		GameObject o = NorvaDex.Utils.SafeObjPool<GameObject>.Get(Global.P_ITEM + type);
		if (o == null)
		{
			return null;
		}
		return new Item(type, pos, o.transform);
	}
}
