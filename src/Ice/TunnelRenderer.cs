/*
 * Draws a tunnel between its two stations as a flat strip mesh plus a shadow copy, with one
 * renderer per Tunnel. LateInitialize needs both station positions; it takes a line object from
 * TunnelDotPool and builds the eight-vertex geometry once in InitUnity. Each Update then advances
 * the fade-in, the texture scroll and a looping scale value, and UpdateUnity rewrites only the
 * colours and uvs. The colour follows the out-station's team.
 */
using System;
using UnityEngine;

namespace Ice
{
	public class TunnelRenderer
	{
		public float Scale;
		public Color Color;

		PrecomputedCurve precomputedCurve;
		FastList<TunnelRendererDot> dots = new FastList<TunnelRendererDot>(50);
		Tunnel tunnel;

		Vector2 direction;
		float angle;

		public TunnelRenderer(Tunnel tunnel)
		{
			this.tunnel = tunnel;

			// Twenty random keys between 0.8 and 1.5, spaced 0.8 apart, give a pulse; Oscillate
			// makes evaluation past the last key run back and forth instead of holding.
			Curve c = new Curve();
			c.PostLoop=CurveLoopType.Oscillate;
			for(int i = 0;i<20;++i)
				c.Keys.Add(new CurveKey(i*.8f, IceCore.Random.NextFloat(0.8f, 1.5f)));

			// Update reads PrecomputedValues at indices 0 to 99, so this table must hold at least
			// 100 values.
			precomputedCurve = new PrecomputedCurve(c, 32, 100);
		}

		public void Initialize()
		{
		}

		public void LateInitialize()
		{
			// StationIn and StationOut must already be assigned.
			var diff = tunnel.StationIn.Position - tunnel.StationOut.Position;

			// Prepare dots data
			direction = diff;
			direction.Normalize();
			angle = direction.AngleSlow();

			// The call blocks until the instance exists on the main thread, so both mesh filters
			// are ready for InitUnity.
			tunnelLineObject = TunnelDotPool.Instance.GetTunnelLineObject();
			tunnelMeshFilter = tunnelLineObject.TunnelLineMeshFilter;
			tunnelShadowMeshFilter = tunnelLineObject.TunnelLineShadowMeshFilter;

			InitUnity();
		}

		float elapsed = 0;
		float next = 0;
		float transparency;

		float uvOffset = 0;
		// Zamiast kropek, tutaj robimy meshe <---- tak robimy!
		public void Update(float dt)
		{
			// Fades in over 8 seconds, since 0.125 per second reaches 1 after 8 s, and then holds
			// at 1.
			transparency+=dt*0.125f;
			if(transparency>1) transparency = 1;

			// Scrolls the texture 0.45 per second; the % keeps the offset in (-1, 0], so -1.2
			// becomes -0.2.
			uvOffset -= dt*0.45f;
			uvOffset %= 1;

			// Wraps at 100 s so that the whole second picks one of the entries 0 to 99.
			elapsed += dt;
			elapsed %= 100;

			int elapsedFloorInt = Mathf.FloorToInt(elapsed);
			if(elapsedFloorInt > 99)
				elapsedFloorInt = 99;

			Scale = precomputedCurve.PrecomputedValues[elapsedFloorInt];
			// Read every frame, so a team change shows at once. For a team that is not player
			// controlled the multiply halves alpha too: (1,0,0,1) becomes (0.5,0,0,0.5).
			Color = tunnel.StationOut.Team.Color;

			if(!tunnel.StationOut.Team.PlayerControlled)
				Color *= 0.5f;

			UpdateUnity();
		}

		MeshFilter tunnelMeshFilter;
		MeshFilter tunnelShadowMeshFilter;
		TunnelLineObject tunnelLineObject;
		/// <summary>
		/// Three quads along the strip, two triangles each, joining the vertex pairs (0,1), (2,3),
		/// (4,5) and (6,7).
		/// </summary>
		static readonly int[] triangles = new int[]{ 0, 1, 2,  1, 3, 2,  2, 3, 4,  3, 5, 4,  4, 5, 6,  5, 7, 6 };
		/// <summary>
		/// Zero at the end pairs and one at the inner pairs, so the strip fades to transparent
		/// across the fade-in and fade-out sections.
		/// </summary>
		static readonly float[] colorMultipliers = new float[]{ 0, 0, 1, 1,  1, 1, 0, 0 };
		Vector3[] vertices = new Vector3[8];
		Vector2[] uvs = new Vector2[8];
		Color32[] colors = new Color32[8];
		Color32[] shadowColors = new Color32[8];

		Vector2 diff;
		float length;
		Vector2 diffNormal;
		float fadeInEnd;
		float fadeOutStart;

		void InitUnity()
		{
			Vector2 start = tunnel.StationOut.Position;
			Vector2 end = tunnel.StationIn.Position;

			diff = end - start;
			length = diff.magnitude;
			Vector2 dir = new Vector2(diff.x/length, diff.y/length);
			// Perpendicular to the direction at length 5, so the strip is 10 units wide.
			diffNormal = new Vector2(-dir.y, dir.x) * 5;

			// Trims 50 units off each end: stations 300 apart give a strip 200 long that starts 50
			// from the out-station.
			start = start + dir * 50;
			length -= 50*2;
			diff = dir * length;
			tunnelMeshFilter.transform.localPosition = new Vector3(start.x, start.y, 20);
			tunnelShadowMeshFilter.transform.localPosition = new Vector3(0, -6, 1);

			Vector2 n = diffNormal;
			// Each fade section spans about 90 units, clamped to 5–30% of the length. For length
			// 200, 90/200 = 0.45 clamps to 0.3, and 1 − 0.45 = 0.55 clamps to 0.7.
			fadeInEnd = Mathf.Clamp(90/length, 0.05f, 0.3f);
			fadeOutStart = Mathf.Clamp(1-90/length, 0.7f, 0.95f);

			vertices[0] = n;
			vertices[1] = -n;
			vertices[2] = diff*fadeInEnd + n;
			vertices[3] = diff*fadeInEnd - n;
			vertices[4] = diff*fadeOutStart + n;
			vertices[5] = diff*fadeOutStart - n;
			vertices[6] = diff + n;
			vertices[7] = diff - n;

			uvs[0] = new Vector2(0, uvOffset);
			uvs[1] = new Vector2(1, uvOffset);
			// V repeats every 230 units of length, so the texture keeps its scale on tunnels of
			// any length.
			float ulen = length/230 + uvOffset;
			float u0 = length/230*fadeInEnd + uvOffset;
			float u1 = length/230*fadeOutStart + uvOffset;
			uvs[2] = new Vector2(0, u0);
			uvs[3] = new Vector2(1, u0);
			uvs[4] = new Vector2(0, u1);
			uvs[5] = new Vector2(1, u1);
			uvs[6] = new Vector2(0, ulen);
			uvs[7] = new Vector2(1, ulen);

			for(int i = 0; i < 8; ++i)
				colors[i] = (Color32)(Color.MultiplyAlpha(transparency) * colorMultipliers[i]);

			Mesh mesh = tunnelMeshFilter.mesh;
			mesh.Clear();
			mesh.vertices = vertices;
			mesh.triangles = triangles;
			mesh.uv = uvs;
			mesh.colors32 = colors;
			// The bounds are set explicitly and sized from length, so culling covers the strip
			// whichever way it points.
			mesh.bounds = new Bounds(Vector3.zero, new Vector3(2*length, 2*length, 0));


			for(int i = 0; i < 8; ++i)
				shadowColors[i] = (Color32)(Color.MultiplyAlpha(transparency).MultiplyAlpha(0.4f) * colorMultipliers[i]);

			Mesh shadowMesh = tunnelShadowMeshFilter.mesh;
			shadowMesh.Clear();
			shadowMesh.vertices = vertices;
			shadowMesh.triangles = triangles;
			shadowMesh.uv = uvs;
			shadowMesh.colors32 = shadowColors;
			shadowMesh.bounds = new Bounds(Vector3.zero, new Vector3(2*length, 2*length, 0));
		}

		float prevTransparency = -1;
		/// <summary>
		/// Only colours and uvs change per frame. It relies on length, fadeInEnd and fadeOutStart from
		/// InitUnity, so InitUnity must run first.
		/// </summary>
		void UpdateUnity()
		{
			var mesh = tunnelMeshFilter.mesh;
			var shadowMesh = tunnelShadowMeshFilter.mesh;

			for(int i = 0; i < 8; ++i)
				colors[i] = (Color32)(Color.MultiplyAlpha(transparency) * colorMultipliers[i]);

			for(int i = 0; i < 8; ++i)
				shadowColors[i] = (Color32)(Color.MultiplyAlpha(transparency).MultiplyAlpha(0.4f) * colorMultipliers[i]);

			mesh.colors32 = colors;
			shadowMesh.colors32 = shadowColors;

			// Same uv formula as InitUnity but with the new uvOffset; this is what makes the
			// texture scroll.
			uvs[0] = new Vector2(0, uvOffset);
			uvs[1] = new Vector2(1, uvOffset);
			float ulen = length/230 + uvOffset;
			float u0 = length/230*fadeInEnd + uvOffset;
			float u1 = length/230*fadeOutStart + uvOffset;
			uvs[2] = new Vector2(0, u0);
			uvs[3] = new Vector2(1, u0);
			uvs[4] = new Vector2(0, u1);
			uvs[5] = new Vector2(1, u1);
			uvs[6] = new Vector2(0, ulen);
			uvs[7] = new Vector2(1, ulen);

			mesh.uv = uvs;
			shadowMesh.uv = uvs;
		}

		public void Draw()
		{

		}
	}
}
