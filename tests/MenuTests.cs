/*
 * Drives the menu scenes and the volume slider through typed steps. It checks which scene each
 * step leaves, what the audio sources get and what PlayerPrefs keep. Most tests start a scene
 * directly with Program.Begin, so the seed and the Golem filter of Level apply only to the volume
 * test's first part.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void AGateLoadsItsLevelOnThePlayersTouch()
    {
        Program.Begin("MainMenu");
        // Walking up, 70 frames stay in MainMenu, and 10 more reach the gate that loads
        // LevelGreen.
        Assert.StartsWith("MainMenu", Step("70 W"));
        Assert.StartsWith("LevelGreen", Step("10 W"));
    }

    [Fact]
    public void TheFinalGateOpensOnlyOnceAllThreeLevelsAreDone()
    {
        Program.Begin("MainMenu");
        // With two of the three levels done, 100 frames walking down stay in MainMenu and the
        // final gate's particles stay off.
        PlayerPrefs.SetInt("LevelBlue_DONE", 1);
        PlayerPrefs.SetInt("LevelGreen_DONE", 1);
        Assert.StartsWith("MainMenu", Step("100 S"));
        Assert.False(Named<GateController>("Gate " + Scenes.FinalLevel).particleEffect.activeSelf);

        Program.Begin("MainMenu");
        PlayerPrefs.SetInt("LevelBlue_DONE", 1);
        PlayerPrefs.SetInt("LevelGreen_DONE", 1);
        PlayerPrefs.SetInt("LevelPurple_DONE", 1);
        // Once the third level is also done, one frame turns the final gate's particles on, and
        // the same walk loads the final level.
        Step("1");
        Assert.True(Named<GateController>("Gate " + Scenes.FinalLevel).particleEffect.activeSelf);
        Assert.StartsWith(Scenes.FinalLevel, Step("100 S"));
    }

    [Fact]
    public void TheQuitGateClearsProgressAndQuits()
    {
        Program.Begin("MainMenu");
        // Shift with Q first sets all three runes. Walking up and right then reaches the quit
        // gate, which quits and leaves the rune total at 0.
        Step("1 LeftShift Q");
        Step("100 W D");
        Assert.True(Application.quit);
        Assert.Equal(0, RunesWon());
    }

    [Fact]
    public void TheSliderSetsAndSavesTheVolumeOfMusicAndEverySource()
    {
        Level("LevelBlue");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MasterVolume"));
        AudioSource boss = Find<BossController>().GetComponent<AudioSource>();
        // A slider value of 0.3 leaves the boss's source at 1 until StartBoss. After that, music
        // gets the value itself and each source gets twice the value, capped at 1: 0.3 gives 0.6,
        // and 0.8 gives 1.
        Step("1 Volume=0.3");
        Assert.Equal(1, boss.volume);
        Find<BossController>().StartBoss();
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MasterVolume"));
        Assert.Equal(0.3f, Named<AudioSource>("AudioManager").volume);
        AudioSource[] sources = Player.GetComponents<AudioSource>()
            .Concat(All<EnemyController>().Select(e => e.GetComponent<AudioSource>())).Append(boss).ToArray();
        Assert.All(sources, s => Assert.Equal(0.6f, s.volume, 3));
        Step("1 Volume=0.8");
        Assert.All(sources, s => Assert.Equal(1, s.volume));

        // A MasterVolume of 0 saved before LevelBlue's first frame must give the player's source
        // volume 0.
        Program.Begin("LevelBlue");
        PlayerPrefs.SetFloat("MasterVolume", 0);
        Step("1");
        Assert.Equal(0, Player.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void TheIntroAndCreditsSetTheAnimatorAndAnyKeyGoesToTheMainMenu()
    {
        // The Intro sets the animator's intro flag and the Credits scene leaves it clear. In both
        // scenes, one key press leads to MainMenu.
        Program.Begin("Intro");
        Step("1");
        Assert.True(Find<Animator>().GetBool("intro"));
        Assert.StartsWith("MainMenu", Step("1 Space"));
        Program.Begin("Credits");
        Assert.StartsWith("Credits", Step("1"));
        Assert.False(Find<Animator>().GetBool("intro"));
        Assert.StartsWith("MainMenu", Step("1 R"));
    }
}
