// Stand-in for NGUI (widgets, panel, root): plain components that keep the values set on them and draw nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public UIPanel panel { get { return GetComponentInParent<UIPanel>(); } }

	/// <summary>Would size the widget to its pixel source; nothing is drawn here, so it changes nothing.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIWidget
{
	public Material material;
}

/// <summary>A sprite atlas; only its name is used here.</summary>
public class UIAtlas : MonoBehaviour { }

/// <summary>Clips its children to a region around its own position; clipOffset moves with SpringPanel so the region stays put.</summary>
public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
	public Vector2 clipSize = new Vector2(Screen.width, Screen.height);

	/// <summary>Bottom-left, top-left, top-right, bottom-right of the clip region in world space.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			float x0 = clipOffset.x - clipSize.x * 0.5f, x1 = clipOffset.x + clipSize.x * 0.5f;
			float y0 = clipOffset.y - clipSize.y * 0.5f, y1 = clipOffset.y + clipSize.y * 0.5f;
			Transform t = transform;
			return new[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;

	/// <summary>Screen pixels to UI units under the root that holds go (1 when there is none).</summary>
	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = go != null ? go.GetComponentInParent<UIRoot>() : null;
		return root != null && Screen.height > 0 ? (float)root.manualHeight / Screen.height : 1f;
	}
}
