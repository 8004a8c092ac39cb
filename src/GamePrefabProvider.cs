/*
 * Keeps one persistent instance exposing the station prefab; later copies destroy their own
 * GameObject in Awake.
 */
using UnityEngine;

public class GamePrefabProvider : MonoBehaviour {

	public static GamePrefabProvider instance;

	public Ice.StationObject StationPrefab;
	

	// Use this for initialization
	void Awake () {
		if (instance != null) {
			Destroy(gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
	
	void Start () {
		
	}

}
