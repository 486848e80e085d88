/*
 * A pooled traffic car. Init preloads P_SIZE_CAR inactive clones per car type. GenerateNpcCars,
 * throttled by time and the active car count, takes one from the pool and places it ahead of the
 * player in a random lane. Deactivating a car returns its GameObject to its type's pool.
 */
using UnityEngine;

public class NpcCar : Car
{
	NpcCar(int type, Transform trans) : base(type, trans) { }
	
	static float _lastGenerateTime = 0;
	
    public override void SetActiveRecursively(bool value, bool recursively = true)
	{
		if (transform)  {
			base.SetActiveRecursively(value, true);
			if (!value) NorvaDex.Utils.SafeObjPool<GameObject>.Add(Global.P_CAR + Type, transform.gameObject);
		}
	}

	static NpcCar CreateInstance(int type)
    {
		GameObject o = NorvaDex.Utils.SafeObjPool<GameObject>.Get (Global.P_CAR + type);
		if (o == null)
		{
			return null;
		}
		return new NpcCar (type, o.transform);
	}
	
	public static void Init()
	{
		for (int i=0; i<Global.NPC_CAR_NAME.Length; i++)
		{
			int key = Global.P_CAR + i;
			NorvaDex.Utils.SafeObjPool<GameObject>.Init(key, Global.P_SIZE_CAR, true);
			for (int j = 0; j < Global.P_SIZE_CAR; ++j)
			{
				GameObject o = GameScene.LoadGameObject(Global.NPC_CAR_NAME[i]);
				o.SetActiveRecursively(false);
				NorvaDex.Utils.SafeObjPool<GameObject>.Add(key, o);
			}
		}
	}

	public static void GenerateNpcCars()
	{
		// The check uses "greater than", so up to maxNpcCarNum + 1 cars can be active.
		if (Time.time - _lastGenerateTime < Global.GENERATE_NPCCAR_INTERVAL || Car.activeCars.Count > Global.maxNpcCarNum)
		{
			return;
		}
		int type = 0;
		float random = Random.Range(0f, 1f);
		// The probabilities are cumulative thresholds. With {0.6, 0.9, 1.0} and a roll of 0.75,
		// the type is 1. If no threshold is above the roll, the type stays 0.
		for (int i=0; i<Global.NPC_CAR_PRODUCE_PROBABILITY.Length; i++)
		{
			if (random < Global.NPC_CAR_PRODUCE_PROBABILITY[i])
			{
				type = i;
				break;
			}
		}
		NpcCar npcCar = CreateInstance(type);
		if (npcCar == null)
		{
			return;
		}
		npcCar.Speed = Random.Range(Global.NPC_CAR_SPEED[0], Global.NPC_CAR_SPEED[1]);
		npcCar.SetX(Global.RANDOM_OBJ_POSX[Random.Range(0, Global.RANDOM_OBJ_POSX.Length)], false);
		npcCar.SetY (originPosY[npcCar.transform.name], false);
		float z = Game.mycar_transform.position.z+Global.GENERATE_NPCCAR_DIS;
		npcCar.SetZ(z + Random.Range(Global.NPC_CAR_SPACE[0], Global.NPC_CAR_SPACE[1]), false);
		
		// Updated only after a car is created, so an empty pool is tried again on the next call.
		_lastGenerateTime = Time.time;
	}
}
