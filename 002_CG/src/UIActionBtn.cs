using UnityEngine;


/// <summary>
/// A standard button, except that when that button is visible the scene will not respond to raycasts
/// used by the camera's raycast to find the 3d objects under the mouse. This means that the button that
/// was pressed does not go through to the 3d scene.
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Action Button")]
public class UIActionBtn : UIButton
{
  public override void OnInput(ref POINTER_INFO ptr)
  {
    if (deleted) return;
    
    if (m_controlIsEnabled && !IsHidden())
    {
      // Repeat buttons set the ray state on every input from whether the control is ACTIVE. Other
      // buttons change it only on the invoke event.
      if( repeat )
      {
        UIManager.instance.RayActive =
          (controlState == CONTROL_STATE.ACTIVE)
          ? UIManager.RAY_ACTIVE_STATE.Constant
          : UIManager.RAY_ACTIVE_STATE.Inactive;
      }
      else if (ptr.evt == whenToInvoke)
      {
        UIManager.instance.RayActive = UIManager.RAY_ACTIVE_STATE.Momentary;
      }
    }

    // The ray state is set before the base class handles the input.
    base.OnInput(ref ptr);
  }

  /// <summary>
  /// new hides UIButton.Create so the added component is this subclass.
  /// </summary>
  public static new UIActionBtn Create( string name, Vector3 pos ){
    GameObject obj = new GameObject( name );
    obj.transform.position = pos;
    return (UIActionBtn) obj.AddComponent( typeof( UIActionBtn ) );
  }
  
  public static new UIActionBtn Create( string name, Vector3 pos, Quaternion rotation ){
    GameObject obj = new GameObject( name );
    obj.transform.position = pos;
    obj.transform.rotation = rotation;
    return (UIActionBtn) obj.AddComponent( typeof( UIActionBtn ) );
  }
}
