/*
 * Creates fifteen AudioSource copies of a prefab at Start and hands them out in rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioSourcePool : MonoBehaviour
{
    public static AudioSourcePool instance;
    public AudioSource prefab;
    private List<AudioSource> pool = new List<AudioSource>();
    private int index = 0;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        for (int i = 0; i < 15; i++)
        {
            var newSource = Instantiate(prefab);
            pool.Add(newSource);
        }
    }

    public AudioSource GetNext()
    {
        // Needs Start to have filled the pool. The index wraps from 14 back to 0, so the sixteenth
        // call reuses the first source.
        var next = pool[index];
        index = (index + 1) % pool.Count;
        return next;
    }

}
