using UnityEngine;


/// <summary>
/// Provide interploation functions.
/// </summary>
public class SsInterpolation
{
	#region Interpolating functions
	
	/// <summary>
	/// Calculate linear intarpolation.
	/// </summary>
	/// <param name="cur">time</param>
	/// <param name="start">source value</param>
	/// <param name="end">destination value</param>
	/// <returns>interpolate value</returns>
	public static float Linear(float cur, float start, float end )
	{
		return start + ( end - start ) * cur;
	}

	/// <summary>
	/// The cast truncates toward zero. Going from 0 to 3 at 0.5 gives 1.5, which becomes 1.
	/// </summary>
	public static int Linear(float cur, int istart, int iend )
	{
		var start = (float)istart;
		var end = (float)iend;
		return (int)( start + ( end - start ) * cur );
	}

	/// <summary>
	/// Calculate Hermite intarpolation.
	/// </summary>
	/// <param name="fTime">time</param>
	/// <param name="fStartV">source value</param>
	/// <param name="fEndV">destination value</param>
	/// <param name="fSParamV">source control value</param>
	/// <param name="fEParamV">destination control value</param>
	/// <returns>interpolate value</returns>
	public static float Hermite( float fTime, float fStartV, float fEndV, float fSParamV, float fEParamV )
	{
		var time1 = fTime;
		if ( time1 > 1.0f ) time1 = 1.0f;
		if ( time1 < 0.0f ) time1 = 0.0f;

		var v = fTime;
		var v2 = v  * v;
		var v3 = v2 * v;
		// Control values are absolute, and each is turned into a tangent by subtracting its
		// endpoint. v = 0 gives fStartV and v = 1 gives fEndV.
		var f = ( 2.0f * v3 - 3.0f * v2 + 1 ) * fStartV + (-2.0f * v3 + 3.0f * v2 ) * fEndV
			+ ( v3 - 2.0f * v2 + v ) * ( fSParamV - fStartV ) + ( v3 - v2 ) * ( fEParamV - fEndV );
		return f;
	}

	public static int Hermite( float fTime, int fStartV, int fEndV, float fSParamV, float fEParamV )
	{
		return (int)Hermite( fTime, (float)fStartV, (float)fEndV, fSParamV, fEParamV );
	}

	/// <summary>
	/// Calculate Bezier intarpolation.
	/// </summary>
	/// <param name="fTime">time</param>
	/// <param name="fStartT">time of source</param>
	/// <param name="fStartV">value of source</param>
	/// <param name="fEndT">time of destination</param>
	/// <param name="fEndV">value of destination</param>
	/// <param name="fSParamT">time of source control point</param>
	/// <param name="fSParamV">value of source control point</param>
	/// <param name="fEParamT">time of destination control point</param>
	/// <param name="fEParamV">value of destination control point</param>
	/// <returns>interpolate value</returns>
	public static float Bezier( float fTime, float fStartT, float fStartV, float fEndT, float fEndV,
	                           float fSParamT, float fSParamV, float fEParamT, float fEParamV )
	{
		var time1 = fTime;
		if ( time1 > 1.0f ) time1 = 1.0f;
		if ( time1 < 0.0f ) time1 = 0.0f;

		// time from linear
		var linearT = ( fEndT - fStartT ) * fTime + fStartT;
		var result = fEndV;
		// Bisection for the curve parameter t whose time coordinate equals linearT. This assumes
		// time grows with t.
		var t = 0.5f;
		var d = 0.5f;
		{
			const int counter = 8;	// times of trial
			float g, g2, g3;
			for ( var i = 0; i < counter; i++ )
			{
				g = 1.0f - t;
				g2 = g * g;
				g3 = g2 * g;
				var s = g3 * fStartT + ( 3 * g2 * t ) * ( fSParamT + fStartT )
					+ ( 3 * g * t * t ) * ( fEParamT + fEndT ) + t * t * t * fEndT;
				// d is halved before use, so steps run 0.25, 0.125 and so on. After 8 trials t is
				// within about 0.002.
				d /= 2.0f;
				if ( s > linearT ) t -= d;
				else t += d;
			}
		}

		float g1, g12, g13;
		g1 = 1.0f - t;
		g12 = g1 * g1;
		g13 = g12 * g1;
		result = g13 * fStartV + ( 3 * g12 * t ) * ( fSParamV + fStartV )
			+ ( 3 * g1 * t * t ) * ( fEParamV + fEndV ) + t * t * t * fEndV;

		return result;
	}

	public static float Interpolate<T>( SsCurveParams curve, float time, T startValue, T endValue,
	                           int startTime, int endTime )
	{
		switch ( curve.Type )
		{
		case SsInterpolationType.Linear:
			// Values go through Convert.ToSingle, so T must be a convertible numeric type.
			return Linear(time, System.Convert.ToSingle(startValue), System.Convert.ToSingle(endValue) );

		case SsInterpolationType.Hermite:
			return Hermite( time, System.Convert.ToSingle( startValue ), System.Convert.ToSingle( endValue ),
			               curve.StartV, curve.EndV );

		// Bezier takes the integer key times as its time axis, while Linear and Hermite use only
		// the normalized time.
		case SsInterpolationType.Bezier:
			return Bezier( time, startTime, System.Convert.ToSingle( startValue ),
			              endTime, System.Convert.ToSingle( endValue ),
			              curve.StartT, curve.StartV, curve.EndT, curve.EndV );
		// An unknown curve type holds the start value.
		default:
			return System.Convert.ToSingle( startValue );
		}
	}

	public static int Interpolate( SsCurveParams curve, float time, int startValue, int endValue,
		                               int startTime, int endTime )
	{
		return (int)Interpolate(curve, time,
		                 (float)startValue, (float)endValue, startTime, endTime );
	}

	public static object InterpolateKeyValue( SsKeyFrameInterface prevKey, SsKeyFrameInterface nextKey, int time )
	{
		// A key with no curve holds its value until the next key.
		if ( prevKey.Curve.IsNone )
		{
			return prevKey.ObjectValue;
		}

		var startTime = prevKey.Time;
		var endTime = nextKey.Time;

		var ftime = 0.0f;
		// When key times are equal the fraction stays 0, avoiding a divide by zero. Keys at 10 and
		// 20 with time 15 give 0.5.
		if ( startTime < endTime )
		{
			ftime = (float)( time - startTime ) / (float)( endTime - startTime );
		}

		// Values implementing SsInterpolatable interpolate themselves. All others take the numeric
		// path.
		var interpolatable = prevKey.ObjectValue as SsInterpolatable;
		if ( interpolatable == null )
		{
			return Interpolate(prevKey.Curve, ftime,
			            prevKey.ObjectValue, nextKey.ObjectValue, startTime, endTime );
		}
		return interpolatable.GetInterpolated( prevKey.Curve, ftime,
		                                      (SsInterpolatable)prevKey.ObjectValue, (SsInterpolatable)nextKey.ObjectValue,
		                                      startTime, endTime );
	}
	#endregion

}
