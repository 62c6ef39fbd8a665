// Stand-in for UnityEngine.Renderer, MeshRenderer and SpriteRenderer: keep material (one instance per renderer, as Unity's material), sprite, colour and sorting; draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material mat;

		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		public Material material
		{
			get
			{
				if (mat == null || mat.owner != this)
				{
					mat = mat == null ? new Material() : Instantiate(mat);
					mat.owner = this;
				}
				return mat;
			}
			set
			{
				mat = value;
				if (value != null)
					value.owner = this;
			}
		}

		public virtual Bounds bounds
		{
			// Zero-size box at the position here; Unity's MeshRenderer gives the mesh's world
			// bounds.
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null)
					return base.bounds;
				Vector3 scale = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(sprite.bounds.center, scale), Vector3.Scale(sprite.bounds.size, scale));
			}
		}
	}
}
