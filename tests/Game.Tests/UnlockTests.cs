/*
 * Checks that repeated level-ups to level 5 grant unlocks in a fixed order, then checks which
 * cards are unlocked afterwards.
 */
using Xunit;

public class UnlockTests : Harness
{
	[Fact]
	public void LevelUpUnlocksTheHighestLockedLevelUnlockThenTheHighLevelList()
	{
		var expected = new[] { UnlockType.IzuMode, UnlockType.Homeworld2, UnlockType.DeepSpace1, UnlockType.Homeworld1, UnlockType.FtlEvent3, UnlockType.PlayerCard11 };
		foreach (var unlock in expected)
		{
			// Each call must return the next unlock in the expected order, and Init runs after
			// each call.
			Assert.Equal(unlock, UnlockManager.UnlockTriggeredByLevelUp(5));
			UnlockManager.Init();
		}
		Assert.True(UnlockManager.IsUnlocked(CardType.Sirius));
		Assert.False(UnlockManager.IsUnlocked(CardType.AsteroidRefinery));
	}
}
