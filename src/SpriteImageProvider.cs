using UnityEngine;

/// <summary>
/// Holds UI sprites. Only the first instance is kept and survives scene loads; any later copy
/// destroys its own GameObject in Awake.
/// </summary>
public class SpriteImageProvider : MonoBehaviour {
    public static SpriteImageProvider instance;

    public Sprite AchievementsSprite;
    public Sprite GamespeedNormalSprite, GamespeedFastSprite;
    public Sprite HelpShipsSprite;
    public Sprite HelpStationOwn, HelpStationEnemy;
    public Sprite HelpGood, HelpBad;
    public Sprite StationSquare;
    public Sprite Plus;
    public Sprite ControllerOverview;
    public Sprite MarkerLeft;
    public Sprite MarkerRight;
    public Sprite Tunnel;
    public Sprite Arrow;
    public Sprite Facebook;

    void Awake() {
        if (instance != null) {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
}
