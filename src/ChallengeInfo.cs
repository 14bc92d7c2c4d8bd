/*
 * Loads challenge rows from AppData into per-area lists and answers whether a challenge's required
 * cats have been collected enough times. SetUp must run before any lookup. It copies each
 * ChallengeInfo row into a Challenge, packs the five cat and sub id pairs into a 5×2 array, and
 * appends the result to its area's list. Lookups address a challenge by area number and its
 * position in that list. The checks read saved counts through CatData and progress through
 * AppData's playerData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Ionic.Zip;

/// <summary>
/// チャレンジネタクラス
/// </summary>
public class Challenge{
    /// <summary>
    /// Row i is a required cat: column 0 holds the cat Id and column 1 its SubId. A cat Id of -1
    /// ends the list of required cats.
    /// </summary>
    public int[,] m_CatData = new int[5,2];		//	要求猫情報

	public int m_Area{ get; set; }			//	エリアナンバー
	
	public int m_Id{ get; set; }			//	ネタナンバー
	
	public int m_Count{ get; set; }		//	ネタ会得数

    public String m_ChallengeStr { get; set; }	//	ネタの要求
	
	public String m_HintStr { get; set; }		//	ネタのヒント

	public String m_RewardStr { get; set; }	//	報酬の概略説明

	public int m_RewardType { get; set; }	//	報酬種類
	
	public int m_RewardId { get; set; }		//	報酬ＩＤ
}

/// <summary>
/// チャレンジネタ情報クラス
/// </summary>
public class ChallengeInfo{

    public static String FILE_NAME = "Challenge"; //	ネタ情報ファイル名
	
    /// <summary>
    /// Indexed directly by area id. SetUp fills slots 1 to 5 only, so slot 0 stays null and every
    /// row's m_AreaId must lie in 1..5.
    /// </summary>
    public static System.Collections.ArrayList[] m_AreaList = new System.Collections.ArrayList[6];

	public int m_AreaId{ get; set; }		//	どこのエリアか
	
	public int m_Id{ get; set; }			//	ネタナンバー
	
	public int m_Cat00{ get; set; }		//	存在すべき猫００
	public int m_Sub00{ get; set; }		//	存在すべき猫００のサブ番号
	
	public int m_Cat01{ get; set; }		//	存在すべき猫０１
	public int m_Sub01{ get; set; }		//	存在すべき猫０１のサブ番号
	
	public int m_Cat02{ get; set; }		//	存在すべき猫０２
	public int m_Sub02{ get; set; }		//	存在すべき猫０２のサブ番号
	
	public int m_Cat03{ get; set; }		//	存在すべき猫０３
	public int m_Sub03{ get; set; }		//	存在すべき猫０３のサブ番号
	
	public int m_Cat04{ get; set; }		//	存在すべき猫０４
	public int m_Sub04{ get; set; }		//	存在すべき猫０４のサブ番号
	
	public int m_Count{ get; set; }		//	ネタ会得条件
	
	public String m_ChallengeStr{ get; set; }	//	ネタの条件（読んで字のごとく）
	
	public String m_HintStr{ get; set; }		//	ネタのヒント

	public String m_RewardStr{ get; set; }	//	報酬の概略説明
	
	public int m_RewardType{ get; set; }	//	報酬種類
	
	public int m_RewardId{ get; set; }		//	報酬ＩＤ
	
	public static void SetUp()
	{
		// Calling SetUp again replaces each list rather than adding to it. Within a list, order
		// follows AppData.ChallengeInfos, and that position is the challenge number used by the
		// lookups.
		for (int i = 1; i < 6; i++)
			m_AreaList[i] = new System.Collections.ArrayList();

		List<ChallengeInfo> challengeInfos = AppData.GetInstance().ChallengeInfos;
		foreach (ChallengeInfo info in challengeInfos)
		{
			Challenge temp = new Challenge();
			temp.m_Area = info.m_AreaId;
			temp.m_Id = info.m_Id;

			temp.m_CatData[0, 0] = info.m_Cat00;
			temp.m_CatData[0, 1] = info.m_Sub00;

			temp.m_CatData[1, 0] = info.m_Cat01;
			temp.m_CatData[1, 1] = info.m_Sub01;

 			temp.m_CatData[2, 0] = info.m_Cat02;
			temp.m_CatData[2, 1] = info.m_Sub02;

 			temp.m_CatData[3, 0] = info.m_Cat03;
			temp.m_CatData[3, 1] = info.m_Sub03;

 			temp.m_CatData[4, 0] = info.m_Cat04;
			temp.m_CatData[4, 1] = info.m_Sub04;

			temp.m_Count = info.m_Count;

			temp.m_ChallengeStr = info.m_ChallengeStr;
			
			temp.m_HintStr = info.m_HintStr;

			temp.m_RewardStr = info.m_RewardStr;

			temp.m_RewardType = info.m_RewardType;
			temp.m_RewardId = info.m_RewardId;

			m_AreaList[info.m_AreaId].Add(temp);
		}
	}

	public static Challenge GetChallengeInfo(int AreaNum, int ChallengeNum)
	{
		// ChallengeNum is a zero-based index into the area's list, so it must be below
		// GetChallengeCount(AreaNum) or the ArrayList indexer throws.
		return (Challenge)m_AreaList[AreaNum][ChallengeNum];
	}
	
	public static int GetChallengeCount(int AreaNum)
	{
		return m_AreaList[AreaNum].Count;
	}
	
	public static bool IsGotChallenge(int AreaNum, int ChallengeNum)
	{
		// Starts true, so a challenge whose first cat Id is -1 counts as achieved. Every listed
		// cat needs a saved row with GotCount at least m_Count; with m_Count 3, any listed cat at
		// GotCount 2 makes this false.
		bool isGot = true;
		Challenge temp = GetChallengeInfo(AreaNum, ChallengeNum);
		
		for(int i = 0; i < Prize.NEKO_MAX; i++)
		{
    		//不適切な情報の場合は、ネコ情報の格納を終了する。
    		int catNumber = temp.m_CatData[i, 0];
    		int subCatNumber = temp.m_CatData[i, 1];
    		if( catNumber == -1 )
    		{
    		    break;
    		}

	    	//対応した猫の会得数が下回っていたら抜ける。
			CatData catData = CatData.GetCatDataById( catNumber, subCatNumber );
			if (catData == null || catData.GotCount < temp.m_Count)
			{
				isGot = false;
				break;
			}

		}
		return isGot;
	}

	/// <summary>
	/// 指定したエリアのたまり場が報酬を受け取っているか
	/// </summary>
	public static bool IsGangPrized(int areaNum)
	{
		//  強制でここに来るときはここで弾かれる
		if (AppData.GetInstance().playerData.GetGotChallenge(areaNum) == 0)
			return false;

		//  指定エリアのネタ情報を取得してくる
		Challenge temp = GetChallengeInfo(areaNum + 1, AppData.GetInstance().playerData.GetGotChallenge(areaNum) - 1);

		//  たまり場ネタのフラグが立っているならtrue
		return temp.m_RewardType == -1;
	}

	//　猫が指定エリアのネタに指定されているかを返す
	public static bool IsChallengeCat(int areaNum, int challengeNum, CatInfo info)
	{
		Challenge temp = GetChallengeInfo(areaNum, challengeNum);

		for(int i = 0; i < Prize.NEKO_MAX; i++)
		{
    		//不適切な情報の場合は、ネコ情報の格納を終了する。
			if( temp.m_CatData[i, 0] == -1 )
			{
				// A -1 cat Id ends the listed cats, so later rows are not examined.
				return false;
			}

			if( info.Id == temp.m_CatData[i, 0] &&
	            info.SubId == temp.m_CatData[i, 1] )
			{
                // When playerData.tutorial is 0, any match counts. Otherwise the cat counts only
                // while its GotCount is at most m_Count: with m_Count 3, a GotCount of 3 returns
                // true, while 4 keeps scanning.
                if (AppData.GetInstance().playerData.tutorial == 0)
                {
                    return true;
                }
                else
                {
                    CatData catData = CatData.GetCatDataById(info.Id, info.SubId);
                    if (catData.GotCount <= temp.m_Count)
					{
	                    return true;
					}
				}
			}
		}
		return false;
	}
}
