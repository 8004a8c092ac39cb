/*
 * Recycles touch-wave sprites and move-target objects through two queues that CreatePool pre-fills
 * with 10 and 30 inactive instances. The Get methods dequeue an object, or instantiate a new one
 * when the queue is empty. FreeToPool deactivates an object and queues it again. listOfAll records
 * every instance made here, so DestroyEverything can remove them all.
 */
using UnityEngine;
using System.Collections;
using Ice;
using System.Collections.Generic;

public class TouchWavePool : MonoBehaviour
{
	public static TouchWavePool instance;

	public SpriteRenderer touchWavePrefab;
	public MoveTargetObject moveTargetPrefab;

    private Queue<SpriteRenderer> touchWavePool = new Queue<SpriteRenderer>();
	private Queue<MoveTargetObject> moveTargetPool = new Queue<MoveTargetObject>();

	List<GameObject> listOfAll = new List<GameObject>(1000); 

	void Awake()
	{
		instance = this;
	}

	public void CreatePool()
	{
		DestroyEverything();

		touchWavePool.Clear();
		moveTargetPool.Clear();

		for(int i = 0; i < 10; ++i)
		{
			SpriteRenderer p = Object.Instantiate(touchWavePrefab);
			listOfAll.Add(p.gameObject);
			p.gameObject.SetActive(false);
			touchWavePool.Enqueue(p);
		}

		for(int i = 0; i < 30; ++i)
		{
			MoveTargetObject p = Object.Instantiate(moveTargetPrefab);
			listOfAll.Add(p.gameObject);
			p.gameObject.SetActive(false);
			moveTargetPool.Enqueue(p);
		}

	}

	public void DestroyEverything()
	{
		touchWavePool.Clear();
		moveTargetPool.Clear();

		for(int i = 0; i < listOfAll.Count; ++i)
		{
			Destroy(listOfAll[i]);
		}
		listOfAll.Clear();
	}

	public SpriteRenderer GetFromPool()
	{
		// A dequeued object is still inactive and the caller must activate it; a freshly
		// instantiated one keeps the prefab's active state.
		if(touchWavePool.Count > 0)
			return touchWavePool.Dequeue();
		
		SpriteRenderer p = Object.Instantiate(touchWavePrefab);
		listOfAll.Add(p.gameObject);
		return p;
	}

	public MoveTargetObject GetMoveTargetFromPool()
	{
		if(moveTargetPool.Count > 0)
			return moveTargetPool.Dequeue();

		MoveTargetObject p = Object.Instantiate(moveTargetPrefab);
		listOfAll.Add(p.gameObject);
		return p;
	}

	public void FreeToPool(SpriteRenderer wave)
	{
		wave.gameObject.SetActive(false);
		touchWavePool.Enqueue(wave);
	}
	public void FreeToPool(MoveTargetObject moveTarget)
	{
		moveTarget.gameObject.SetActive(false);
		moveTargetPool.Enqueue(moveTarget);
	}
}
