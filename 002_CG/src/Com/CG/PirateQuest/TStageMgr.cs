/*
 * Declares a stage manager with load and save operations that each take a file path.
 */
using UnityEngine;
using System;

namespace Com.CG.PirateQuest
{
    public class TStageMgr:UnityEngine.Object
    {
        // 读取单个关卡
        public void LoadStageData(string aPath)
        {
        }
        // 保存关卡数据
        public void SaveStageData(string aPath)
        {
        }
    }
}
