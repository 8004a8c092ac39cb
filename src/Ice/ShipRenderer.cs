/*
 * Tracks a fade value for one ship, rising 1.25 per second while alive and falling 5 per second
 * when dead. It flags the ship for removal at zero; every draw method is empty.
 */
using UnityEngine;

namespace Ice {
    public class ShipRenderer {
        private Ship ship;
        private float transparency;

        public ShipRenderer(Ship ship) {
            this.ship = ship;
        }

        public void Initialize() {
            this.transparency = 0;
        }

        public void Update(float dt) {
            #region Transparency

            if (!ship.Dead) {
                this.transparency += 1.25f * dt;
                if (this.transparency > 1) {
                    this.transparency = 1;
                }
            }
            else {
                this.transparency -= 5f * dt;
                if (this.transparency < 0) {
                    this.transparency = 0;
                    this.ship.Remove = true;
                }
            }

            #endregion
        }

        public void Draw() {
        }

        private void DrawDebug() {
        }

        private void DrawLaser() {
        }

        private void DrawShip() {
        }
    }
}
