/*
 * Sorts the local hour into three periods: 6–15 is noon, 16–17 evening, and 18–5 night. For
 * example, 17:59 is evening and 05:59 is night.
 */
using UnityEngine;
using System;

public class TimePeriod : MonoBehaviour {
	
	public enum PeriodType
	{
		noon=0,//AM06:00 PM04:00
		evening,//PM04:00 PM06:00
		night,//PM06:00 AM06:00
		max
	};

	// 時間に応じて昼、夕方、夜を判定する
	public static TimePeriod.PeriodType	GetCurrentTimePeriod(){
		TimePeriod.PeriodType ret;
		if(DateTime.Now.Hour>=6 && DateTime.Now.Hour<16){
			ret = PeriodType.noon;
		}else if(DateTime.Now.Hour>=16 && DateTime.Now.Hour<18){
			ret = PeriodType.evening;
		}else{
			ret = PeriodType.night;
		}
		return ret;

	}
}
