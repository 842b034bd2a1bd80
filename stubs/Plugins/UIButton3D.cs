// Stand-in for EZGUI's UIButton3D: a button made of an ordinary 3D object; on its whenToInvoke event it invokes methodToInvoke on scriptWithMethodToInvoke after delay and calls its value-changed delegate.
using UnityEngine;

public class UIButton3D : MonoBehaviour, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;

	[SerializeField] private bool m_controlIsEnabled = true;
	[SerializeField] private bool m_hidden;
	private EZValueChangedDelegate changeDelegate;

	public bool controlIsEnabled {
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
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

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public void OnInput(ref POINTER_INFO ptr)
	{
		if (!m_controlIsEnabled || m_hidden || ptr.evt != whenToInvoke)
			return;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		if (changeDelegate != null)
			changeDelegate(this);
	}

	public override string ScreenState { get { return m_hidden ? "hidden" : "shown"; } }
}
