/*
 * Helpers that assign through a ref only when the new value differs from the current one, and
 * return whether an assignment happened, so callers can skip work on repeated identical values.
 */
using System;
using UnityEngine;

internal static class SetPropertyUtilityExt
{
	public static bool SetColor(ref Color currentValue, Color newValue)		    {			        if (currentValue.r == newValue.r &&				            currentValue.g == newValue.g &&				            currentValue.b == newValue.b &&				            currentValue.a == newValue.a)			            return false;			        currentValue = newValue;			        return true;		    }

	public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct		    {			        if (currentValue.Equals(newValue))			            return false;			        currentValue = newValue;			        return true;		    }

	/// <summary>
	/// Two nulls count as equal; null replaced by non-null is assigned.
	/// </summary>
	public static bool SetClass<T>(ref T currentValue, T newValue) where T : class		    {			        if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))			            return false;			        currentValue = newValue;			        return true;		    }
}
