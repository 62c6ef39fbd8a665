// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UITexture, UIPanel, UIAtlas): they keep their values and draw nothing.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public virtual float alpha { get; set; } = 1f;

	public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; } }

	/// <summary>
	/// Does nothing here; NGUI's UIRect moves the rect to follow its anchor targets.
	/// </summary>
	public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public AspectRatioSource keepAspectRatio;
	public bool autoResizeBoxCollider;

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public virtual Texture mainTexture { get; set; }

	public virtual Material material { get; set; }

	public virtual Shader shader { get; set; }

	/// <summary>
	/// Leaves width and height as they are; NGUI's widgets resize themselves to their texture's
	/// pixel size.
	/// </summary>
	public virtual void MakePixelPerfect() { }

	public void ResetAndUpdateAnchors() { }
}

public abstract class UIBasicSprite : UIWidget
{
	float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;

	public void MakePixelPerfect(int scale) { }
}

public class UI2DSprite : UIBasicSprite
{
	public Sprite sprite2D;
}

public class UITexture : UIBasicSprite
{
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public int spacingX;
	public int spacingY;
	public bool applyGradient;
	public bool diagonalGradient;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public int deformationStyle;
	public float deformationStyleValue;
	public Object ambigiousFont;
	public int symbolStyle;
	public Effect effectStyle;
	public Color effectColor = Color.black;
	public Color effectColorBottom = Color.black;
	public Vector2 effectDistance = Vector2.one;
}

public class UIPanel : UIRect
{
	public int depth;

	/// <summary>
	/// Does nothing here, while NGUI's UIPanel forces its widgets to be redrawn.
	/// </summary>
	public void Refresh() { }
}

public class UISpriteData
{
	public string name;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}
