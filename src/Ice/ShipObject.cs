/*
 * Presents one pooled Ship in the scene: it fades the sprites in and out, copies position and
 * rotation to transforms, and builds a scrolling laser quad toward the ship's EnemyTarget.
 * UpdateEntity advances the fade and texture scroll, then calls UpdateUnity, which calls
 * UpdateLaser. The static VisibleLasers counter is shared by every instance and caps how many
 * beams are drawn. When a dead ship has fully faded out, this component sets Ship.Remove.
 */
using System;
using UnityEngine;

namespace Ice {
    public class ShipObject : MonoBehaviour {
        /// <summary>
        /// Shared across all instances; once it passes 50, further beams are hidden. This class
        /// only ever increments it.
        /// </summary>
        public static int VisibleLasers;
        public Ship Ship;
        public SpriteRenderer Sprite, SpriteShadow;
        public MeshFilter laserMeshFilter;
        public MeshRenderer laserMeshRenderer;
        private float transparency;
        private float uvOffset;

        private Vector3[] vertices = new Vector3[4];
        private Vector2[] uvs = new Vector2[4];
        private Color32[] colors = new Color32[4];

        /// <summary>
        /// The -1 sentinels make the first UpdateUnity after Initialize write rotation and color,
        /// because the stored values differ by more than 0.01.
        /// </summary>
        private float prevRotation = -1;
        private float prevTransparency = -1;

        private static int[] triangles = new int[] {
            0,1,2,1,3,2
        };

        public void Initialize() {
            transparency = 0;
            for (int i = 0; i < 4; i++) {
                // The laser's vertex colors are copied from the team once here, so they only
                // follow a team change when Initialize runs again.
                colors[i] = Ship.Team.Color;
            }

            prevRotation = -1;
            prevTransparency = -1;
        }
        
        public void UpdateEntity(float dt) {
            // Decreases by 4 per second to scroll the beam texture; C# % keeps the sign, so the
            // value stays in (-1, 0].
            this.uvOffset -= dt * 4;
            this.uvOffset = this.uvOffset % 1;

            #region Transparency

            if (!Ship.Dead) {
                // Fades in over 0.8 seconds while alive and out over 0.2 seconds when dead;
                // reaching 0 flags the Ship for removal.
                this.transparency += 1.25f * dt;
                if (this.transparency > 1) {
                    this.transparency = 1;
                }
            } else {
                this.transparency -= 5f * dt;
                if (this.transparency < 0) {
                    this.transparency = 0;
                    Ship.Remove = true;
                }
            }

            #endregion

            this.UpdateUnity();
        }

        public void UpdateUnity() {
            float size = Ship.Size;

            transform.localPosition = Ship.Position;
            // Transforms are rewritten only when rotation changes by more than 0.01, avoiding a
            // write on every frame.
            if (Mathf.Abs(Ship.Rotation - this.prevRotation) > 1.0f / 100) {
                this.prevRotation = Ship.Rotation;
                this.Sprite.transform.localRotation = Ship.RotationQuaternion;
                this.SpriteShadow.transform.localRotation = Ship.RotationQuaternion;
            }

            if (Math.Abs(this.prevTransparency - this.transparency) > 1.0f / 100) {
                this.prevTransparency = this.transparency;
                Color color = Ship.Team.Color;
                color.a *= this.transparency;
                this.Sprite.color = color;
                // The shadow ends at 40% of the sprite's alpha; for example, full transparency 1
                // gives a shadow alpha of 0.4 times the team alpha.
                color.a *= 0.4f;
                this.SpriteShadow.color = color;
            }

            this.UpdateLaser();
        }

        private void UpdateLaser() {
            // isVisible is false when no camera renders the sprite, so off-screen ships don't
            // build beams.
            if (this.Ship.EnemyTarget == null || !this.Sprite.isVisible) {
                if (this.laserMeshFilter.gameObject.activeSelf) {
                    this.laserMeshFilter.gameObject.SetActive(false);
                }

                return;
            }
            if (VisibleLasers > 50) {
                if (this.laserMeshFilter.gameObject.activeSelf) {
                    this.laserMeshFilter.gameObject.SetActive(false);
                }

                return;
            }

            if (!this.laserMeshFilter.gameObject.activeSelf) {
                this.laserMeshFilter.gameObject.SetActive(true);
            }

            // The slot is counted before the short-distance check below, so a beam hidden for
            // being under 5 units still uses up one of the 50.
            VisibleLasers++;

            Vector2 shipPosition = this.Ship.Position;
            Vector2 enemyPosition = this.Ship.EnemyTarget.Position;
            Vector2 dif = enemyPosition - shipPosition;
            float d = dif.magnitude;
            if (d < 5) {
                if (this.laserMeshFilter.gameObject.activeSelf) {
                    this.laserMeshFilter.gameObject.SetActive(false);
                }

                return;
            }

            Vector2 direction = new Vector2(dif.x / d, dif.y / d);
            // The perpendicular is scaled to 4 on each side, making the beam 8 units wide.
            Vector2 perp = new Vector2(-direction.y, direction.x) * 4;

            if (this.Ship.EnemyTarget.Type == EntityType.Ship) {
                // Against ships the beam stops 50 units short, so none is left within 50 units.
                // Against stations it runs the full length.
                d = Math.Max(d - 50, 0);
                dif = direction = direction * d;
            }

            // Vertices 0 and 1 sit at the origin end and 2 and 3 at the far end. Triangles 0-1-2
            // and 1-3-2 cover the quad.
            this.vertices[0] = perp;
            this.vertices[1] = -perp;
            this.vertices[2] = dif + perp;
            this.vertices[3] = dif - perp;

            this.uvs[0] = new Vector2(0, uvOffset);
            this.uvs[1] = new Vector2(1, uvOffset);
            // The texture repeats once every 10 units of length; for example, an 80-unit beam
            // spans 8 repeats, offset by the scroll.
            float len = d / 10 + uvOffset;
            this.uvs[2] = new Vector2(0, len);
            this.uvs[3] = new Vector2(1, len);

            Mesh mesh = this.laserMeshFilter.mesh;
            mesh.vertices = this.vertices;
            mesh.triangles = triangles;
            mesh.uv = this.uvs;
            mesh.colors32 = this.colors;
            // Bounds are set by hand because the vertices change every call. A box of size 2d
            // centered on the origin contains the beam in any direction.
            mesh.bounds = new Bounds(Vector3.zero, new Vector3(2 * d, 2 * d, 0));
        }
    }
}
