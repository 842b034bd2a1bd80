/*
 * Wires EZ GUI buttons to handlers. The two UIButton setters look the object up by name and return
 * null if it or its UIButton is missing. The 3D variant takes the object directly and adds a
 * UIButton3D when none exists.
 */
using UnityEngine;

public class EZGUIUtil{
  public static UIButton SetUIButtonInvokeMethod( string gameObjName, MonoBehaviour component , string methodName ){
    GameObject obj	=	GameObject.Find( gameObjName );
    if( !obj )
      return null;
    
    UIButton	theBtn = obj.GetComponent<UIButton>();
    if( !theBtn ){
      return null;
    }
    
    theBtn.scriptWithMethodToInvoke = component;
    theBtn.methodToInvoke	= methodName;
    
    return theBtn;
  }
  
  public static UIButton	SetUIButtonValueChangedDelegate( string gameObjName, EZValueChangedDelegate methodDel ){
    GameObject obj	=	GameObject.Find( gameObjName );
    if( !obj )
      return null;
    
    UIButton	theBtn = obj.GetComponent<UIButton>();
    if( !theBtn ){
      return null;
    }
    
    theBtn.SetValueChangedDelegate( methodDel );
    
    return theBtn;
    

  }



  public static void SetupButtonEventUse3DButton( GameObject obj, MonoBehaviour monoBehaviour, string methodName ){
    if( obj == null )
      return;

    UIButton3D	currBtn	=	obj.GetComponent<UIButton3D>();
    if( currBtn == null ){
      // Fetches the component again after adding it, so currBtn refers to the new component rather
      // than staying null.
      obj.AddComponent<UIButton3D>();
      currBtn	=	obj.GetComponent<UIButton3D>();
    }        

    currBtn.scriptWithMethodToInvoke	=	monoBehaviour;
    currBtn.methodToInvoke				=	methodName;
    
  }         
}
