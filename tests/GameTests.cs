/*
 * Checks that settings come from the combat data, and that an unknown key gives zero and logs an
 * error.
 */
using UnityEngine;
using Xunit;

public class GameTests {
	[Fact]
	public void SettingsComeFromTheCombatDataAndAMissingOneReadsZeroWithAnError() {
		Play.Start();

		Assert.Equal(100, Game.setting("player_hp"));
		Assert.Equal(-25, Game.setting("enemy_damaged_resolve"));
		Assert.Equal(0, Game.setting("no_such_setting"));
		Assert.Contains("Error: MISSING SETTING no_such_setting", Play.Log.ToString());
	}
}
