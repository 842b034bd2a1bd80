// Stand-in for EZGUI's pointer dispatch: the host and tests tap a control through EZGUITap.Tap, which hands it the button's whenToInvoke event as UIManager would.
using UnityEngine;

public static class EZGUITap
{
	// Taps the EZGUI control on obj. Returns null when the control took the tap, else why it took none.
	public static string Tap(GameObject obj)
	{
		if (obj == null)
			return "no object";
		IUIObject ctrl = null;
		foreach (MonoBehaviour mb in obj.GetComponents<MonoBehaviour>()) {
			ctrl = mb as IUIObject;
			if (ctrl != null)
				break;
		}
		if (ctrl == null)
			return "no button on " + obj.name;
		if (!obj.active)
			return obj.name + " is inactive";
		if (ctrl.IsHidden())
			return obj.name + " is hidden";
		if (!ctrl.controlIsEnabled)
			return obj.name + " is disabled";
		UIManager mgr = UIManager.Existing;
		if (mgr && !mgr.SeesLayer(obj.layer))
			return obj.name + " is on layer " + obj.layer + ", which no UI camera sees";

		POINTER_INFO ptr = new POINTER_INFO();
		ptr.targetObj = ctrl;
		ptr.evt = WhenToInvoke(ctrl);
		ctrl.OnInput(ref ptr);
		return null;
	}

	private static POINTER_INFO.INPUT_EVENT WhenToInvoke(IUIObject ctrl)
	{
		UIButton b = ctrl as UIButton;
		if (b)
			return b.whenToInvoke;
		UIButton3D b3 = ctrl as UIButton3D;
		if (b3)
			return b3.whenToInvoke;
		return POINTER_INFO.INPUT_EVENT.TAP;
	}
}
