// Stand-in for the Unity engine: the built-in components and assets that the scripts use. Nothing
// is drawn or played; a sound is written on standard output.
using System;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
	}

	public sealed class AudioClip : Object
	{
	}

	public sealed class SpriteRenderer : Component
	{
		public Sprite sprite;
		public int sortingOrder;
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Color color;
	}

	public sealed class BoxCollider : Component
	{
		public Vector3 size = new Vector3(1, 1, 1);
	}

	/// <summary>Screen and world coordinates are the same here.</summary>
	public sealed class Camera : Component
	{
		public float orthographicSize = 5;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.s_arrObject)
				{
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() != null)
						return go.GetComponent<Camera>();
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) => position;

		public Ray ScreenPointToRay(Vector3 position) => new Ray { origin = position };
	}

	public struct Ray
	{
		public Vector3 origin;
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public static class Physics
	{
		/// <summary>Hits the nearest active object (the lowest z) whose BoxCollider's box holds the ray's point.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float fNearest = float.MaxValue;
			foreach (GameObject go in Engine.s_arrObject)
			{
				BoxCollider box = go.GetComponent<BoxCollider>();
				Vector3 position = go.transform.position;
				if (box != null && go.activeInHierarchy && position.z < fNearest &&
					Math.Abs(ray.origin.x - position.x) <= box.size.x / 2 && Math.Abs(ray.origin.y - position.y) <= box.size.y / 2)
				{
					fNearest = position.z;
					hitInfo.transform = go.transform;
				}
			}
			return hitInfo.transform != null;
		}
	}

	public static class AudioSource
	{
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("sound " + clip?.name);
	}
}

namespace UnityEngine.UI
{
	public sealed class Text : Component
	{
		public string text = "";
	}
}
