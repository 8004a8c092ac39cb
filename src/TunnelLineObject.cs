/*
 * Holds the mesh filters for a tunnel strip and its shadow.
 */
using UnityEngine;

public class TunnelLineObject : MonoBehaviour
{
    public MeshFilter TunnelLineMeshFilter;
    public MeshFilter TunnelLineShadowMeshFilter;
}
