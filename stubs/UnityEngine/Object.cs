// Stand-in for the Unity engine: objects, the hierarchy and scripts. Positions have no rotation
// and a parent's scale does not carry to its children.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool m_bDestroyed;

		static bool Alive(Object obj) => (object)obj != null && !obj.m_bDestroyed;

		/// <summary>As in Unity, a destroyed object counts as null.</summary>
		public static implicit operator bool(Object obj) => Alive(obj);
		public static bool operator ==(Object a, Object b) => (Alive(a) || Alive(b)) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object obj) => obj is Object other && this == other;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>A deep copy of a GameObject, active, named "&lt;name&gt;(Clone)", its scripts woken.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject clone = Engine.Clone((GameObject)original, null);
			clone.name += "(Clone)";
			clone.m_bActiveSelf = true;
			Engine.Wake(clone);
			return clone;
		}

		public static void DestroyImmediate(Object obj) => Engine.Destroy((GameObject)obj);

		/// <summary>Keeps the object, and its children, through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).m_bKeep = true;
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool m_bActiveSelf = true;
		internal bool m_bKeep;
		internal readonly List<Component> m_arrComponent = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			if (!Engine.s_bAsset)
				Engine.s_arrObject.Add(this);
		}

		public Transform transform { get; }

		public GameObject gameObject => this;

		public bool activeSelf => m_bActiveSelf;

		public bool activeInHierarchy => m_bActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>Activating wakes the scripts that become active: Awake the first time, OnEnable each time.</summary>
		public void SetActive(bool value)
		{
			bool bWasActive = activeInHierarchy;
			m_bActiveSelf = value;
			if (!bWasActive && activeInHierarchy)
				Engine.Wake(this);
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in m_arrComponent)
			{
				if (component is T found)
					return found;
			}
			return null;
		}

		internal void Attach(Component component)
		{
			component.m_gameObject = this;
			m_arrComponent.Add(component);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T();
			Attach(component);
			if (component is MonoBehaviour behaviour)
				Engine.Wake(behaviour);
			return component;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject => m_gameObject;
		public Transform transform => m_gameObject.transform;
		public string tag => m_gameObject.tag;
		public Camera camera => GetComponent<Camera>();

		public T GetComponent<T>() where T : class => m_gameObject.GetComponent<T>();

		public bool CompareTag(string tag) => m_gameObject.tag == tag;
	}

	public sealed class Transform : Component
	{
		Transform m_parent;
		internal readonly List<Transform> m_arrChild = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position
		{
			get => m_parent == null ? localPosition : m_parent.position + localPosition;
			set => localPosition = m_parent == null ? value : value - m_parent.position;
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get => m_parent;
			set
			{
				Vector3 world = position;
				m_parent?.m_arrChild.Remove(this);
				m_parent = value;
				value?.m_arrChild.Add(this);
				position = world;
			}
		}

		public int childCount => m_arrChild.Count;

		public Transform GetChild(int index) => m_arrChild[index];

		/// <summary>A direct child by name, inactive ones too; null when there is none.</summary>
		public Transform FindChild(string name) => m_arrChild.Find(child => child.gameObject.name == name);
	}

	/// <summary>
	/// Scripts: Awake, OnEnable, Start, Update and the methods that Invoke names are found by name,
	/// private as in Unity.
	/// </summary>
	public class MonoBehaviour : Component
	{
		internal bool m_bAwoken;
		internal bool m_bStarted;
		/// <summary>What waits on game time: a method's name or a coroutine, when it is due, and the frame that set it.</summary>
		internal readonly List<(double dDue, long iFrame, object what)> m_arrTimer = new List<(double, long, object)>();

		/// <summary>Calls the method after that many seconds of game time, next frame when zero or negative.</summary>
		public void Invoke(string methodName, float time) => m_arrTimer.Add((Engine.s_dTime + Math.Max(time, 0), Engine.s_iFrame, methodName));

		/// <summary>Runs the routine to its first yield; null resumes it next frame, WaitForSeconds after that time.</summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Step(this, routine);

		public static void print(object message) => Debug.Log(message);
	}

	public sealed class WaitForSeconds
	{
		internal readonly float m_fSeconds;

		public WaitForSeconds(float seconds)
		{
			m_fSeconds = seconds;
		}
	}
}
