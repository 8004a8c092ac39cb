/*
 * An abstract base that holds an entity's type, position and dead flag; subclasses define how
 * damage from a Ship is applied.
 */
namespace Ice
{
    using UnityEngine;

    public abstract class Entity
    {
        public EntityType Type;

        public Vector2 Position;

        public bool Dead;

        public abstract bool DoDamage(Ship ship, float damage);
    }
}
