/*
 * Checks that a repeating RemainTime timer counts down by simulated engine time and, once checked
 * after expiring, reloads its full duration.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CleanLog]
public class RemainTimeTests
{
	[Fact]
	public void RepeatTimerCountsDownOnTheEngineClockAndRestartsWhenChecked()
	{
		// Resets first because the timer and the clock are reached through static calls.
		Engine.Reset();
		RemainTime.Set(RemainTime.EType.eRpeat_CheckVersion, 5);
		// Six 0.5-second steps add up to 3 seconds, leaving 5 − 3 = 2.
		Engine.RunFor(3f, 0.5f);
		Assert.Equal(2, RemainTime.Get(RemainTime.EType.eRpeat_CheckVersion));
		Assert.False(RemainTime.Check(RemainTime.EType.eRpeat_CheckVersion));
		// Another 2.5 seconds brings the total to 5.5, past the 5-second duration.
		Engine.RunFor(2.5f, 0.5f);
		Assert.True(RemainTime.Check(RemainTime.EType.eRpeat_CheckVersion));
		// A value of 5 again shows that the true Check restarted the repeat timer.
		Assert.Equal(5, RemainTime.Get(RemainTime.EType.eRpeat_CheckVersion));
	}
}
