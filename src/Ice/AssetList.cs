/*
 * Wraps each sound exposed by the SoundAssetsProvider singleton in a MyAudioClip when LoadContent
 * runs, so that provider must exist before the call.
 */
using System.Collections.Generic;
using System.Runtime;
using UnityEngine;

namespace Ice
{
    public class AssetList
    {
        public MyAudioClip ButtonSound;
        public MyAudioClip ButtonSound2;
        public MyAudioClip ClickSound;
        public MyAudioClip Collected;

        public List<MyAudioClip> DestroySounds = new List<MyAudioClip>();

        public void LoadContent()
        {
            ButtonSound = new MyAudioClip(SoundAssetsProvider.instance.ButtonSound);
            ButtonSound2 = new MyAudioClip(SoundAssetsProvider.instance.ButtonSound2);
            ClickSound = new MyAudioClip(SoundAssetsProvider.instance.ClickSound);
            Collected = new MyAudioClip(SoundAssetsProvider.instance.Collected);
            // DestroySounds is appended to rather than replaced, so a second LoadContent call adds
            // a second copy of every clip.
            foreach (var destroySound in SoundAssetsProvider.instance.DestroySounds)
            {
                DestroySounds.Add(new MyAudioClip(destroySound));
            }
        }
    }
}
