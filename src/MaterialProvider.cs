/*
 * Exposes the ship and ship shadow materials through a static instance set in Awake.
 */
using UnityEngine;

public class MaterialProvider : MonoBehaviour
{
    public static MaterialProvider instance;

    public Material ShipMaterial;
    public Material ShipShadowMaterial;

    void Awake()
    {
        instance = this;
    }
}
