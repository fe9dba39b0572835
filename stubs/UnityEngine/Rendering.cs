// Part of the stand-in for the Unity engine: Camera, renderers, materials, textures and lights. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		/// <summary>
		/// Read-only here and taken from the Screen size, while Unity's Camera.aspect can also be
		/// set.
		/// </summary>
		public float aspect
		{
			get { return (float)Screen.width / Screen.height; }
		}

		/// <summary>The enabled camera tagged "MainCamera" on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.CompareTag("MainCamera") && go.activeInHierarchy && go.FindComponent(typeof(Camera)) is Camera camera && camera.enabled)
					{
						return camera;
					}
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(this.transform.rotation) * (position - this.transform.position);
			float x;
			float y;
			if (this.orthographic)
			{
				x = local.x / (this.orthographicSize * this.aspect);
				y = local.y / this.orthographicSize;
			}
			else
			{
				float f = 1f / Mathf.Tan(this.fieldOfView * 0.5f * Mathf.Deg2Rad);
				x = local.x * f / this.aspect / local.z;
				y = local.y * f / local.z;
			}
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float x = 2f * position.x / Screen.width - 1f;
			float y = 2f * position.y / Screen.height - 1f;
			Quaternion rotation = this.transform.rotation;
			if (this.orthographic)
			{
				Vector3 offset = new Vector3(x * this.orthographicSize * this.aspect, y * this.orthographicSize, this.nearClipPlane);
				return new Ray(this.transform.position + rotation * offset, rotation * Vector3.forward);
			}
			float f = 1f / Mathf.Tan(this.fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 direction = rotation * new Vector3(x * this.aspect / f, y / f, 1f);
			return new Ray(this.transform.position + direction * this.nearClipPlane, direction);
		}

		/// <summary>Where the main camera sees a world point; the screen's middle if it cannot.</summary>
		internal static Vector2 ScreenPointOf(Vector3 position)
		{
			Camera camera = main;
			if (camera != null)
			{
				Vector3 point = camera.WorldToScreenPoint(position);
				if (point.z > 0f)
				{
					return point;
				}
			}
			return new Vector2(Screen.width / 2f, Screen.height / 2f);
		}
	}

	public class Renderer : Component
	{
		private Material[] sharedMaterialsValue = { new Material("Default-Material") };

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return this.sharedMaterialsValue.Length > 0 ? this.sharedMaterialsValue[0] : null; }
			set { this.sharedMaterialsValue = new[] { value }; }
		}

		/// <summary>
		/// Unity's material getter gives the renderer its own copy of the shared material on first
		/// use, but here it returns the shared one, so a change reaches every renderer that shares
		/// it.
		/// </summary>
		public Material material
		{
			get { return this.sharedMaterial; }
			set { this.sharedMaterial = value; }
		}

		/// <summary>A copy of the array, as in Unity: changes count once assigned back.</summary>
		public Material[] sharedMaterials
		{
			get { return (Material[])this.sharedMaterialsValue.Clone(); }
			set { this.sharedMaterialsValue = (Material[])value.Clone(); }
		}

		/// <summary>
		/// Gives the shared materials themselves in a new array, where Unity hands out copies for
		/// this renderer.
		/// </summary>
		public Material[] materials
		{
			get { return this.sharedMaterials; }
			set { this.sharedMaterials = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		public Material(string name)
		{
			this.name = name;
		}

		public Material(Material source)
		{
			this.name = source.name;
			this.color = source.color;
			this.mainTexture = source.mainTexture;
			this.colors = new Dictionary<string, Color>(source.colors);
		}

		private Dictionary<string, Color> colors = new Dictionary<string, Color>();

		/// <summary>
		/// Kept apart from the SetColor table here, while Unity's color reads and writes the
		/// shader's main color property.
		/// </summary>
		public Color color { get; set; } = Color.white;

		public Texture mainTexture { get; set; }

		/// <summary>A color property not set yet reads as (0, 0, 0, 0).</summary>
		public Color GetColor(string name)
		{
			return this.colors.TryGetValue(name, out Color value) ? value : Color.clear;
		}

		public void SetColor(string name, Color value)
		{
			this.colors[name] = value;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }

		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;

		public Color color { get; set; } = Color.white;
	}
}
