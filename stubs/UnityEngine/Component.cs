// Stand-in for Unity's Component and Behaviour (UnityEngine): the object a component sits on, its
// shortcuts, GetComponent*, and Behaviour.enabled with OnEnable/OnDisable.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject Owner;
        internal bool Awoken, Started;
        /// <summary>Enabled on an active object and OnEnable done.</summary>
        internal bool Live;

        public GameObject gameObject { get { return Owner; } }
        public Transform transform { get { return Owner == null ? null : Owner.transform; } }
        public string tag { get { return Owner.tag; } set { Owner.tag = value; } }
        public override string name { get { return Owner == null ? "" : Owner.name; } set { Owner.name = value; } }

        public Rigidbody rigidbody { get { return Owner.rigidbody; } }
        public Collider collider { get { return Owner.collider; } }
        public Renderer renderer { get { return Owner.renderer; } }
        public Camera camera { get { return Owner.camera; } }
        public Animation animation { get { return Owner.animation; } }
        public AudioSource audio { get { return Owner.audio; } }

        /// <summary>Engine components' own reaction to becoming enabled on an active object (or not).</summary>
        internal virtual void OnEngineEnable() { }
        internal virtual void OnEngineDisable() { }

        /// <summary>State shown after the type name on Player.Show's text screen (null: the name only).</summary>
        public virtual string ScreenState { get { return null; } }

        public T GetComponent<T>() { return Owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return Owner.GetComponent(type); }
        public T[] GetComponents<T>() { return Owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return Owner.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool FEnabled = true;

        public bool enabled
        {
            get { return FEnabled; }
            set
            {
                if (FEnabled == value) return;
                FEnabled = value;
                if (value) World.ActivateComponent(this); else World.DeactivateComponent(this);
            }
        }
    }
}
