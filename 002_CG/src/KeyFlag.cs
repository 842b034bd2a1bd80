/*
 * Keeps a marker one unit above the player each frame and, once SetGoal gives it a target, turns
 * it to face that target. It starts hidden, and Disappear clears the target.
 */
using UnityEngine;
using Com.CG.PirateQuest;

public class KeyFlag : MonoBehaviour
{
    GameObject  FSelf;
    GameObject  FGoalKey;
    static Vector3  FPos = new Vector3(0, 1, 0);

    void    Awake()
    {
        // Set variable
        FSelf = gameObject;
        if (FSelf == null) {
            Debug.LogError(this);
        }

        FGoalKey = null;
        Disappear();
    }

    void Update()
    {
        // Set position
        if (FSelf != null) {
            FSelf.transform.position = Main.MainMgr.GameMgr.RoleMgr.Player.Position + FPos;
        }

        // Set rotation
        if (FGoalKey != null) {
            Vector3 aDirection = FGoalKey.transform.position - FSelf.transform.position;
            aDirection.x = 0;
            aDirection.z = 0;
            // With x and z zeroed, subtracting the offset gives (key.x, flag.y, key.z), so LookAt
            // turns the flag only around its vertical axis.
            Vector3 aGoalPos = FGoalKey.transform.position - aDirection;
            FSelf.transform.LookAt(aGoalPos);
        }
    }

    public void SetGoal(GameObject obj)
    {
        FGoalKey = obj;
    }

    public void Appear()
    {
        FSelf.SetActiveRecursively(true);
    }

    public void Disappear()
    {
        FGoalKey = null;
        FSelf.SetActiveRecursively(false);
    }
}
