/*
 * Holds cat records for stages by area and slot. StageDatas builds one StageData per area, each
 * filled with one StageCatData per cat slot, and its setters and getter reach a record by area and
 * slot index.
 */
using UnityEngine;
// ステージ状態の保存管理
using System.Collections.Generic;


public class StageDatas
{
	//--------------------------------------------------------------------------
    // ステージデータのリストを用意
    public List<StageData> m_StageData;
    /// <summary>
    /// Pre-fills AreaInfo.MAX_AREA_NUM entries, so every area index can be read or written without
    /// adding first.
    /// </summary>
    public StageDatas()
    {
		m_StageData = new List<StageData>();
		for(int i = 0;i < AreaInfo.MAX_AREA_NUM;i++){
			m_StageData.Add(new StageData());
		}
    }

    //--------------------------------------------------------------------------
    // 猫データの個別セッター
    public void SetCatData(AreaInfo.AreaIdType areaType, int Id, int NekoId, int SubId, bool Flag,Vector3 Pos)
    {
        // Area ids are shifted by one, so area 1 uses index 0, and Id is a slot index below
        // Hunting.MAX_NEKO. These assignments change the stored record in place because
        // StageCatData is a class.
        m_StageData[(int)areaType - 1].m_StageCatData[Id].m_Id       = NekoId;
        m_StageData[(int)areaType - 1].m_StageCatData[Id].m_SubId    = SubId;
        m_StageData[(int)areaType - 1].m_StageCatData[Id].m_EnterFlag= Flag;
        m_StageData[(int)areaType - 1].m_StageCatData[Id].m_Pos      = Pos;
    }
	//--------------------------------------------------------------------------
    // 猫データの個別ゲッター
    public void GetCatData(AreaInfo.AreaIdType areaType, int Id, ref int NekoId, ref int SubId, ref bool Flag, ref Vector3 Pos)
    {
        // Returns the four values through ref parameters; an untouched slot yields -1, -1, false
        // and Vector3.zero.
        NekoId      = m_StageData[(int)areaType - 1].m_StageCatData[Id].m_Id;
        SubId       = m_StageData[(int)areaType - 1].m_StageCatData[Id].m_SubId;
        Flag        = m_StageData[(int)areaType - 1].m_StageCatData[Id].m_EnterFlag;
        Pos         = m_StageData[(int)areaType - 1].m_StageCatData[Id].m_Pos;
    }
    //--------------------------------------------------------------------------
    // 入場フラグのみ書き換え
    public void SetEnterFlag( AreaInfo.AreaIdType areaType, int Id, bool Flag)
    {
        m_StageData[(int)areaType - 1].m_StageCatData[Id].m_EnterFlag = Flag;
    }
	
}
//------------------------------------------------------------------------------

public class StageData
{
	//--------------------------------------------------------------------------
	// 猫データのリストを用意
    public List<StageCatData> m_StageCatData;
    public StageData()
    {
		m_StageCatData = new List<StageCatData>();
		// Each area gets Hunting.MAX_NEKO default records up front.
		for(int i = 0;i < Hunting.MAX_NEKO;i++){
			m_StageCatData.Add(new StageCatData());
		}
    }
}
//------------------------------------------------------------------------------
public class StageCatData
{
    // ステージ内の猫の状態
    public int m_Id { get; set; }
    public int m_SubId { get; set; }
    public bool m_EnterFlag { get; set; }    
    public Vector3 m_Pos { get; set; }
    
    public StageCatData()
    {
        m_Id        = -1;
        m_SubId     = -1;
        m_EnterFlag = false;
        m_Pos       = Vector3.zero;
    }
}
