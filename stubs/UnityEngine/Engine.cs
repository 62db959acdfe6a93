// Stand-in for the Unity engine's player loop: what a host calls to play Unity's part. It builds
// scenes and resources by the host's builders, and runs frames at a fixed deltaTime.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float DeltaTime = 0.02f;

		static readonly Dictionary<string, Action> s_dictScene = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> s_dictResource = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> s_dictLoaded = new Dictionary<string, Object>();
		/// <summary>Every live object of the scene, kept ones too, in the order they were made.</summary>
		internal static readonly List<GameObject> s_arrObject = new List<GameObject>();
		/// <summary>True while a scene is built: its scripts wake once it is whole.</summary>
		static bool s_bBuilding;
		/// <summary>True while a resource is built: its objects are assets, not in the scene.</summary>
		internal static bool s_bAsset;
		internal static string s_strNextLevel;
		internal static double s_dTime;
		internal static long s_iFrame;

		public static string Scene { get; private set; }

		public static IReadOnlyList<GameObject> Objects => s_arrObject;

		/// <summary>Set by Application.Quit.</summary>
		public static bool HasQuit { get; internal set; }

		public static void AddScene(string strName, Action build) => s_dictScene[strName] = build;

		public static void AddResource(string strPath, Func<Object> build) => s_dictResource[strPath] = build;

		/// <summary>Destroys every object, kept ones too, and builds the scene.</summary>
		public static void Start(string strScene)
		{
			foreach (GameObject go in s_arrObject.ToArray())
				go.m_bKeep = false;
			s_strNextLevel = null;
			HasQuit = false;
			Input.EndFrame();
			Build(strScene);
		}

		internal static Object Load(string strPath)
		{
			if (!s_dictLoaded.TryGetValue(strPath, out Object obj) && s_dictResource.TryGetValue(strPath, out Func<Object> build))
			{
				bool bAsset = s_bAsset;
				s_bAsset = true;
				s_dictLoaded[strPath] = obj = build();
				s_bAsset = bAsset;
			}
			return obj;
		}

		static void Build(string strScene)
		{
			foreach (GameObject go in s_arrObject.ToArray())
			{
				if (!go.m_bDestroyed && go.transform.parent == null && !go.m_bKeep)
					Destroy(go);
			}
			int iFirst = s_arrObject.Count;
			Scene = strScene;
			s_bBuilding = true;
			s_dictScene[strScene]();
			s_bBuilding = false;
			foreach (GameObject go in s_arrObject.GetRange(iFirst, s_arrObject.Count - iFirst))
			{
				if (go.transform.parent == null)
					Wake(go);
			}
		}

		/// <summary>Awake, the first time, then OnEnable, for the scripts of the object and its children that are active.</summary>
		internal static void Wake(GameObject go)
		{
			if (s_bBuilding || s_bAsset || !go.activeInHierarchy)
				return;
			foreach (Component component in go.m_arrComponent.ToArray())
			{
				if (component is MonoBehaviour behaviour)
					Wake(behaviour);
			}
			foreach (Transform child in go.transform.m_arrChild.ToArray())
				Wake(child.gameObject);
		}

		internal static void Wake(MonoBehaviour behaviour)
		{
			if (s_bBuilding || s_bAsset || !behaviour.gameObject.activeInHierarchy)
				return;
			if (!behaviour.m_bAwoken)
			{
				behaviour.m_bAwoken = true;
				Call(behaviour, "Awake");
			}
			Call(behaviour, "OnEnable");
		}

		/// <summary>As in Unity, an exception in a script goes to standard error and the frame goes on.</summary>
		static void Call(MonoBehaviour behaviour, string strMethod)
		{
			MethodInfo method = behaviour.GetType().GetMethod(strMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				method?.Invoke(behaviour, null);
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}

		internal static void Step(MonoBehaviour behaviour, IEnumerator routine)
		{
			try
			{
				if (routine.MoveNext())
					behaviour.m_arrTimer.Add((s_dTime + ((routine.Current as WaitForSeconds)?.m_fSeconds ?? 0), s_iFrame, routine));
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
			}
		}

		/// <summary>A deep copy of the object and its children and components: their public fields and the engine's own state.</summary>
		internal static GameObject Clone(GameObject original, Transform parent)
		{
			var go = new GameObject(original.name) { tag = original.tag, m_bActiveSelf = original.m_bActiveSelf };
			go.transform.parent = parent;
			go.transform.localPosition = original.transform.localPosition;
			go.transform.localScale = original.transform.localScale;
			foreach (Component component in original.m_arrComponent)
			{
				if (component is Transform)
					continue;
				var copy = (Component)Activator.CreateInstance(component.GetType(), true);
				for (Type type = component.GetType(); type != typeof(Component) && type != typeof(MonoBehaviour); type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.IsPublic || type.Assembly == typeof(Engine).Assembly)
							field.SetValue(copy, field.GetValue(component));
					}
				}
				go.Attach(copy);
			}
			foreach (Transform child in original.transform.m_arrChild)
				Clone(child.gameObject, go.transform);
			return go;
		}

		internal static void Destroy(GameObject go)
		{
			go.transform.parent?.m_arrChild.Remove(go.transform);
			Kill(go);
		}

		static void Kill(GameObject go)
		{
			go.m_bDestroyed = true;
			foreach (Component component in go.m_arrComponent)
				component.m_bDestroyed = true;
			s_arrObject.Remove(go);
			foreach (Transform child in go.transform.m_arrChild)
				Kill(child.gameObject);
		}

		static bool IsActive(MonoBehaviour behaviour) => !behaviour.m_bDestroyed && behaviour.gameObject.activeInHierarchy;

		/// <summary>
		/// One frame: Start for the scripts that have not started, Update for the active ones, then
		/// what is due by Invoke and coroutines; a level that was asked for is loaded at its end.
		/// </summary>
		public static void Frame()
		{
			s_iFrame++;
			s_dTime += DeltaTime;
			var arrBehaviour = new List<MonoBehaviour>();
			foreach (GameObject go in s_arrObject)
			{
				foreach (Component component in go.m_arrComponent)
				{
					if (component is MonoBehaviour behaviour)
						arrBehaviour.Add(behaviour);
				}
			}
			// a script that becomes active during this frame starts and updates from the next one
			var arrActive = arrBehaviour.FindAll(IsActive);
			foreach (MonoBehaviour behaviour in arrActive)
			{
				if (IsActive(behaviour) && !behaviour.m_bStarted)
				{
					behaviour.m_bStarted = true;
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in arrActive)
			{
				if (IsActive(behaviour))
					Call(behaviour, "Update");
			}
			foreach (MonoBehaviour behaviour in arrBehaviour)
			{
				foreach (var timer in behaviour.m_arrTimer.ToArray())
				{
					if (behaviour.m_bDestroyed || timer.dDue > s_dTime || timer.iFrame >= s_iFrame)
						continue;
					behaviour.m_arrTimer.Remove(timer);
					if (timer.what is IEnumerator routine)
						Step(behaviour, routine);
					else
						Call(behaviour, (string)timer.what);
				}
			}
			Input.EndFrame();
			if (s_strNextLevel != null)
			{
				string strScene = s_strNextLevel;
				s_strNextLevel = null;
				Build(strScene);
			}
		}
	}
}
