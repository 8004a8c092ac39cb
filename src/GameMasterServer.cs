/*
 * Fetches a small XML document of ad weights, parses it off the main thread and saves the result
 * into PlayerPrefs. Start launches a coroutine that checks the request every half second. When the
 * request finishes, a thread-pool worker deserializes the text into root and then raises a
 * volatile flag. Update checks that flag each frame and runs ParseMasterServer once. That method
 * stores the four weights and resets ad counts when the server timestamp is newer than the stored
 * one. Awake keeps one instance alive across scene loads.
 */
using UnityEngine;
using System.Collections;
using System;
using Ice;

using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Threading;


public class GameMasterServer : MonoBehaviour {

	public static GameMasterServer instance;

	[XmlType("MasterServer")]
	public class MasterServerRoot {
		public float AdMob;
		public float Amazon;
		public float Unity;
		public float NoAds;
		public int TimeStamp;
	}

	// Address of the ad-weights XML; a setting, so a build or run can point it elsewhere.
	public string masterServerUrl = "https://masterserver.example/game-masterserver-android.xml";

	public bool loaded;
	public bool downloaded;
	/// <summary>
	/// Set on the worker thread only after root is assigned, and read in Update, so once Update
	/// sees true it also sees the filled root.
	/// </summary>
	private volatile bool masterServerDeserialized = false;

	/// <summary>
	/// Weights live in PlayerPrefs so the last downloaded values carry over to later runs; before
	/// any download they read 50 for AdMob and Unity and 0 for Amazon and NoAds.
	/// </summary>
	public float AdMob {
		get {
			return PlayerPrefs.GetFloat("masterserver_admob", 50);
		}
		set {
			PlayerPrefs.SetFloat("masterserver_admob", value);
		}
	}

	public float Amazon {
		get {
			return PlayerPrefs.GetFloat("masterserver_amazon", 0);
		}
		set {
			PlayerPrefs.SetFloat("masterserver_amazon", value);
		}
	}

	public float Unity {
		get {
			return PlayerPrefs.GetFloat("masterserver_unity", 50);
		}
		set {
			PlayerPrefs.SetFloat("masterserver_unity", value);
		}
	}

	public float NoAds {
		get {
			return PlayerPrefs.GetFloat("masterserver_noads", 0);
		}
		set {
			PlayerPrefs.SetFloat("masterserver_noads", value);
		}
	}

	private MasterServerRoot root;
	private readonly static string timestampProperty = "masterServerTimestamp";

	// Use this for initialization
	void Awake () {
		// A copy created by a later scene load removes itself at once, so instance keeps pointing
		// at the first one.
		if (GameMasterServer.instance != null) {
			DestroyImmediate(gameObject);
		} else {
			GameMasterServer.instance = this;
			DontDestroyOnLoad(this);
		}
	}

	void OnDestroy() {

	}

	private static XmlSerializer masterserverSerializer = new XmlSerializer(typeof(MasterServerRoot));

	void Start() {
		StartCoroutine(StartMasterServer());
	}

	private IEnumerator StartMasterServer() {

		// The random query value makes each request URL differ; Range with ints excludes the upper
		// bound, so it yields 1 to 9999999.
		int random = UnityEngine.Random.Range(1, 10000000);
		var downloadString = masterServerUrl + "?nocache=" + random;

		WWW masterServerWWW = new WWW(downloadString);

		Debug.Log("Downloading Master Server");

		while (!masterServerWWW.isDone)  {
			yield return new WaitForSeconds(0.5f);
		}

		string xmlContent = masterServerWWW.text;
		Debug.LogFormat("Master Server Received: {0}", xmlContent);

		// If deserializing throws, the flag is never set, loaded stays false and the stored
		// weights keep their earlier values.
		ThreadPool.QueueUserWorkItem(e => {
			try {
				this.root = (MasterServerRoot)masterserverSerializer.Deserialize(XmlReader.Create(new StringReader(xmlContent)));
				masterServerDeserialized = true;
				Debug.Log("Master Server Deserialized");
			} catch (Exception ex) {
				Debug.LogException(ex);
			}
	    });
	}

	private void ParseMasterServer() {

		// Set before the try so a failed parse is not retried every frame; downloaded becomes true
		// only when every step succeeds.
		loaded = true;
		try {
			AdMob = this.root.AdMob;
			Amazon = this.root.Amazon;
			Unity = this.root.Unity;
			NoAds = this.root.NoAds;

			// reset ad configs
			if (PlayerPrefs.GetInt(timestampProperty, 0) < root.TimeStamp) {
				// Example: stored timestamp 4 and server 5 resets the counts and stores 5; a later
				// run that again gets 5 does not reset.
				AdHandler.ResetAdCounts();
			}
			PlayerPrefs.SetInt(timestampProperty, root.TimeStamp);
			PlayerPrefs.Save();

			downloaded = true;
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}

	void Update () {
		if (!loaded) {
			if (masterServerDeserialized) {
				this.ParseMasterServer();
			}
		}
	}

	/// <summary>
	/// Whole seconds since 1970-01-01 UTC; the fraction is truncated by the cast.
	/// </summary>
	public long UnixTimeNow() {
		var timeSpan = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
		return (long)timeSpan.TotalSeconds;
	}

}
