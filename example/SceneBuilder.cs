// The scene and prefabs a Unity build of the game would hold (JOBS.md §4), built in code.
// IceGameManager and TouchCamera are left out: ScreenGame already updates the game and MyCamera
// drives the camera, so either one would run the game twice a frame or fight the camera.
using System.Collections.Generic;
using System.Reflection;
using Ice;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes the whole scene in one call. Each provider or pool component sits on its own root object,
/// and its prefab fields point at objects under the inactive holder.
/// </summary>
public static class SceneBuilder
{
    // Prefabs live under this inactive object, as prefab assets live outside the scene: they get no
    // Awake and are not shown, while their clones (made at the root) are active as in Unity.
    static Transform prefabs;

    /// <summary>
    /// Each call makes a new holder and a full new set of objects. Objects from an earlier call are
    /// not removed.
    /// </summary>
    public static void Build()
    {
        prefabs = new GameObject("Prefabs").transform;
        // The holder is turned off before anything is parented under it, so every prefab added
        // below is inactive in hierarchy from its start.
        prefabs.gameObject.SetActive(false);

        // The MainCamera tag is what Camera.main finds, and ScreenListing depends on it to place
        // world objects on the screen.
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -15);
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<StripesEffect>().material = new Material();

        Add<UnityGame>();
        Add<MainThreadDispatcher>();
        Add<CleanupRegister>();

        // The Canvas sits on its own object, and MyCanvas only holds references to it and to its
        // background.
        var myCanvas = Add<MyCanvas>();
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>().position = Vector3.zero;
        myCanvas.unityCanvas = canvas.AddComponent<Canvas>();
        var background = new GameObject("MenuBackground");
        background.transform.SetParent(canvas.transform, false);
        myCanvas.menuBackgroundImage = background.AddComponent<Image>();
        // The background fills the screen: its size is the screen size and its centre is half of
        // each. On a 1920 x 1080 screen that is 960,540.
        myCanvas.menuBackgroundImage.sprite = new Sprite("MenuBackground", UnityEngine.Screen.width, UnityEngine.Screen.height);
        myCanvas.menuBackgroundImage.rectTransform.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
        myCanvas.menuBackgroundImage.rectTransform.position = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);

        var ui = Add<UIPrefabProvider>();
        // A zero size delta leaves the text item no size of its own.
        ui.textItemPrefab = Prefab("TextItem").AddComponent<Text>();
        ui.textItemPrefab.rectTransform.sizeDelta = Vector2.zero;
        var image = Prefab("ImageItem");
        ui.imageItemPrefab = image.AddComponent<Image>();
        ui.imageItemPrefab.rectTransform.sizeDelta = new Vector2(100, 100);
        image.AddComponent<AspectRatioFitter>();
        image.AddComponent<ContentSizeFitter>();
        ui.progressImagePrefab = Prefab("ProgressImageItem").AddComponent<Image>();
        ui.progressImagePrefab.rectTransform.sizeDelta = new Vector2(100, 10);
        // The UI items start inactive, as in the scene: the game turns each one on when it shows it.
        foreach (Component item in new Component[] { ui.textItemPrefab, ui.imageItemPrefab, ui.progressImagePrefab })
            item.gameObject.SetActive(false);

        var sprites = Add<SpriteImageProvider>();
        // Reflection gives every public Sprite field a 128 x 128 sprite named after the field, so
        // a new Sprite field in SpriteImageProvider needs no line here. Fields of other types are
        // left unset.
        foreach (FieldInfo field in typeof(SpriteImageProvider).GetFields())
            if (field.FieldType == typeof(Sprite))
                field.SetValue(sprites, new Sprite(field.Name, 128, 128));

        var sounds = Add<SoundAssetsProvider>();
        // Same for every public AudioClip field of SoundAssetsProvider.
        foreach (FieldInfo field in typeof(SoundAssetsProvider).GetFields())
            if (field.FieldType == typeof(AudioClip))
                field.SetValue(sounds, new AudioClip(field.Name));
        // DestroySounds is a list rather than an AudioClip, so the loop above skips it and it is
        // filled here by hand.
        sounds.DestroySounds = new List<AudioClip> { new AudioClip("Destroy1"), new AudioClip("Destroy2") };

        // The station prefab gets a sprite and shadow child, a text mesh for health, and one child
        // that carries both the health circle's mesh filter and renderer.
        var station = Prefab("Station").AddComponent<StationObject>();
        station.Sprite = SpriteChild(station.transform, "Sprite");
        station.SpriteShadow = SpriteChild(station.transform, "SpriteShadow");
        station.HealthText = Child(station.transform, "HealthText").AddComponent<tk2dTextMesh>();
        var circle = Child(station.transform, "HealthCircle");
        station.HealthMeshFilter = circle.AddComponent<MeshFilter>();
        station.HealthCircleMeshRenderer = circle.AddComponent<MeshRenderer>();
        Add<GamePrefabProvider>().StationPrefab = station;

        // The ship prefab has the same sprite and shadow pair, plus a laser child with its own
        // mesh, and is handed to ShipPool.
        var ship = Prefab("Ship").AddComponent<ShipObject>();
        ship.Sprite = SpriteChild(ship.transform, "Sprite");
        ship.SpriteShadow = SpriteChild(ship.transform, "SpriteShadow");
        var laser = Child(ship.transform, "Laser");
        ship.laserMeshFilter = laser.AddComponent<MeshFilter>();
        ship.laserMeshRenderer = laser.AddComponent<MeshRenderer>();
        Add<ShipPool>().ShipPrefab = ship;

        var tunnel = Prefab("TunnelLine").AddComponent<TunnelLineObject>();
        var line = Child(tunnel.transform, "Line");
        tunnel.TunnelLineMeshFilter = line.AddComponent<MeshFilter>();
        line.AddComponent<MeshRenderer>();
        // The shadow is nested under the line, not beside it, so it follows the line's transform.
        var lineShadow = Child(line.transform, "Shadow");
        tunnel.TunnelLineShadowMeshFilter = lineShadow.AddComponent<MeshFilter>();
        lineShadow.AddComponent<MeshRenderer>();
        Add<TunnelDotPool>().TunnelLinePrefab = tunnel;

        // The touch wave pool holds two prefabs: a bare sprite for waves and a move target with a
        // sprite on the root and a shadow child.
        var wavePool = Add<TouchWavePool>();
        wavePool.touchWavePrefab = Prefab("TouchWave").AddComponent<SpriteRenderer>();
        var target = Prefab("MoveTarget");
        var moveTarget = target.AddComponent<MoveTargetObject>();
        moveTarget.SpriteRenderer = target.AddComponent<SpriteRenderer>();
        moveTarget.SpriteRendererShadow = SpriteChild(target.transform, "Shadow");
        wavePool.moveTargetPrefab = moveTarget;

        // The remaining singletons need no fields set, so each is just added on its own root
        // object.
        Add<AudioSourcePool>().prefab = Prefab("AudioSource").AddComponent<AudioSource>();
        var materials = Add<MaterialProvider>();
        materials.ShipMaterial = new Material();
        materials.ShipShadowMaterial = new Material();
        Add<AdHandler>();
        Add<GameMasterServer>();
        Add<StoreLogic>();
        Add<CloudOnceHandler>();
        Add<FacebookOpener>();
        Add<FPSLimiter>();
        Add<ResolutionDebug>();
    }

    /// <summary>
    /// Makes a new root object named after the type, so Add&lt;ShipPool&gt;() makes an object
    /// called ShipPool.
    /// </summary>
    static T Add<T>() where T : Component
    {
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static GameObject Prefab(string name)
    {
        // Every prefab is parented under the inactive holder, so it must be called only after
        // Build has made that holder.
        return Child(prefabs, name);
    }

    static GameObject Child(Transform parent, string name)
    {
        var obj = new GameObject(name);
        // With worldPositionStays false the local position is kept, so a new child starts at its
        // parent's origin.
        obj.transform.SetParent(parent, false);
        return obj;
    }

    static SpriteRenderer SpriteChild(Transform parent, string name)
    {
        return Child(parent, name).AddComponent<SpriteRenderer>();
    }
}
