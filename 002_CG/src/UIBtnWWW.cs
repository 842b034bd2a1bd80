using UnityEngine;

/// <summary>
/// Just like a standard button except that the thing invoked is a web browser that opens to the specified URL
/// </summary>
[AddComponentMenu("EZ GUI/Controls/Weblink Button")]
public class UIBtnWWW : UIButton
{
  public override void OnInput(ref POINTER_INFO ptr)
  {
    if (deleted) return;
    
    // The base handles input first. The link is scheduled only on whenToInvoke while the button is
    // enabled and visible, after delay seconds.
    base.OnInput(ref ptr);
    
    if (!m_controlIsEnabled || IsHidden())
      return;
    
    if (ptr.evt == whenToInvoke)
      Invoke("DoURL", delay);
  }

  protected void DoURL()
  {
    // Does nothing when the device reports no network.
    if( Application.internetReachability != NetworkReachability.NotReachable )
      Application.OpenURL(URL);
  }
  
  public override void Copy(SpriteRoot s)
  {
    // Passing All makes the Settings check below true, so URL is copied too.
    Copy(s, ControlCopyFlags.All);
  }
  
  public override void Copy(SpriteRoot s, ControlCopyFlags flags)
  {
    base.Copy(s, flags);
    
    // A source of another button type copies only base fields and leaves URL as it is.
    if (!(s is UIBtnWWW))
      return;
    
    UIBtnWWW item = (UIBtnWWW)s;
    
    if ((flags & ControlCopyFlags.Settings) == ControlCopyFlags.Settings)
    {
      URL = item.URL;
    }
  }
    
  public static new UIBtnWWW Create( string name, Vector3 pos ){
    GameObject obj = new GameObject( name );
    obj.transform.position = pos;
    return (UIBtnWWW) obj.AddComponent( typeof( UIBtnWWW ) );
  }
  
  public static new UIBtnWWW Create( string name, Vector3 pos, Quaternion rotation ){
    GameObject obj = new GameObject( name );
    obj.transform.position = pos;
    obj.transform.rotation = rotation;
    return (UIBtnWWW) obj.AddComponent( typeof( UIBtnWWW ) );
  }
  
  // the url to open in a web browser
  public string URL;
}
