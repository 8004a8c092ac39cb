using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the game's audio clips; Awake publishes the last instance awakened through the static
/// field.
/// </summary>
public class SoundAssetsProvider : MonoBehaviour {
    public static SoundAssetsProvider instance;
    public AudioClip ButtonSound;
    public AudioClip ButtonSound2;
    public AudioClip ClickSound;
    public List<AudioClip> DestroySounds;
    public AudioClip Collected;

    void Awake() {
        instance = this;
    }
}
