// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine), for running the
// game without Unity.
namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        // A component carries the name of its GameObject.
        internal override string GetName() { return (object)gameObject != null ? gameObject.name : base.GetName(); }

        internal override void SetName(string value)
        {
            if ((object)gameObject != null)
                gameObject.name = value;
            else
                base.SetName(value);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }
}
