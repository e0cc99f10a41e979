// Stand-in for the DragonBones Unity runtime: an armature component that records the clip played and
// sends its events to the listeners. The art is blank: a clip played a set number of times completes
// on the next frame (COMPLETE fires), a clip played for ever (0, or -1 for the clip's own setting)
// never does, and no clip has frame events. A slot is the armature object's child of that name.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public enum SortingMode
    {
        SortByOrder
    }

    public class EventObject
    {
        public const string COMPLETE = "complete";
        public const string FRAME_EVENT = "frameEvent";

        /// <summary>The name of a frame event.</summary>
        public string name;
    }

    public class Slot
    {
        internal Slot(GameObject display)
        {
            rawDisplay = display;
        }

        public object rawDisplay { get; private set; }
    }

    public class Armature
    {
        private readonly UnityArmatureComponent m_Component;

        internal Armature(UnityArmatureComponent component)
        {
            m_Component = component;
        }

        public Slot GetSlot(string name)
        {
            Transform display = m_Component.transform.Find(name);
            return display == null ? null : new Slot(display.gameObject);
        }
    }

    public class Animation
    {
        internal int m_CompleteFrame = -1;

        public string lastAnimationName { get; private set; }

        public void Play(string animationName, int playTimes = -1)
        {
            lastAnimationName = animationName;
            m_CompleteFrame = playTimes > 0 ? Time.frameCount + 1 : -1;
        }
    }

    public class UnityArmatureComponent : MonoBehaviour
    {
        private readonly Dictionary<string, ListenerDelegate<EventObject>> m_Listeners = new Dictionary<string, ListenerDelegate<EventObject>>();
        private Armature m_Armature;
        private Animation m_Animation;

        public SortingMode sortingMode;
        public int sortingOrder;

        public Armature armature
        {
            get { return m_Armature ?? (m_Armature = new Armature(this)); }
        }

        public Animation animation
        {
            get { return m_Animation ?? (m_Animation = new Animation()); }
        }

        public void AddDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            m_Listeners.TryGetValue(type, out ListenerDelegate<EventObject> listeners);
            m_Listeners[type] = listeners + listener;
        }

        public void RemoveDBEventListener(string type, ListenerDelegate<EventObject> listener)
        {
            if (m_Listeners.TryGetValue(type, out ListenerDelegate<EventObject> listeners))
            {
                m_Listeners[type] = listeners - listener;
            }
        }

        private void Update()
        {
            if (m_Animation != null && m_Animation.m_CompleteFrame >= 0 && Time.frameCount >= m_Animation.m_CompleteFrame)
            {
                m_Animation.m_CompleteFrame = -1;
                if (m_Listeners.TryGetValue(EventObject.COMPLETE, out ListenerDelegate<EventObject> listeners) && listeners != null)
                {
                    listeners(EventObject.COMPLETE, new EventObject());
                }
            }
        }
    }

    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();

        /// <summary>An armature object named after the armature (or the given object) with its component.</summary>
        public UnityArmatureComponent BuildArmatureComponent(string armatureName, string dragonBonesName = "", string skinName = "", string textureAtlasName = "", GameObject gameObject = null, bool isUGUI = false)
        {
            GameObject go = gameObject != null ? gameObject : new GameObject(armatureName);
            return go.AddComponent<UnityArmatureComponent>();
        }
    }

    /// <summary>A slot's UGUI display: a graphic with a material (Unity's default UI material until one is set).</summary>
    public class UnityUGUIDisplay : Graphic
    {
        private static Material s_DefaultMaterial;

        [SerializeField] private Material m_Material;

        public Material material
        {
            get { return m_Material != null ? m_Material : (s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default")))); }
            set { m_Material = value; }
        }
    }
}
