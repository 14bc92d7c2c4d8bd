/*
 * Eases a float, Vector2 or Vector3 from Org toward End by a progress value, writing the result
 * into a ref argument instead of returning it. Each method runs the same two passes: the progress
 * is clamped to at most 1 and mapped through the chosen curve to a factor, then that factor is
 * blended between Org and End in a way that depends on the curve. No state is kept between calls.
 */
using System;
using UnityEngine;

public static class ParamOp 
{
	/// <summary>
	/// A quarter turn in radians; ACCEL and BRAKE sweep from 0 to this as progress goes from 0 to
	/// 1, while WAVE and PARABOLA sweep twice as far.
	/// </summary>
	static double AU_RAD_90 = Math.PI * 0.5;
	static double AU_RAD_180 = Math.PI * 1.0;

	/// <summary>
	/// LINEAR moves at constant speed, ACCEL starts slow and ends fast, BRAKE does the reverse,
	/// WAVE eases in and out, and PARABOLA reaches End at progress 0.5 and returns to Org at 1.
	/// </summary>
	public enum TYPE
	{
		LINEAR = 0,
		ACCEL,
		BRAKE,
		WAVE,
		PARABOLA,
	};

	/// <summary>
	/// Only progress above 1 is clamped, so a negative value passes through and LINEAR or BRAKE
	/// then lands before Org. A Mode outside the enum matches no case and leaves Res untouched.
	/// </summary>
	public static void GetFloat(float percentage, TYPE Mode, float Org, float End, ref float Res)
	{
		float par = 0;

		if( percentage > 1.0f )
		{
			percentage = 1.0f;
		}
		switch( Mode )
		{
		case TYPE.LINEAR:
			par = percentage;
			break;
		case TYPE.ACCEL:
			par = (float)Math.Cos( AU_RAD_90 * percentage );
			break;
		case TYPE.BRAKE:
			par = (float)Math.Sin( AU_RAD_90 * percentage );
			break;
		case TYPE.WAVE:
			par = (float)Math.Cos( AU_RAD_180 * percentage );
			break;
		case TYPE.PARABOLA:
			par = (float)Math.Sin( AU_RAD_180 * percentage );
			break;
		}
		
		if( par > 1.0f )
		{
			par = 1.0f;
		}
		
		switch( Mode )
		{
		case TYPE.LINEAR:
			Res = Org + (End - Org) * par;
			break;
		case TYPE.ACCEL:
			// The cosine factor falls from 1 to 0, so it is subtracted from End: progress 0 gives
			// Org and progress 1 gives End.
			Res = End - ( (End - Org) * par );
			break;
		case TYPE.BRAKE:
			Res = Org + (End - Org) * par;
			break;
		case TYPE.WAVE:
			// The factor runs from 1 to -1, so Res swings about the midpoint by half the span;
			// with Org 0 and End 10, progress 0.5 gives factor 0 and Res 5.
			float wk = (End - Org) / 2.0f;
			Res = (Org + wk) - (wk * par);
			break;
		case TYPE.PARABOLA:
			// With Org 0 and End 10, progress 0.25 gives factor about 0.707 and Res about 7.07,
			// and progress 1 gives factor 0 and Res 0 again.
			Res = Org + (End - Org) * par;
			break;
		}
	}
	
	/// <summary>
	/// Applies the same curves as GetFloat to both components at once through Vector2 arithmetic.
	/// </summary>
	public static void GetVector2(float percentage, TYPE Mode, Vector2 Org, Vector2 End, ref Vector2 Res)
	{
		float par = 0;
		
		if( percentage > 1.0f )
		{
			percentage = 1.0f;
		}
		switch( Mode )
		{
		case TYPE.LINEAR:
			par = percentage;
			break;
		case TYPE.ACCEL:
			par = (float)Math.Cos( AU_RAD_90 * percentage );
			break;
		case TYPE.BRAKE:
			par = (float)Math.Sin( AU_RAD_90 * percentage );
			break;
		case TYPE.WAVE:
			par = (float)Math.Cos( AU_RAD_180 * percentage );
			break;
		case TYPE.PARABOLA:
			par = (float)Math.Sin( AU_RAD_180 * percentage );
			break;
		}
		
		if( par > 1.0f )
		{
			par = 1.0f;
		}
		
		switch( Mode )
		{
		case TYPE.LINEAR:
			Res = Org + (End - Org) * par;
			break;
		case TYPE.ACCEL:
			Res = End - ( (End - Org) * par );
			break;
		case TYPE.BRAKE:
			Res = Org + (End - Org) * par;
			break;
		case TYPE.WAVE:
			Vector2 wk = (End - Org) / 2.0f;
			Res = (Org + wk) - (wk * par);
			break;
		case TYPE.PARABOLA:
			Res = Org + (End - Org) * par;
			break;
		}
	}
	
	/// <summary>
	/// Applies the same curves as GetFloat to all three components through Vector3 arithmetic.
	/// </summary>
	public static void GetVector3(float percentage, TYPE Mode, Vector3 Org, Vector3 End, ref Vector3 Res)
	{
		float par = 0;
		
		if( percentage > 1.0f )
		{
			percentage = 1.0f;
		}
		switch( Mode )
		{
		case TYPE.LINEAR:
			par = percentage;
			break;
		case TYPE.ACCEL:
			par = (float)Math.Cos( AU_RAD_90 * percentage );
			break;
		case TYPE.BRAKE:
			par = (float)Math.Sin( AU_RAD_90 * percentage );
			break;
		case TYPE.WAVE:
			par = (float)Math.Cos( AU_RAD_180 * percentage );
			break;
		case TYPE.PARABOLA:
			par = (float)Math.Sin( AU_RAD_180 * percentage );
			break;
		}
		
		if( par > 1.0f )
		{
			par = 1.0f;
		}
		
		switch( Mode )
		{
		case TYPE.LINEAR:
			Res = Org + (End - Org) * par;
			break;
		case TYPE.ACCEL:
			Res = End - ( (End - Org) * par );
			break;
		case TYPE.BRAKE:
			Res = Org + (End - Org) * par;
			break;
		case TYPE.WAVE:
			Vector3 wk = (End - Org) / 2.0f;
			Res = (Org + wk) - (wk * par);
			break;
		case TYPE.PARABOLA:
			Res = Org + (End - Org) * par;
			break;
		}
	}
}
