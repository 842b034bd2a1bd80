// Stand-in for EZGUI's control plumbing: IUIObject, POINTER_INFO, EZValueChangedDelegate, ControlCopyFlags and AutoSpriteControlBase.
using System;
using UnityEngine;

public delegate void EZValueChangedDelegate(IUIObject obj);

// What every control that takes pointer input offers.
public interface IUIObject
{
	GameObject gameObject { get; }
	bool controlIsEnabled { get; set; }
	bool IsHidden();
	void OnInput(ref POINTER_INFO ptr);
	void SetValueChangedDelegate(EZValueChangedDelegate del);
}

// One pointer event handed to a control.
public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, MOVE_OFF, RELEASE_OFF, DRAG }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

[Flags]
public enum ControlCopyFlags
{
	None = 0,
	Appearance = 1,
	State = 2,
	Settings = 4,
	Invocation = 8,
	All = Appearance | State | Settings | Invocation
}

public abstract class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	[SerializeField] protected bool m_controlIsEnabled = true;
	protected EZValueChangedDelegate changeDelegate;

	public virtual bool controlIsEnabled {
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		changeDelegate = del;
	}

	public abstract void OnInput(ref POINTER_INFO ptr);

	public override void Copy(SpriteRoot s)
	{
		Copy(s, ControlCopyFlags.All);
	}

	public virtual void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		if ((flags & ControlCopyFlags.Appearance) == ControlCopyFlags.Appearance)
			base.Copy(s);
		AutoSpriteControlBase c = s as AutoSpriteControlBase;
		if (c && (flags & ControlCopyFlags.State) == ControlCopyFlags.State)
			controlIsEnabled = c.controlIsEnabled;
	}
}
