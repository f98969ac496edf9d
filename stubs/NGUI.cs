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
		internal UIRect owner;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = (int)System.Math.Floor(absolute + 0.5f);
		}
	}

	AnchorPoint _left, _right, _bottom, _top;

	// Each rect owns its anchor points: a copy made by Instantiate gets its own on first use.
	AnchorPoint Own(ref AnchorPoint a, float relative)
	{
		if (a == null) a = new AnchorPoint(relative);
		else if (!ReferenceEquals(a.owner, this)) a = new AnchorPoint { target = a.target, relative = a.relative, absolute = a.absolute };
		a.owner = this;
		return a;
	}

	public AnchorPoint leftAnchor { get { return Own(ref _left, 0f); } }
	public AnchorPoint rightAnchor { get { return Own(ref _right, 1f); } }
	public AnchorPoint bottomAnchor { get { return Own(ref _bottom, 0f); } }
	public AnchorPoint topAnchor { get { return Own(ref _top, 1f); } }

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
