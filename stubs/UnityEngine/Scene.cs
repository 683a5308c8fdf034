// Stand-in for UnityEngine's camera, box colliders, raycasts, layers and text meshes: not Unity,
// only what the project calls. The camera is orthographic and looks along +z.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public Ray ScreenPointToRay(Vector3 pos)
		{
			float unitsPerPixel = 2 * orthographicSize / Screen.height;
			Vector3 offset = new Vector3((pos.x - Screen.width / 2f) * unitsPerPixel, (pos.y - Screen.height / 2f) * unitsPerPixel, 0);
			return new Ray(transform.position + offset, new Vector3(0, 0, 1));
		}
	}

	public class BoxCollider : Component
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 s = Vector3.Scale(size, scale);
				return new Bounds(transform.position + Vector3.Scale(center, scale), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public struct LayerMask
	{
		/// <summary>
		/// The project's layer names by number, as its settings hold them; the host adds its own.
		/// </summary>
		public static readonly List<string> layerNames = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int value;

		public static implicit operator LayerMask(int value)
		{
			return new LayerMask { value = value };
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static int NameToLayer(string layerName)
		{
			return layerNames.IndexOf(layerName);
		}

		public static int GetMask(params string[] layers)
		{
			int mask = 0;
			foreach(string layer in layers)
			{
				if(NameToLayer(layer) >= 0)
					mask |= 1 << NameToLayer(layer);
			}
			return mask;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest box collider of an active object on a layer of the mask.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach(BoxCollider c in Object.FindObjectsOfType<BoxCollider>())
			{
				if((layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				Bounds b = c.bounds;
				float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
				float near = 0, far = maxDistance;
				for(int i = 0; i < 3; ++i)
				{
					if(d[i] == 0)
					{
						if(o[i] < min[i] || o[i] > max[i])
							far = -1;
						continue;
					}
					float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if(near <= far && near < hitInfo.distance)
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
			}
			return hitInfo.collider != null;
		}
	}

	public enum TextAlignment
	{
		Left,
	}

	public class TextMesh : Component
	{
		/// <summary>
		/// Every character is this wide at characterSize 1 and scale 1.
		/// </summary>
		public const float advance = 1;
		public string text = string.Empty;
		public TextAlignment alignment = TextAlignment.Left;
		public float characterSize = 1;
	}

	public class Renderer : Component
	{
		/// <summary>
		/// For a text mesh: the visible characters, without leading or trailing spaces, times the
		/// world scale, left aligned at the object's position.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				TextMesh t = GetComponent<TextMesh>();
				float width = t == null ? 0 : t.text.Trim(' ').Length * TextMesh.advance * t.characterSize * transform.lossyScale.x;
				return new Bounds(transform.position + new Vector3(width / 2, 0, 0), new Vector3(width, 0, 0));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}
