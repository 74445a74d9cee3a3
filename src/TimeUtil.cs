/*
 * Returns whole seconds elapsed since the Unix epoch in UTC, cast to int.
 */
using System;

public static class TimeUtil
{
	public static int GetUnixTimeStamp()
	{
		return (Int32) (DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;
	}
}
