// Stand-in for the Unity engine, which is not rebuilt here: its object model (objects, game
// objects, components, transforms) as the game's scripts use it. Host.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool Destroyed;

        public string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Host.AllObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.Components).OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Clones the whole object tree; fields of the copies that pointed inside the original
        /// now point at the matching copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original is Component component ? component.gameObject : original as GameObject;
            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = source.CloneTree(copies);
            copy.name += "(Clone)";

            foreach (var behaviour in copies.Values.OfType<Component>())
            {
                behaviour.Repoint(copies);
            }

            Host.Refresh(copy);

            return (T)copies[original];
        }

        /// <summary>
        /// Unity delays destruction until after the current frame's updates and sends OnDisable and
        /// OnDestroy first, but here the object is gone at once and gets neither message.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
                gameObject.DestroyTree();
            }
            else if (obj is Component component)
            {
                component.gameObject.Components.Remove(component);
                component.Destroyed = true;
            }
        }

        public static bool operator ==(Object a, Object b)
        {
            var aGone = a is null || a.Destroyed;
            var bGone = b is null || b.Destroyed;

            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            transform = new Transform();
            Attach(transform);
            Host.AllObjects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelf != value)
            {
                activeSelf = value;
                Host.Refresh(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = Attach(new T());
            Host.Refresh(this);

            return component;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        private T Attach<T>(T component) where T : Component
        {
            component.gameObject = this;
            Components.Add(component);

            return component;
        }

        internal GameObject CloneTree(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localRotation = transform.localRotation;

            foreach (var component in Components.Where(c => !(c is Transform)))
            {
                copies[component] = copy.Attach(component.Copy());
            }

            foreach (var child in transform.Children)
            {
                child.gameObject.CloneTree(copies).transform.SetParent(copy.transform);
            }

            return copy;
        }

        internal void DestroyTree()
        {
            foreach (var child in transform.Children.ToList())
            {
                child.gameObject.DestroyTree();
            }

            Host.AllObjects.Remove(this);
            Components.ForEach(c => c.Destroyed = true);
            Destroyed = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return Find<T>(transform);
        }

        private static T Find<T>(Transform node) where T : class
        {
            if (!node.gameObject.activeInHierarchy)
            {
                return null;
            }

            return node.GetComponent<T>() ?? node.Children.Select(Find<T>).FirstOrDefault(c => c != null);
        }

        internal virtual Component Copy()
        {
            // MemberwiseClone copies every field, private unserialized ones included, and the copy
            // shares lists and other reference values with the original. Unity's Instantiate
            // copies only serialized fields and gives the clone its own lists and arrays.
            return (Component)MemberwiseClone();
        }

        internal void Repoint(Dictionary<Object, Object> copies)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(this);

                    if (value is Object original && copies.TryGetValue(original, out var copy))
                    {
                        field.SetValue(this, copy);
                    }
                    else if (value is Object[] array && array.Any(o => o != null && copies.ContainsKey(o)))
                    {
                        var repointed = (Object[])array.Clone();

                        for (var i = 0; i < array.Length; i++)
                        {
                            if (array[i] != null && copies.TryGetValue(array[i], out copy))
                            {
                                repointed[i] = copy;
                            }
                        }

                        field.SetValue(this, repointed);
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool Awoken;

        internal bool Live;

        /// <summary>
        /// Unity's StartCoroutine returns a Coroutine and will not start one on an inactive object,
        /// but this one returns nothing and runs the body up to its first yield even then.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.Awoken = false;
            copy.Live = false;

            return copy;
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        private Transform _parent;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Quaternion localRotation { get; set; }

        public Vector3 position
        {
            // World position here only adds the parents' local positions and ignores their
            // rotation and scale, whereas Unity applies all three.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        /// <summary>
        /// Setting the parent keeps the world position, as Unity does.
        /// </summary>
        public Transform parent
        {
            get => _parent;
            set
            {
                var world = position;
                SetParent(value);
                position = world;
                Host.Refresh(gameObject);
            }
        }

        internal void SetParent(Transform value)
        {
            _parent?.Children.Remove(this);
            _parent = value;
            _parent?.Children.Add(this);
        }

        public int childCount => Children.Count;

        public Transform GetChild(int index)
        {
            return Children[index];
        }
    }
}
