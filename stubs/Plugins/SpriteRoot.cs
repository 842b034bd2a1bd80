// Stand-in for EZGUI's SpriteRoot and AutoSpriteBase (sprite base classes): hiding and named/indexed animations.
using UnityEngine;

public class SpriteRoot : MonoBehaviour
{
	// Hides the sprite when it wakes, as the inspector's "hide at start" does.
	public bool hideAtStart;

	protected bool deleted;
	[SerializeField] private bool m_hidden;

	protected virtual void Awake()
	{
		if (hideAtStart)
			Hide(true);
	}

	protected virtual void OnDestroy()
	{
		deleted = true;
	}

	// Hiding switches the renderer off; the flag is kept so IsHidden answers without one.
	public virtual void Hide(bool tf)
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

	public virtual void Copy(SpriteRoot s)
	{
		if (s)
			Hide(s.IsHidden());
	}

	public override string ScreenState { get { return m_hidden ? "hidden" : null; } }
}

// One animation of a sprite. Art is not loaded, so every cycle lasts one second (as the engine's
// placeholder clips do); loopCycles extra cycles follow the first, -1 loops forever.
public class UVAnimation
{
	public string name;
	public int loopCycles;
	public int index;

	public UVAnimation(string name, int index)
	{
		this.name = name;
		this.index = index;
	}
}

public class AutoSpriteBase : SpriteRoot
{
	// The sprite's animation names in index order (a comma list in a prefab). Left empty, any index
	// plays and names are unknown.
	public string[] animNames;
	public int defaultAnim;

	private UVAnimation[] m_anims;
	private UVAnimation m_curAnim;
	private int m_curAnimIndex = -1;
	private float m_animStart;

	public int CurAnimIndex { get { return m_curAnimIndex < 0 ? defaultAnim : m_curAnimIndex; } }

	private UVAnimation[] Anims {
		get {
			if (m_anims == null) {
				int n = animNames == null ? 0 : animNames.Length;
				m_anims = new UVAnimation[n];
				for (int i = 0; i < n; i++)
					m_anims[i] = new UVAnimation(animNames[i], i);
			}
			return m_anims;
		}
	}

	public UVAnimation GetAnim(string name)
	{
		foreach (UVAnimation a in Anims)
			if (a.name == name)
				return a;
		return null;
	}

	public void PlayAnim(int index)
	{
		UVAnimation[] anims = Anims;
		if (anims.Length > 0 && (index < 0 || index >= anims.Length)) {
			Debug.LogError("Animation index " + index + " is out of bounds on " + name);
			return;
		}
		if (index < 0)
			return;
		m_curAnimIndex = index;
		m_curAnim = anims.Length > 0 ? anims[index] : null;
		m_animStart = Time.time;
	}

	public bool IsAnimating()
	{
		if (m_curAnimIndex < 0)
			return false;
		int loops = m_curAnim == null ? 0 : m_curAnim.loopCycles;
		return loops < 0 || Time.time - m_animStart < loops + 1;
	}

	public override void Copy(SpriteRoot s)
	{
		base.Copy(s);
		AutoSpriteBase a = s as AutoSpriteBase;
		if (!a)
			return;
		animNames = a.animNames == null ? null : (string[])a.animNames.Clone();
		defaultAnim = a.defaultAnim;
		m_anims = null;
		m_curAnim = null;
		m_curAnimIndex = -1;
	}

	public override string ScreenState {
		get {
			string anim = "frame " + CurAnimIndex;
			if (m_curAnim != null)
				anim += " (" + m_curAnim.name + ")";
			return IsHidden() ? anim + " hidden" : anim;
		}
	}
}
