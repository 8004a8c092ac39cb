/*
 * Keeps a single provider alive across scene loads and creates UI Text and Image items from
 * prefabs, placed under the shared canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPrefabProvider : MonoBehaviour
{
    public static UIPrefabProvider instance;

    public Text textItemPrefab;
    public Image imageItemPrefab;
	public Image progressImagePrefab;

    void Awake()
    {
        // A second copy destroys its whole GameObject, so the first copy stays the instance.
        if (instance != null)
            Destroy(this.gameObject);
        else
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public Text CreateNewTextItem()
    {
        var text = Instantiate<Text>(textItemPrefab);
        // false keeps the prefab's local position, rotation and scale instead of preserving its
        // world placement.
        text.transform.SetParent(MyCanvas.instance.unityCanvas.transform, false);
        return text;
    }

    public Image CreateNewImageItem()
    {
        var image = Instantiate<Image>(imageItemPrefab);
        image.transform.SetParent(MyCanvas.instance.unityCanvas.transform, false);
        return image;
    }

	public Image CreateNewProgressImageItem()
	{
		var image = Instantiate<Image>(progressImagePrefab);
		image.transform.SetParent(MyCanvas.instance.unityCanvas.transform, false);
		return image;
	}

	public void DestroyItem(Object item)
	{
		Destroy(item);
	}
}
