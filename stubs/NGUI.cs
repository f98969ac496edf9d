// Stand-in for the NGUI toolkit: plain widget state, no drawing, no layout.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public static int fullUpdateFrames;

	[System.Serializable]
	public class AnchorPoint
	{
		public float relative;
		public int absolute;

		public AnchorPoint() { } // for the copy Instantiate makes
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = (int)System.Math.Floor(absolute + 0.5f);
		}
	}

	// Serializable: a copy made by Instantiate gets anchor points of its own.
	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	// Nothing is laid out.
	public void UpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public float alpha = 1f;
	public float fastAlpha { get { return alpha; } set { alpha = value; } }
	public Color color = Color.white;
	public bool hideIfOffScreen;
	public bool isVisible { get { return enabled && alpha > 0.001f; } }

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		leftAnchor.Set(0f, left);
		bottomAnchor.Set(0f, bottom);
		rightAnchor.Set(1f, right);
		topAnchor.Set(1f, top);
	}
}

public class UIPanel : UIRect
{
	public new static int fullUpdateFrames;
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget { }

public class UISlider : MonoBehaviour
{
	public float value;
	public UIWidget foregroundWidget;
}

public class UITweener : MonoBehaviour { }

public class UIRoot : MonoBehaviour { }

// Nothing scrolls, so there is nothing to center.
public class UICenterOnChild : MonoBehaviour
{
	public void CenterOn(Transform target) { }
}

public class EventDelegate
{
	public string methodName;
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}
