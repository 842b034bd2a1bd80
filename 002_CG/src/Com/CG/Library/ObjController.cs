/*
 * Static helpers for per-frame scene work: finding or adding components, stepping linear moves and
 * Euler rotations, point-in-rect tests, and time checks. The move and rotate methods are called
 * once per frame with the same caller-owned passTime. Each call advances passTime by
 * Time.deltaTime and clamps it to the duration. CheckWaitTime likewise keeps its throttle state in
 * the caller's lastUpdateTime.
 */
using UnityEngine;




namespace Com.CG.Library
{
  public static class ObjectController
  {
    public static T GetScriptFormObject<T>( string objName) where T : MonoBehaviour 
    {
      GameObject obj = GameObject.Find( objName );
      if( !obj ){
        return default(T);
      }

      return obj.GetComponent<T>();
      
    }

    public static T MountScriptToObject<T>( ref Object theObj, string aScriptName ){

      if( !theObj )
        return default(T);
      
      if( aScriptName == string.Empty )
        return default(T);
      
      // The added component is cast through object to T, so a T that does not match the added
      // component throws InvalidCastException.
      T component = (T)(object)( theObj as GameObject ).AddComponent( aScriptName );
      
      return component;
    }

    public static T MountScriptToObject<T>( ref GameObject theObj, string aScriptName ){
      
      if( !theObj )
        return default(T);
      
      if( aScriptName == string.Empty )
        return default(T);
      
      T component = (T)(object)theObj.AddComponent( aScriptName );
      
      return component;
    }
    
 
    /// <summary>
    /// Places theObj a fraction passTime/moveTime of the way from startPos to endPos. For example,
    /// with moveTime 2 and passTime 1.5 after the step, it is 75% of the way there. The frame that
    /// reaches moveTime lands exactly on endPos but still returns false. True comes on the next
    /// call, or at once when moveTime &lt;= 0.
    /// </summary>
    static public bool MoveObject( ref GameObject theObj, Vector3 startPos, Vector3 endPos, float moveTime, ref float passTime ){
      
      if( passTime >= moveTime ){
        theObj.transform.position = endPos;
        return true;
      }
      
      passTime += Time.deltaTime;
      
      if( passTime >= moveTime ){
        passTime = moveTime;
      }
      
      Vector3	    movePos	=	Vector3.zero;
      bool            runOver	=	false;
      
      if ( moveTime <= 0 ) {
        movePos = endPos;
        runOver = true;
      }else{
        movePos = startPos + ( endPos - startPos ) * ( passTime / moveTime ); 
        runOver = false;
      }
      
      theObj.transform.position = movePos;
      
      return runOver;
    }
    
    
    static public bool MoveObject( ref GameObject theObj, SMoveObjSet moveSet, ref float passTime ){
			// Any exception, such as a null theObj, ends the move by returning true.
			try{      
				if( passTime >= moveSet.NeedTime ){
	        theObj.transform.position = moveSet.End;
	        return true;
	      }
	      
	      passTime += Time.deltaTime;
	      
	      if( passTime >= moveSet.NeedTime ){
	        passTime = moveSet.NeedTime;
	      }
	      
	      Vector3	    movePos	=	Vector3.zero;
	      bool            runOver	=	false;
	      
	      if ( moveSet.NeedTime <= 0 ) {
	        movePos = moveSet.End;
	        runOver = true;
	      }else{
	        movePos = moveSet.Start + ( moveSet.End - moveSet.Start ) * ( passTime / moveSet.NeedTime ); 
	        runOver = false;
	      }
	      
	      theObj.transform.position = movePos;
	      
	      return runOver;
			}catch{
				return true;	
			}
    }
    
    static public bool RotateObject( ref GameObject theObj, SRotateSet rotateSet, ref float passTime ){
			try{
	      // Equal start and end angles count as finished without touching the transform.
	      if( rotateSet.Start == rotateSet.End  )
	        return true;
	      
	      if( passTime >= rotateSet.NeedTime ){
	        theObj.transform.eulerAngles = rotateSet.End;
	        return true;
	      }
	      
	      passTime += Time.deltaTime;
	      
	      if( passTime >= rotateSet.NeedTime ){
	        passTime = rotateSet.NeedTime;
	      }
	      
	      Vector3	    currRotate	=	Vector3.zero;
	      bool            runOver	=	false;
	      
	      if ( rotateSet.NeedTime <= 0 ) {
	        currRotate = rotateSet.End;
	        runOver = true;
	      }else{
	        // Each Euler component is interpolated separately, so going from 350 to 10 sweeps back
	        // through 180 instead of the short 20 degrees.
	        currRotate = rotateSet.Start + ( rotateSet.End - rotateSet.Start ) * ( passTime / rotateSet.NeedTime ); 
	        runOver = false;
	      }
	      
	      theObj.transform.eulerAngles = currRotate;
	      return runOver;
			}catch{
				return true;	
			}
    }
    
    
    /// <summary>
    /// Both bounds are inclusive, so points on the edges count as inside.
    /// </summary>
    static public bool IsPositionInside( Vector2 aPos, Rect aArea ){
      if( aPos.x < aArea.x )
        return false;
      
      if( aPos.x > aArea.x + aArea.width )
        return false;
      
      if( aPos.y < aArea.y )
        return false;
      
      if( aPos.y > aArea.y + aArea.height )
        return false;
      
      return true;
    }

  }

  public static class TimeMgr{

    /// <summary>
    /// Passes and stamps lastUpdateTime once at least waitTime has elapsed. For example, last 1.0,
    /// through 1.6 and wait 0.5 passes and sets last to 1.6. A non-positive waitTime always passes
    /// without updating.
    /// </summary>
    public static bool CheckWaitTime( ref float lastUpdateTime, float throughTime, float waitTime  ){
      if( waitTime <= 0.0f ) return true;  
      if ( (throughTime - lastUpdateTime ) >= waitTime ){
        lastUpdateTime = throughTime;
        return true;
      }
      return false;
    }
    
    //轉成時間類型
    public static string ConvertMilliToStr( float milliSec ){

      // For example, 125432.7 ms gives 432 ms, with the fraction dropped, and 125 s, which splits
      // into 2 min 5 s.
      int millisencond = (int)(milliSec % 1000);
      int Totalsecond = (int)milliSec / 1000;

      int min = 0;
      int sec = 0;

      if ( Totalsecond < 60 ){
        sec = Totalsecond;
      }else{
        min = Totalsecond / 60;
        sec = Totalsecond % 60;
      }

      // Fields are space-padded, not zero-padded, so 125432 ms becomes " 2: 5:432".
      return string.Format("{0,2}:{1,2}:{2,3}",min,sec,millisencond );

    }
  }
}
