// Stand-in for NGUI: widgets (UIWidget, UILabel, UISprite, UISlider, UIRoot); they hold their values, nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	/// <summary>One horizontal edge of a widget: a fraction of the target widget's width plus pixels.</summary>
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		internal float Edge()
		{
			var w = target != null ? target.GetComponent<UIWidget>() : null;
			return relative * (w != null ? w.width : 0) + absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;

	/// <summary>Pixels; follows the left and right anchors when both have a target.</summary>
	public int width
	{
		get
		{
			if (leftAnchor.target != null && rightAnchor.target != null)
				return Mathf.Max(0, Mathf.RoundToInt(rightAnchor.Edge() - leftAnchor.Edge()));
			return mWidth;
		}
		set { mWidth = value; }
	}

	public int height { get { return mHeight; } set { mHeight = value; } }
}

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	[SerializeField] string mSpriteName = "";
	[SerializeField] float mFillAmount = 1f;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	/// <summary>The filled part of the sprite, 0..1.</summary>
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	/// <summary>0..1.</summary>
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

/// <summary>The root of a UI hierarchy.</summary>
public class UIRoot : MonoBehaviour
{
}
