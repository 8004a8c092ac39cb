// Stand-in for UnityEngine.GameObject (Unity engine), for running the game without Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        private Transform ownTransform;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            Attach(ownTransform);
            EngineLoop.objects.Add(this);
        }

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when a tag that is not defined is
        /// assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (ownTransform.parentTransform == null || ownTransform.parentTransform.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only Awake follows a change here; Unity also sends OnEnable or OnDisable to the object's
        /// behaviours.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            EngineLoop.Awaken(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        // Awake runs at once if the object is active in the hierarchy.
        public Component AddComponent(Type componentType)
        {
            Component c = AddInternal(componentType);
            EngineLoop.Awaken(this);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                    return (T)(object)c;
            }
            return default(T);
        }

        // Creates and attaches a component without Awake. A Transform subclass replaces the
        // Transform, keeping its parent, children and local position, rotation and scale.
        internal Component AddInternal(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            Transform newTransform = c as Transform;
            if (newTransform == null)
            {
                Attach(c);
                return c;
            }
            Transform old = ownTransform;
            newTransform.gameObject = this;
            newTransform.localPosition = old.localPosition;
            newTransform.localRotation = old.localRotation;
            newTransform.localScale = old.localScale;
            newTransform.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
                old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = newTransform;
            newTransform.children.AddRange(old.children);
            foreach (Transform child in old.children)
                child.parentTransform = newTransform;
            components[components.IndexOf(old)] = newTransform;
            ownTransform = newTransform;
            old.destroyed = true;
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour behaviour = c as MonoBehaviour;
            if ((object)behaviour != null)
                EngineLoop.behaviours.Add(behaviour);
        }
    }
}
