// Stand-in for the NGUI toolkit: plain widget state, no drawing, no layout.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public static int fullUpdateFrames;

	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() { }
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
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = t; leftAnchor.Set(0f, left);
		bottomAnchor.target = t; bottomAnchor.Set(0f, bottom);
		rightAnchor.target = t; rightAnchor.Set(1f, right);
		topAnchor.target = t; topAnchor.Set(1f, top);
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

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;
	public void CenterOn(Transform target) { centeredObject = target != null ? target.gameObject : null; }
}

public class EventDelegate
{
	public string methodName;
}

public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
}
