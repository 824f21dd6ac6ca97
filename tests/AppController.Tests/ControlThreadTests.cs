/*
 * Checks the private instance method ControlThread.CheckTimeRange through reflection. It is called
 * on an object built without running any constructor. Each case passes a time string and a window
 * of last and current check times, and asserts whether the time falls in that window. The cases
 * cover 12 AM and 12 PM, a window that crosses midnight, and strings that cannot be read.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using AppController;
using Xunit;

namespace AppController.Tests
{
	public class ControlThreadTests
	{
		static bool Passed(string Time, DateTime LastCheckTime, DateTime CurrentTime)
		{
			// GetUninitializedObject runs no constructor, so every field of the controller holds
			// its default value.
			object Controller = FormatterServices.GetUninitializedObject(typeof(ControlThread));
			MethodInfo CheckTimeRange = typeof(ControlThread).GetMethod("CheckTimeRange", BindingFlags.NonPublic | BindingFlags.Instance);
			// The argument order is last check time, current time, then the time string.
			return (bool)CheckTimeRange.Invoke(Controller, new object[] { LastCheckTime, CurrentTime, Time });
		}

		[Fact]
		public void TwelveAmAndPmAndOtherPmHours()
		{
			DateTime Noon = new DateTime(2026, 12, 11, 12, 0, 0);
			// A time equal to the current time passes, so the window's upper end is inclusive. 12
			// PM means noon and 12 AM means midnight.
			Assert.True(Passed("12:00:00 PM", Noon.AddSeconds(-1), Noon));
			Assert.False(Passed("12:00:00 AM", Noon.AddSeconds(-1), Noon));
			DateTime Evening = new DateTime(2026, 12, 11, 20, 5, 0);
			Assert.True(Passed("8:05:00 PM", Evening.AddSeconds(-1), Evening));
			Assert.False(Passed("8:05:00 AM", Evening.AddSeconds(-1), Evening));
			// The window 20:05:00 to 20:05:01 excludes 20:05:00, so a time equal to the last check
			// time does not pass again.
			Assert.False(Passed("8:05:00 PM", Evening, Evening.AddSeconds(1)));
		}

		[Fact]
		public void CheckHoldsAcrossMidnight()
		{
			DateTime Midnight = new DateTime(2026, 12, 11);
			Assert.True(Passed("12:00:00 AM", Midnight.AddSeconds(-1), Midnight));
			// The window runs from 23:59:58, exclusive, to 00:00:01. 11:59:59 PM and 12:00:01 AM
			// fall inside it, while 11:59:58 PM sits on the excluded end and 12:00:02 AM falls
			// after it.
			Assert.True(Passed("11:59:59 PM", Midnight.AddSeconds(-2), Midnight.AddSeconds(1)));
			Assert.True(Passed("12:00:01 AM", Midnight.AddSeconds(-2), Midnight.AddSeconds(1)));
			Assert.False(Passed("11:59:58 PM", Midnight.AddSeconds(-2), Midnight.AddSeconds(1)));
			Assert.False(Passed("12:00:02 AM", Midnight.AddSeconds(-2), Midnight.AddSeconds(1)));
		}

		[Fact]
		public void NeverAndUnreadableTimesNeverPass()
		{
			EditTime.TimeInfo Never = EditTime.ParseTimeString("Never");
			Assert.Null(Never.m_Hour);
			DateTime Now = new DateTime(2026, 12, 11, 9, 0, 0);
			Assert.False(Passed("Never", Now.AddHours(-1), Now));
			Assert.False(Passed("8 o'clock AM", Now.AddHours(-1), Now));
		}
	}
}
