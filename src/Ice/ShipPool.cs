/*
 * Keeps a stack of prebuilt Ship and ShipObject pairs so ships can be reused instead of created on
 * demand. CreatePool destroys every object from earlier pools and fills the stack with 1000
 * inactive pairs. Get pops one, and when the stack is empty it blocks until the main thread has
 * instantiated 50 more. Put pushes a Ship back without touching its GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ice {
    public class ShipPool : MonoBehaviour {
        public static ShipPool Instance;
        public ShipObject ShipPrefab;
        private Stack<Ship> pool = new Stack<Ship>();
        /// <summary>
        /// Only to be able to destroy at the end.
        /// </summary>
        private List<ShipObject> listOfAll = new List<ShipObject>(1000);

        void Awake() {
            Instance = this;
        }

        public void CreatePool() {
            // Every ShipObject ever instantiated is destroyed, including ones currently handed
            // out, so Ships from the old pool lose their objects.
            this.DestroyEverything();

            this.pool.Clear();

            this.RefillPool(1000);
        }

        private void RefillPool(int count) {
            for (int i = 0; i < count; i++) {
                ShipObject shipObject = Instantiate(this.ShipPrefab);
                this.listOfAll.Add(shipObject);

                shipObject.gameObject.SetActive(false);
                Ship ship = new Ship();
                ship.ShipObject = shipObject;
                shipObject.Ship = ship;
                this.pool.Push(ship);
            }
        }

        public void DestroyEverything() {
            for (int i = 0; i < this.listOfAll.Count; i++) {
                Destroy(this.listOfAll[i].gameObject);
            }
            this.listOfAll.Clear();
        }

        public Ship Get() {
            while (true) {
                if (this.pool.Count > 0) {
                    return this.pool.Pop();
                }
                else {
                    // Unity's Instantiate must run on the main thread, so the refill is dispatched
                    // there and WaitOne blocks the caller until it finishes; the loop then pops
                    // from the refilled stack.
                    MainThreadDispatcher.instance.RunOnMainThread(() => {
                        this.RefillPool(50);
                    }).WaitOne();
                }
            }
        }

        public void Put(Ship el) {
            // Only the Ship goes back on the stack; deactivating its GameObject is left to the
            // caller.
            this.pool.Push(el);
        }
    }
}
