/*
 * Drives the game's HUD through Play's helpers and checks what a frame records: GUI labels and
 * texture names, GameControl's static run data, the camera settings and the prefs file. Touch
 * replaces the input with one touch and runs a frame, Charges adds coin pickups, and Scene.Run
 * advances time so boosts drain, popups fade and the end of a run plays out.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class GameGUITests
{
    /// <summary>
    /// The game reads touches during a frame, so a frame of 1/60 s is run right after the touch is
    /// set.
    /// </summary>
    static void Touch(TouchPhase phase, float x, float y)
    {
        Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
        Play.Frame();
    }

    /// <summary>
    /// Each call is one pickup; as the multiplier test shows, 12 pickups read "2x" and 13 read
    /// "3x", that is 13 / 6 rounded up.
    /// </summary>
    static void Charges(int count)
    {
        for (int i = 0; i < count; i++)
            Scene.Gui.AddDollars(4);
    }

    [Fact]
    public void TouchingTheBoostHudBoostsAndAnyEndedTouchStops()
    {
        Play.Stand();
        Touch(TouchPhase.Stationary, 100, 100);
        Assert.False(GameControl.isBoosted);
        // On the 1280 × 720 screen a touch at (1100, 200) lands on the boost HUD and one at (100,
        // 100) does not; an ended touch anywhere stops the boost.
        Touch(TouchPhase.Stationary, 1100, 200);
        Assert.True(GameControl.isBoosted);
        Touch(TouchPhase.Ended, 100, 100);
        Assert.False(GameControl.isBoosted);
    }

    [Fact]
    public void ACoinPickupScoresChargesTheBoostAndPopsUp()
    {
        Play.Stand();
        Scene.Gui.AddDollars(15);
        Scene.Gui.AddDollars(3);
        Play.Frame();
        // Two pickups give score 2 and 15 + 3 = 18 coins.
        Assert.Equal((2, 18), (GameControl.score, GameControl.coins));
        Assert.Equal(1, Play.Drawn("BoostDot1"));
        Assert.Contains("1x", GUI.labels);
        Assert.Contains("+3$", GUI.labels);
        Assert.Same(Scene.Gui.PickCoinAudio, GameObject.Find("Camera").GetComponent<AudioSource>().lastPlayed);
    }

    [Fact]
    public void TheMultiplierCountsGroupsOfSixRoundedUp()
    {
        Play.Stand();
        Charges(12);
        Play.Frame();
        Assert.Contains("2x", GUI.labels);
        Charges(1);
        Play.Frame();
        Assert.Contains("3x", GUI.labels);
        GameControl.isBoosted = true;
        // With 13 charges, 51 boosted frames use one up, leaving 12, which reads "2x".
        Scene.Run(51 / 60f);
        Assert.Contains("2x", GUI.labels);
    }

    [Fact]
    public void ThePopupRisesAndFadesAndAMilestoneScorePaysABonusOnce()
    {
        Play.Stand();
        // One more pickup takes the score from 19 to 20, which pays "Bonus 10$": coins become 5 +
        // 10 = 15 and stay there once the bonus is gone.
        GameControl.score = 19;
        Scene.Gui.AddDollars(5);
        Scene.Run(0.5f);
        Assert.Contains("+5$", GUI.labels);
        // 0.45 × 720 = 324 pixels; after half a second the popup's rect sits above that.
        Assert.True(Play.Get<LTRect>(Scene.Gui, "DollarRect2").rect.y < 0.45f * Screen.height);
        Scene.Run(0.55f);
        Assert.Contains("Bonus 10$", GUI.labels);
        Assert.Equal(15, GameControl.coins);
        Scene.Run(1.5f);
        Assert.DoesNotContain("Bonus 10$", GUI.labels);
        Assert.Equal(15, GameControl.coins);
    }

    [Fact]
    public void BoostingRaisesTheLimitDrainsADotEachFiftyCallsAndRefills()
    {
        Play.Stand();
        Charges(1);
        GameControl.isBoosted = true;
        Scene.Run(50 / 60f);
        // Stand left the limit at 0, so 25 is the limit boosting gives; one charge lasts no more
        // than 50 boosted frames.
        Assert.Equal(25f, GameControl.Speed);
        Assert.Equal(0, Play.Drawn("BoostDot1"));
        Scene.Run(0.5f);
        Assert.Equal(25f, GameControl.Speed);
        Assert.Contains("0x", GUI.labels);
        Charges(7);
        Play.Frame();
        // While boosting is still on, the seven new charges draw no dot; after 19 more frames six
        // dots show.
        Assert.Equal(0, Play.Drawn("BoostDot1"));
        Scene.Run(19 / 60f);
        Assert.Equal(6, Play.Drawn("BoostDot1"));
        Play.Frame();
        Assert.Contains("1x", GUI.labels);
        // The speed label is the bike's speed, cut to a whole number, followed by " Km/h".
        Assert.Contains((int)Scene.Bike.GetComponent<Rigidbody>().velocity.magnitude + " Km/h", GUI.labels);
    }

    [Fact]
    public void AfterTheCrashTheRunEndsKeepingTheBestScoreAndAddingTheCoins()
    {
        Play.Stand();
        // The run starts with 100 saved coins and a best score of 1; its two pickups make score 2
        // and 20 coins, so the totals become 120 and 2.
        PlayerPrefs.SetInt(GameControl.COINS_KEY, 100);
        PlayerPrefs.SetInt(GameControl.BEST_SCORE_KEY, 1);
        Scene.Gui.AddDollars(15);
        Scene.Gui.AddDollars(5);
        Play.Crash();
        Scene.Run(1);
        // One second after the crash the totals are not shown yet; by four seconds time is halved,
        // audio paused and the speed label gone.
        Assert.Equal("", Scene.Gui.LF_TotalCoin.text);
        Scene.Run(3);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.True(AudioListener.pause);
        Assert.DoesNotContain(GUI.labels, l => l.EndsWith("Km/h"));
        Assert.Equal(("2", "120"), (Scene.Gui.LFCurrCoin.text, Scene.Gui.LF_TotalCoin.text));
        // The prefs file holds exactly these three lines in this order.
        Assert.Equal(new[] { "TotalCoins=120", "BestScore=2", "isLevelFailed=1" }, File.ReadAllLines(Play.PrefsPath));
    }

    [Fact]
    public void AStillMovingRagdollEndsTheRunAfterTenSecondsAndALowerScoreKeepsTheBest()
    {
        Play.Build();
        Scene.Run(5);
        PlayerPrefs.SetInt(GameControl.BEST_SCORE_KEY, 5);
        // With no drag the ragdoll keeps moving, so the run ends only at the ten-second limit:
        // still full-speed time at 9.5 s, halved at 10.5 s.
        Play.Get<GameObject>(Play.Bike, "Ragdoll").GetComponentsInChildren(typeof(Rigidbody))[0].rigidbody.drag = 0;
        Play.Crash();
        Scene.Run(9.5f);
        Assert.Equal(1f, Time.timeScale);
        Scene.Run(1);
        Assert.Equal(0.5f, Time.timeScale);
        // The run's score is lower than 5, so the saved best is kept.
        Assert.Equal(5, PlayerPrefs.GetInt(GameControl.BEST_SCORE_KEY));
    }

    [Fact]
    public void TheCameraButtonTogglesACloseViewThatTheCameraFollows()
    {
        Play.Stand();
        CameraSmoothFollow camera = GameObject.Find("Camera").GetComponent<CameraSmoothFollow>();
        Scene.Gui.CameraBtn();
        // The close view sets height 3.5, distance -0.5 and TransformPosZ 50; pressing again
        // restores 5, 10 and 0, and a crashed run ignores the button.
        Assert.Equal((3.5f, -0.5f, 50f), (camera.height, camera.distance, camera.TransformPosZ));
        Scene.Run(3);
        Assert.Equal(3.5f, camera.transform.position.y - Scene.Bike.transform.position.y, 1);
        Scene.Gui.CameraBtn();
        Assert.Equal((5f, 10f, 0f), (camera.height, camera.distance, camera.TransformPosZ));
        GameControl.GetInstance().isCrashed = true;
        Scene.Gui.CameraBtn();
        Assert.Equal(5f, camera.height);

        Play.Stand("HarleyVRodDef");
        Scene.Gui.CameraBtn();
        // The HarleyVRodDef bike uses its own close view of 3.2 and -0.1.
        Assert.Equal((3.2f, -0.1f), (GameObject.Find("Camera").GetComponent<CameraSmoothFollow>().height, GameObject.Find("Camera").GetComponent<CameraSmoothFollow>().distance));
    }
}
