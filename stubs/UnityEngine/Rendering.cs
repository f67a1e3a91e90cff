// Stand-in for Unity's rendering side: Camera (perspective projection with the screen's aspect),
// renderers that tell their object when they enter or leave the main camera's view, and the art assets
// (Sprite, Material), all blank: nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Sprite : Object { }
	public class Material : Object { }

	public class Renderer : Component
	{
		public Material material;
	}

	public class SkinnedMeshRenderer : Renderer { }

	public class GUITexture : Behaviour
	{
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		[NonSerialized] public bool isPlaying;
		public void Play(bool withChildren = true) => isPlaying = true;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		static readonly HashSet<Renderer> _visible = new HashSet<Renderer>();

		float Tan => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		float Aspect => (float)Screen.width / Screen.height;

		/// <summary>x and y from 0 to 1 across the view, z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (Math.Abs(local.z) < 1e-6f) return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3(0.5f + local.x / (local.z * Tan * Aspect) / 2, 0.5f + local.y / (local.z * Tan) / 2, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) =>
			transform.position + transform.rotation * new Vector3((v.x * 2 - 1) * v.z * Tan * Aspect, (v.y * 2 - 1) * v.z * Tan, v.z);

		internal static void UpdateVisibility()
		{
			GameObject main = GameObject.FindGameObjectWithTag("MainCamera");
			Camera camera = main?.GetComponent<Camera>();
			foreach (Renderer r in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g._components.OfType<Renderer>()).ToList())
			{
				Vector3 v = camera != null ? camera.WorldToViewportPoint(r.transform.position) : Vector3.zero;
				bool inView = camera != null && v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
				if (inView && _visible.Add(r)) Tell(r, "OnBecameVisible");
				else if (!inView) Hide(r);
			}
		}

		internal static void Hide(Renderer r)
		{
			if (_visible.Remove(r)) Tell(r, "OnBecameInvisible");
		}

		static void Tell(Renderer r, string message)
		{
			foreach (MonoBehaviour b in r.gameObject._components.OfType<MonoBehaviour>().ToList()) Engine.Send(b, message);
		}
	}
}
