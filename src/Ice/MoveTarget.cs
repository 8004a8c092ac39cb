/*
 * Tracks one timed, fading map marker for a team. Each instance takes a subscriber list from a
 * shared pool and a sprite object from TouchWavePool when it is built. Update ages the marker
 * along a static transparency curve and kills it when its target station passes from an enemy team
 * to its own. Once dead, the marker fades out, and when it is done Update sets Remove and returns
 * the sprite to its pool. OnRemove then hands the subscriber list back, while PreUpdate empties
 * that list every frame.
 */
using Ice;
using UnityEngine;

namespace Ice
{
    public class MoveTarget
    {
        /// <summary>
        /// Shared by all markers, so lists handed back by OnRemove are reused by later
        /// constructors.
        /// </summary>
        static ObjectPool<FastList<MoveTargetSubscriber>> subscriberListPool = new ObjectPool<FastList<MoveTargetSubscriber>>();

        public int ID = IceCore.Game.NextID();

        public Team Team;
        public Vector2 Position;
        public float Time = 0;
        public float TimeToLive = 90;

        public Station TargetStation;

        public int CountLeft;
        public int CountMax;

        public bool Remove;
        public bool Alive;

        public FastList<MoveTargetSubscriber> Subscribers;

        MoveTargetObject unityObject;

        float rotation;

        float transparency = 0;

        static Curve transparencyCurve;

        public MoveTarget()
        {
            Alive = true;

            // An empty pool yields null, so a fresh list with room for 300 entries is made
            // instead.
            Subscribers = subscriberListPool.GetOrDefault();
            if (Subscribers == null)
                Subscribers = new FastList<MoveTargetSubscriber>(300);

            unityObject = TouchWavePool.instance.GetMoveTargetFromPool();
        }

        static MoveTarget()
        {
            Curve curve = new Curve();
            // Constant loops hold the first and last key values, so any age past 0.95 of the life
            // keeps alpha at 0.
            curve.PostLoop = CurveLoopType.Constant;
            curve.PreLoop = CurveLoopType.Constant;

            transparencyCurve = curve;

            // Alpha rises from 0 to 1 in the first 1% of life, holds until 80%, and falls to 0 by
            // 95%. With TimeToLive 90 the marker is fully visible until 72 seconds and gone at
            // 85.5.
            transparencyCurve.Keys.Add(new CurveKey(0, 0));
            transparencyCurve.Keys.Add(new CurveKey(0.01f, 1));
            transparencyCurve.Keys.Add(new CurveKey(0.8f, 1));
            transparencyCurve.Keys.Add(new CurveKey(0.95f, 0));
        }

        public void OnRemove()
        {
            // Subscribers is null afterwards, so PreUpdate must not run on this marker again.
            Subscribers.Clear();
            subscriberListPool.Put(Subscribers);
            Subscribers = null;
        }

        public MoveTargetSave MakeSave()
        {
            return new MoveTargetSave
            {
                ID = ID,
                Position = Position,
                Time = Time,
                TimeToLive = TimeToLive,
                Alive = Alive,
                TargetStationID = TargetStation != null ? TargetStation.ID : 0
            };
        }

        public void LoadSaveLate(MoveTargetSave save, GameSaveProvider provider)
        {
            // Team, CountLeft and CountMax are not part of the save. TargetStation is only
            // replaced when a nonzero ID was stored.
            ID = save.ID;
            Position = save.Position;
            Time = save.Time;
            TimeToLive = save.TimeToLive;
            Alive = save.Alive;
            if (save.TargetStationID != 0)
                TargetStation = provider.Stations[save.TargetStationID];
        }

        /// <summary>
        /// Starts false, so the first Update only records the station's team. A station that is
        /// already friendly therefore never kills the marker.
        /// </summary>
        bool wasTargetStationEnemyTeam;

        public void PreUpdate()
        {
            Subscribers.Clear();
        }

        public void Update(float dt)
        {
            if (TargetStation != null)
            {
                // The marker dies when its station turns from an enemy team to its own team
                // between two updates.
                bool enemyTeam = TargetStation.Team != Team;
                if (!enemyTeam && wasTargetStationEnemyTeam)
                    this.Alive = false;
                wasTargetStationEnemyTeam = enemyTeam;
            }

            // Pi/2 radians per second, a quarter turn each second.
            rotation += dt * MathHelper.Pi * 0.5f;

            if (Alive)
            {
                Time += dt;
                transparency = transparencyCurve.Evaluate(Time / TimeToLive);
                if (Time > TimeToLive)
                    Remove = true;
            }
            else
            {
                // Once dead, alpha drops by about 1.43 per second, so from full opacity the fade
                // takes 0.7 seconds before Remove is set.
                transparency -= (1 / 0.7f) * dt;
                if (transparency < 0)
                    Remove = true;
            }

            // The sprite goes back to TouchWavePool on the update that sets Remove, and
            // UpdateUnity is skipped from then on.
            if (Remove)
            {
                unityObject.gameObject.SetActive(false);
                TouchWavePool.instance.FreeToPool(unityObject);
            }

            // Only markers of player-controlled teams show their sprite.
            if (this.Team.PlayerControlled && !Remove)
                UpdateUnity();
        }

        private void UpdateUnity()
        {
            if (!unityObject.gameObject.activeSelf)
                unityObject.gameObject.SetActive(true);

            // rotation is kept in radians, while Unity euler angles take degrees.
            unityObject.transform.eulerAngles = new Vector3(0, 0, MathHelper.ToDegrees(rotation));
            var color = this.Team.Color;
            // Marker alpha peaks at 0.8 and its shadow at half that, 0.4. The shadow sits 6 units
            // below the marker.
            color.a = transparency * 0.8f;
            unityObject.SpriteRenderer.color = color;
            color.a = color.a * 0.5f;
            unityObject.SpriteRendererShadow.color = color;
            unityObject.transform.position = Position;
            unityObject.SpriteRendererShadow.transform.position = Position - new Vector2(0, 6);
        }

        public void Draw()
        {
        }
    }
}
