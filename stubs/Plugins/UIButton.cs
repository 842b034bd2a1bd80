// Stand-in for EZGUI's UIButton: a sprite control that, on its whenToInvoke event, invokes methodToInvoke on scriptWithMethodToInvoke after delay and calls its value-changed delegate.
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public float delay;
	/// <summary>
	/// Kept only for Copy: a held button here invokes once, while EZGUI's repeats the invoke each
	/// frame it stays pressed.
	/// </summary>
	public bool repeat;

	private CONTROL_STATE m_ctrlState = CONTROL_STATE.NORMAL;

	public CONTROL_STATE controlState { get { return m_controlIsEnabled ? m_ctrlState : CONTROL_STATE.DISABLED; } }

	public override bool controlIsEnabled {
		get { return m_controlIsEnabled; }
		set {
			m_controlIsEnabled = value;
			if (value && m_ctrlState == CONTROL_STATE.DISABLED)
				m_ctrlState = CONTROL_STATE.NORMAL;
		}
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted)
			return;
		// A disabled or hidden button ignores input.
		if (!m_controlIsEnabled || IsHidden())
			return;

		switch (ptr.evt) {
			case POINTER_INFO.INPUT_EVENT.PRESS:
			case POINTER_INFO.INPUT_EVENT.DRAG:
				// Only the state field changes here and no art is shown, while EZGUI's button
				// switches to each state's sprite frames.
				m_ctrlState = CONTROL_STATE.ACTIVE;
				break;
			case POINTER_INFO.INPUT_EVENT.MOVE:
				if (m_ctrlState != CONTROL_STATE.ACTIVE)
					m_ctrlState = CONTROL_STATE.OVER;
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
			case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
				m_ctrlState = CONTROL_STATE.NORMAL;
				break;
		}

		if (ptr.evt != whenToInvoke)
			return;
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
		if (changeDelegate != null)
			changeDelegate(this);
	}

	public override void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		base.Copy(s, flags);
		UIButton b = s as UIButton;
		if (!b)
			return;
		if ((flags & ControlCopyFlags.Invocation) == ControlCopyFlags.Invocation) {
			scriptWithMethodToInvoke = b.scriptWithMethodToInvoke;
			methodToInvoke = b.methodToInvoke;
			whenToInvoke = b.whenToInvoke;
			delay = b.delay;
		}
		if ((flags & ControlCopyFlags.Settings) == ControlCopyFlags.Settings)
			repeat = b.repeat;
		if ((flags & ControlCopyFlags.State) == ControlCopyFlags.State)
			m_ctrlState = b.m_ctrlState;
	}

	public static UIButton Create(string name, Vector3 pos)
	{
		GameObject obj = new GameObject(name);
		obj.transform.position = pos;
		return (UIButton)obj.AddComponent(typeof(UIButton));
	}

	public static UIButton Create(string name, Vector3 pos, Quaternion rotation)
	{
		GameObject obj = new GameObject(name);
		obj.transform.position = pos;
		obj.transform.rotation = rotation;
		return (UIButton)obj.AddComponent(typeof(UIButton));
	}

	public override string ScreenState {
		get {
			string s = IsHidden() ? "hidden" : "shown";
			return m_controlIsEnabled ? s : s + " disabled";
		}
	}
}
