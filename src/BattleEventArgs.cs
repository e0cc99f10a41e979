/*
 * A reusable event payload with general-purpose bool, int, uint, float, string, vector and
 * reference slots. Instances live in a static pool and are handed out by GetOne, which scans for
 * one whose _bUsing is false. GetOne does not mark the instance it returns; it stays free until
 * SetUsing(true) is called, and Clear frees every instance at once.
 */
using System.Collections.Generic;
using UnityEngine;
using SLua;
using battleServer.skill;
using battleServer.player;
using battleBaseDefine;

// 特殊事件参数
// 由于可能存在大量事件存在，需要缓存区来存放尽量减少new和GC造成的性能损失

[CustomLuaClassAttribute]
public class BattleEventArgs
{
    /// <summary>
    /// Grows but never shrinks; Clear only marks entries free.
    /// </summary>
    static List<BattleEventArgs> mCellPool = new List<BattleEventArgs>();
    /// <summary>
    /// Index where the next GetOne scan starts: one past the instance returned last, or 0 after a
    /// new instance is added.
    /// </summary>
    static int usedIndex = 0;

    public bool bData1;
    public bool bData2;
    public bool bData3;
    public bool bData4;
    public int iData1;
    public int iData2;
    public int iData3;
    public int iData4;
    public uint uData1;
    public uint uData2;
    public float fData1;
    public float fData2;
    public float fData3;
    public float fData4;
    public string sData1 = "";
    public string sData2 = "";
    public string sData3 = "";
    public string sData4 = "";
    public Vector3 pos1;
    public Color color1;
    public Transform tf1;
    public SkillDynamicObject skillDyn;
    public SkillDynamicMagicEffectObject magicDyn;
    public PlayerDataBase playerData;
    public ESkillStage skillStage;
    public int[] iArray;
    uint _eventID;
    bool _bUsing;

    BattleEventArgs()
    {
    }

    /// <summary>
    /// Copies every payload field and the event id, but not _bUsing. iArray and the object
    /// references are shared with arg, not duplicated.
    /// </summary>
    public void Init(BattleEventArgs arg)
    {
        this.bData1 = arg.bData1;
        this.bData2 = arg.bData2;
        this.bData3 = arg.bData3;
        this.bData4 = arg.bData4;
        this.iData1 = arg.iData1;
        this.iData2 = arg.iData2;
        this.iData3 = arg.iData3;
        this.iData4 = arg.iData4;
        this.uData1 = arg.uData1;
        this.uData2 = arg.uData2;
        this.fData1 = arg.fData1;
        this.fData2 = arg.fData2;
        this.fData3 = arg.fData3;
        this.fData4 = arg.fData4;
        this.sData1 = arg.sData1;
        this.sData2 = arg.sData2;
        this.sData3 = arg.sData3;
        this.sData4 = arg.sData4;
        this.pos1 = arg.pos1;
        this.color1 = arg.color1;
        this.tf1 = arg.tf1;
        this.skillDyn = arg.skillDyn;
        this.playerData = arg.playerData;
        this.skillStage = arg.skillStage;
        this.magicDyn = arg.magicDyn;
        this.iArray = arg.iArray;
        this._eventID = arg._eventID;
    }

    public bool GetUsing()
    {
        return _bUsing;
    }

    public void SetUsing(bool value)
    {
        _bUsing = value;
    }

    public uint GetID()
    {
        return _eventID;
    }
    public void SetID(uint id)
    {
        _eventID = id;
    }

    /// <summary>
    /// Scans from usedIndex to the end, then from 0 up to usedIndex, and creates a new instance
    /// only when none is free. For example, with 3 entries, usedIndex 2, entry 2 busy and entry 0
    /// free, it returns entry 0 and sets usedIndex to 1. A pool larger than 20 logs a warning with
    /// the event id of the next-to-last entry.
    /// </summary>
    public static BattleEventArgs GetOne()
    {
        for (int i = usedIndex; i < mCellPool.Count; i++)
        {
            BattleEventArgs temp = mCellPool[i];
            if (temp.GetUsing() == false)
            {
                usedIndex = i + 1;
                return temp;
            }
        }
        for (int i = 0; i < usedIndex; i++)
        {
            BattleEventArgs temp = mCellPool[i];
            if (temp.GetUsing() == false)
            {
                usedIndex = i + 1;
                return temp;
            }
        }
        BattleEventArgs tc = new BattleEventArgs();
        mCellPool.Add(tc);
        usedIndex = 0;
        if (mCellPool.Count > 20)
        {
            Debug.LogWarning("警告：BattleEventArgs池太大，请检查是否Update停止执行了。count=" + mCellPool.Count + ",  eventID=" + mCellPool[mCellPool.Count - 2]._eventID);
        }
        return tc;
    }

    /// <summary>
    /// Marks all instances free but keeps their old field values and leaves usedIndex as it is.
    /// </summary>
    public static void Clear()
    {
        for (int i = 0; i < mCellPool.Count; i++)
        {
            mCellPool[i].SetUsing(false);
        }
    }    
}
