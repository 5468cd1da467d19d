/*
 * Checks that raising the speed limit over and over stops at 220, and that ResetGameData puts back
 * the starting speed and clears score, coins, boost and the active track.
 */
using Xunit;

public class GameControlTests
{
    [Fact]
    public void SpeedLimitsStopAtTheTopAndResetRestoresTheRun()
    {
        GameControl.ResetGameData();
        float start = GameControl.Speed;
        Assert.InRange(start, 100, 160);
        for (int i = 0; i < 100; i++)
            GameControl.SetSpeedLimits(5);
        Assert.Equal(220, GameControl.Speed);
        GameControl.GetInstance().AddScore();
        GameControl.GetInstance().AddCoins(7);
        Assert.Equal(1, GameControl.score);
        Assert.Equal(7, GameControl.coins);
        GameControl.isBoosted = true;
        GameControl.ActiveTrack = "HighwayTile2";
        GameControl.ResetGameData();
        // Speed must come back to the value read after the first reset, not to 220.
        Assert.Equal((start, 0, 0, false, "HighwayTile1"), (GameControl.Speed, GameControl.score, GameControl.coins, GameControl.isBoosted, GameControl.ActiveTrack));
    }
}
