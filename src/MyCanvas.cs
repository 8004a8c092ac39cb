/*
 * Gives static access, through the instance set in Awake, to the UI canvas and the menu background
 * image.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyCanvas : MonoBehaviour
{
    public static MyCanvas instance;
    public Canvas unityCanvas;
    public Image menuBackgroundImage;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
