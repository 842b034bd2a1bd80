// Stand-in for EZGUI's SpriteText: a text label (its string, wrap width and anchor) that can be hidden.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public enum Anchor_Pos { Upper_Left, Upper_Center, Upper_Right, Middle_Left, Middle_Center, Middle_Right, Lower_Left, Lower_Center, Lower_Right }

	public string text = "";
	public float maxWidth;
	public Anchor_Pos anchor = Anchor_Pos.Upper_Left;
	public bool hideAtStart;

	[SerializeField] private bool m_hidden;

	public string Text {
		get { return text; }
		set { text = value ?? ""; }
	}

	void Awake()
	{
		if (hideAtStart)
			Hide(true);
	}

	public void Hide(bool tf)
	{
		m_hidden = tf;
		Renderer r = GetComponent<Renderer>();
		if (r)
			r.enabled = !tf;
	}

	public bool IsHidden()
	{
		return m_hidden;
	}

	public override string ScreenState { get { return "\"" + text + "\"" + (m_hidden ? " hidden" : ""); } }
}
