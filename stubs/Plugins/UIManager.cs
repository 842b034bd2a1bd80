// Stand-in for EZGUI's UIManager: the one UI input manager, its UI cameras with their layer masks, and the ray state controls set.
using UnityEngine;

// One UI camera and the layers whose controls it passes input to.
[System.Serializable]
public class EZCameraSettings
{
	public Camera camera;
	public int mask = -1;
	public float rayDepth = float.PositiveInfinity;
}

public class UIManager : MonoBehaviour
{
	public enum RAY_ACTIVE_STATE { Inactive, Momentary, Constant }

	public EZCameraSettings[] uiCameras = { new EZCameraSettings() };

	private static UIManager s_instance;
	private RAY_ACTIVE_STATE m_rayActive = RAY_ACTIVE_STATE.Inactive;
	private int m_momentaryFrame;

	// The live manager, found in the scene or made when none exists.
	public static UIManager instance {
		get {
			if (!s_instance)
				s_instance = FindObjectOfType(typeof(UIManager)) as UIManager;
			if (!s_instance)
				s_instance = new GameObject("UIManager").AddComponent<UIManager>();
			return s_instance;
		}
	}

	// The live manager if one exists; never makes one.
	internal static UIManager Existing {
		get {
			if (!s_instance)
				s_instance = FindObjectOfType(typeof(UIManager)) as UIManager;
			return s_instance ? s_instance : null;
		}
	}

	// Momentary holds until the end of the frame that set it, then falls back to Inactive.
	public RAY_ACTIVE_STATE RayActive {
		get {
			if (m_rayActive == RAY_ACTIVE_STATE.Momentary && Time.frameCount != m_momentaryFrame)
				m_rayActive = RAY_ACTIVE_STATE.Inactive;
			return m_rayActive;
		}
		set {
			m_rayActive = value;
			m_momentaryFrame = Time.frameCount;
		}
	}

	void Awake()
	{
		if (!s_instance)
			s_instance = this;
		if (uiCameras.Length > 0 && uiCameras[0].camera == null)
			uiCameras[0].camera = Camera.main;
	}

	void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}

	public void ReplaceCamera(int index, Camera cam)
	{
		if (index < 0 || index >= uiCameras.Length)
			return;
		uiCameras[index].camera = cam;
	}

	// True when some UI camera's mask holds the layer.
	internal bool SeesLayer(int layer)
	{
		foreach (EZCameraSettings c in uiCameras)
			if ((c.mask & (1 << layer)) != 0)
				return true;
		return false;
	}

	public override string ScreenState {
		get {
			string s = "ray " + RayActive;
			for (int i = 0; i < uiCameras.Length; i++)
				s += ", camera " + i + " mask " + uiCameras[i].mask;
			return s;
		}
	}
}
