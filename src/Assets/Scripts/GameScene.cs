/*
 * Builds an endless road from pooled scene segments and spawns pooled items ahead of the camera.
 * Scene state is static, so it outlives any one GameScene. This includes the current segment
 * index, the loop count, the active and previous segments and the camera transform. InitScene must
 * run before UpdateGround or GenerateAllItems. It caches the camera and places two segments.
 * UpdateGround then rolls in a new segment each time the camera passes the older one.
 * GenerateAllItems adds items at random intervals, types and lanes to list_items. ClearRoadItem
 * and DestroyGameScene put everything back.
 */
using UnityEngine;
using System.Collections.Generic;
using NorvaDex.Utils;

public class GameScene : MonoBehaviour
{
	const int CoinOffset = 20;
	const int MaxCoinNum = 11;
	const int MinCoinNum = 5;
	/// <summary>
	/// Pool index of the segment type in use. sceneLoop counts how many more segments reuse it
	/// before a new type is rolled.
	/// </summary>
	static int sceneIdx = 0;
	static int sceneLoop;
	static SceneObject activeScene;
	static SceneObject lastScene;
	static float cameraStartZ;
	static Transform MainCameraTrans;

	float lastGenItemTime;
	float nextGenItemTime;
	public SceneObject[] scenes;

	/// <summary>
	/// Items spawned since the last ClearRoadItem, which empties it.
	/// </summary>
	public readonly List<Item> list_items = new List<Item>();	

	static GameScene _instance = null;
	/// <summary>
	/// Falls back to FindObjectOfType when read before Start has run or after OnDestroy has cleared
	/// the field.
	/// </summary>
	public static GameScene Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(GameScene)) as GameScene;
			}
			return _instance;
		}
	}
	
	void Start()
	{
		_instance = this;
	}
	
	void OnDestroy()
	{
		_instance = null;
	}

	/// <summary>
	/// Pools and segment objects are set up once per GameScene instance. Later calls only reset the
	/// segments.
	/// </summary>
	bool isFirstLoad = true;
	public void InitScene()
	{
		if (isFirstLoad)
		{
			isFirstLoad = false;
			foreach (SceneObject obj in scenes)
			{
				if (obj == null)
				{
					Debug.LogError("secens away hadn't intialized");
				}
				obj.Init();
			}
			NpcCar.Init();
			Item.Init();
		}
		foreach (SceneObject obj in scenes)
		{
			obj.Reset();
		}
		MainCameraTrans = Camera.main.transform;
		// Two calls are needed. The first sets activeScene, and the second places the next segment
		// after it. This leaves lastScene and activeScene both set, which UpdateGround reads.
		GetScene();
		GetScene();
	}

	public void UpdateItems()
	{
		foreach (Item item in list_items)
		{
			item.Update();
		}
	}
	
	public void RemoveItemCollider()
	{
		foreach (Item item in list_items)
		{
			item.RemoveItemCollider();
		}
	}

    private void GenerateItems(int type, Vector3 pos)
    {
		// Returns null when that type's pool is empty; nothing is added then.
		Item item = Item.CreateInstance(type, pos);
		if (item != null)
		{
			list_items.Add(item);
		}
    }

	public List<Item> GetItem(int _type)
    {
		// Returns a new list; changing it does not change list_items.
		List<Item> items = new List<Item>();
		for (int i = 0; i < list_items.Count; i++)
        {
			if (list_items[i].Type == _type)
            {
				items.Add(list_items[i]);
			}
		}
		return items;
	}

    public void GenerateAllItems()
    {
		// Spawns once the time since the last spawn exceeds a gap rolled at random. Both start at
		// zero, so the first call after load spawns at once.
		if (Time.time - lastGenItemTime > nextGenItemTime)
		{
			nextGenItemTime = Random.Range(Global.GENERATE_ITEM_TIMESETP[0], Global.GENERATE_ITEM_TIMESETP[1]);
			lastGenItemTime = Time.time;
			float random = Random.Range(0f, 1f);
            int type = 0;
			// GENERATE_ITEM_RATE holds cumulative thresholds. With rates {0.5, 0.8, 1.0} and a
			// roll of 0.65, the loop stops at type 1.
			for (type=0; type<Global.GENERATE_ITEM_RATE.Length; type++)
            {
				if (random <= Global.GENERATE_ITEM_RATE[type])
                {
					break;
				}
			}
			random = Random.Range(0f, 1f);
			Vector3 generatePos = Vector3.zero;
			// Picks lane 0 with 30%, lane 1 with 30% and lane 2 with 40% chance, always
			// GENERATE_ITEM_DIS ahead of the camera. The Item constructor replaces y with the
			// prefab's own height.
			if (random <= 0.3f) {
				generatePos = new Vector3( Global.RANDOM_OBJ_POSX[0], 0, MainCameraTrans.position.z+Global.GENERATE_ITEM_DIS);
			} else if (random <= 0.6f) {
				generatePos = new Vector3( Global.RANDOM_OBJ_POSX[1], 0, MainCameraTrans.position.z+Global.GENERATE_ITEM_DIS);
			} else {
				generatePos = new Vector3( Global.RANDOM_OBJ_POSX[2], 0, MainCameraTrans.position.z+Global.GENERATE_ITEM_DIS);
			}
			GenerateItems(type, generatePos);
		}
	}
	
	public static GameObject LoadGameObject(string _name)
	{
		// Loads a prefab by its Resources path and returns a new clone of it.
		GameObject go = Object.Instantiate(Resources.Load(_name)) as GameObject;
		if (go == null)
		{
			Debug.LogError("The gameObject " + _name + " doesn't exist in the Resource fold, please check the resource.");
		}
		return go;
	}

	void GetScene()
	{
		// Keeps the same segment type while sceneLoop is positive. For example, with sceneLoop 2
		// the next two calls reuse sceneIdx, and the third rolls a new count and index.
		if (sceneLoop > 0 && sceneIdx >=0 && sceneIdx < Global.MAX_SCENE_NUM)
		{
			sceneLoop--;
		}
		else
		{
			sceneLoop = Random.Range(Global.MIN_SCENE_LOOP, Global.MAX_SCENE_LOOP);
			sceneIdx = Random.Range(0, Global.MAX_SCENE_NUM);
		}
		if (lastScene != null)
		{
			// Only two segments stay placed: the one before the active segment is disposed before
			// a new one is taken.
			lastScene.Dispose();
		}
		SceneObject scene = SafeObjPool<SceneObject>.Get(Global.P_SCENE + sceneIdx);
		GameObject sceneObj = scene.gameObject;
		Transform sceneTrans = sceneObj.transform;
		Vector3 sceneInitPos = sceneTrans.position;
		if (activeScene != null)
		{
			// Places the new segment's centre half of both widths past the active one, less 1 so
			// they overlap. With active z 100 and widths 40 and 60, the new z is 100 + 50 - 1 =
			// 149.
			sceneTrans.position = new Vector3(sceneInitPos.x, sceneInitPos.y, activeScene.transform.position.z + (activeScene.Width + scene.Width)*0.5f - 1f);
		}
		sceneTrans.parent = transform;
		sceneObj.SetActiveRecursively(true);
		lastScene = activeScene;
		activeScene = scene;
		// With no active segment (first run or after ClearGround), the segment keeps its pooled
		// position.
		cameraStartZ = MainCameraTrans.position.z;
	}
	
	public void UpdateGround()
	{
		// A new segment is rolled once the camera is past lastScene by its width plus the camera's
		// initial z plus 30.
		if (MainCameraTrans.position.z - lastScene.transform.position.z >= lastScene.Width + Game.camera_initialPos.z + 30)
		{
			GetScene();
		}
	}

	/// <summary>
	/// 清除Road上物件
	/// </summary>
	public void ClearRoadItem()
	{
		// Each item goes back to its type's recorded start position with a BoxCollider.
		// Deactivating it returns its GameObject to the item pool, as Item.SetActiveRecursively
		// does.
		for (int i=0; i<list_items.Count; i++)
		{
			Item item = list_items[i];
			BoxCollider bc = item.GetComponent<BoxCollider>();
			if (bc == null) { item.AddComponent<BoxCollider>(); }
			item.transform.position = item.ItemInitPosition; 
			item.SetActiveRecursively(false, true);
		}
		list_items.Clear();
		// Cars that gained a Rigidbody in a crash lose it and get their pooled rotation (270, 90,
		// 0) back.
		for (int i = 0; i < Global.NPC_CAR_NAME.Length; i++) {
			foreach (GameObject go in SafeObjPool<GameObject>.GetPool(Global.P_CAR + i)) {
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb != null) {
					Destroy (rb);
					go.transform.eulerAngles = new Vector3(270 ,90 , 0);
				}
			}
		}
		// Also makes sure every pooled item object has a BoxCollider and is inactive, including
		// objects never wrapped in an Item.
		for (int i = 0; i < Global.ITEM_NAME.Length; i++)
		{
			foreach (GameObject item in SafeObjPool<GameObject>.GetPool(Global.P_ITEM + i))
			{
				BoxCollider bc = item.GetComponent<BoxCollider>();
				if (bc == null) { item.AddComponent<BoxCollider>(); }
				item.SetActiveRecursively(false);
			}
		}
	}

	void ClearGround()
	{
		// GetComponentsInChildren without includeInactive returns only active SceneObjects under
		// this transform.
		SceneObject[] objs = GetComponentsInChildren<SceneObject>();
		foreach (SceneObject obj in objs)
		{
			obj.Dispose();
		}
		activeScene = null;
	}

	/// <summary>
	/// Destroies the game scene.游戏过程中重载
	/// </summary>
	public void DestroyGameScene()
	{
		// Resets the spawn clock, so the first item after a reload waits for the current gap.
		lastGenItemTime = Time.time;
		ClearGround();
		ClearRoadItem();
	}
}
