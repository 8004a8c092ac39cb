/*
 * Keeps a list of GameObjects registered through the static instance set in Awake, and destroys
 * all of them at once on request.
 */
using UnityEngine;
using System.Collections.Generic;

public class CleanupRegister : MonoBehaviour 
{
	public static CleanupRegister instance;
	
	List<GameObject> listOfAll = new List<GameObject>(100);
	
	void Awake()
	{
		instance = this;
	}
	
	public void RegisterForAutoCleanup(GameObject obj)
	{
		listOfAll.Add(obj);
	}
	
	public void DestroyEverything()
	{
		for(int i = 0; i < listOfAll.Count; i++)
		{
			Destroy(listOfAll[i].gameObject);
		}
		listOfAll.Clear();
	}
}
