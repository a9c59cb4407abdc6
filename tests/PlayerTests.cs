/*
 * Checks the player's walking, staff aim, spell casting, rune choice, regeneration, death, pause
 * and the rune cheat keys. The tests step typed input and read the player's components and UI
 * objects found by name. Level tests begin in LevelBlue after Play's seeded first frame, while the
 * walking and cheat tests start MainMenu directly.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void WalkingMovesAtSpeedFacesTheWayAndIdlesAfterASecond()
    {
        Program.Begin("MainMenu");
        Animator anim = Player.GetComponent<Animator>();
        SpriteRenderer staff = Named<SpriteRenderer>("Staff");
        // Each key is pressed for 25 frames after 60 still ones, and each press moves one unit.
        // This traces (−1, 0), (−1, 1), (0, 1) and back to (0, 0). Facing left from A lasts
        // through W, and D turns the player right through S.
        string[] keys = { "A", "W", "D", "S" };
        Vector2[] reached = { new Vector2(-1, 0), new Vector2(-1, 1), new Vector2(0, 1), new Vector2(0, 0) };
        for (int i = 0; i < keys.Length; i++)
        {
            Step("60");
            Assert.True(anim.GetBool("idle"));
            Step("25 " + keys[i]);
            Assert.False(anim.GetBool("idle"));
            Near(reached[i].x, reached[i].y, Player.transform.position);
            bool left = i < 2;
            Assert.Equal(left, Player.GetComponent<SpriteRenderer>().flipX);
            Assert.Equal(left, staff.flipX);
            // Facing left puts the staff and its glow behind the player at sorting order −1, and
            // facing right puts them in front at 1.
            Assert.Equal(left ? -1 : 1, staff.sortingOrder);
            Assert.Equal(left ? -1 : 1, Named<ParticleSystemRenderer>("Staff Glow").sortingOrder);
        }
        // Forty-five still frames are not enough for the idle flag, yet the animator's speed is 0
        // until a key moves the player again.
        Step("45");
        Assert.False(anim.GetBool("idle"));
        Assert.Equal(0, anim.speed);
        Step("1 W");
        Assert.Equal(1, anim.speed);
    }

    [Fact]
    public void StaffAimsAtTheCursorAndAClickCastsTheSpell()
    {
        Level("LevelBlue");
        // With the step's 0,5 token the staff's z angle must be 30. Facing left mirrors it to 330,
        // and facing right restores 30.
        Step("1 Alpha1 0,5");
        Assert.Equal(30, Named<Transform>("Staff").rotation.eulerAngles.z, 1);
        Step("1 A");
        Assert.Equal(330, Named<Transform>("Staff").rotation.eulerAngles.z, 1);
        Step("1 D");
        Assert.Equal(30, Named<Transform>("Staff").rotation.eulerAngles.z, 1);

        // A Fireball costs 10 mana, and one frame of regeneration adds 0.1, which gives 90.1. The
        // spell appears at the player's x and y 0.2, and the cast sound plays on the second
        // AudioSource. The staff glow stays off until 25 frames later.
        Step("1 Mouse0");
        Assert.Equal(90.1f, Player.currentMana, 2);
        Step("1");
        Near(Player.transform.position.x, 0.2f, Find<SpellController>().transform.position);
        AudioSource cast = Player.GetComponents<AudioSource>()[1];
        Assert.True(cast.isPlaying);
        Assert.Equal("Fireball Sound", cast.clip.name);
        Assert.False(Named<ParticleSystemRenderer>("Staff Glow").enabled);
        Step("25");
        Assert.True(Named<ParticleSystemRenderer>("Staff Glow").enabled);
    }

    [Fact]
    public void AClickCastsNothingWithoutASpellManaOrCooldown()
    {
        Level("LevelBlue");
        // With no rune chosen, the click casts nothing. With 5 mana, below the Fireball's cost of
        // 10, nothing is cast either, and mana only regenerates to 5.1.
        Step("1 Mouse0 0,5");
        Assert.Null(Find<SpellController>());
        Step("1 Alpha1");
        Player.currentMana = 5;
        Step("1 Mouse0");
        Assert.Null(Find<SpellController>());
        Assert.Equal(5.1f, Player.currentMana, 2);
        Assert.False(Player.GetComponents<AudioSource>()[1].isPlaying);

        Player.currentMana = 100;
        // Clicks on two frames in a row cast once, because the cooldown blocks the second. After
        // 24 more frames, a click casts again.
        Step("1 Mouse0");
        Step("1 Mouse0");
        Assert.Single(All<SpellController>());
        Step("24");
        Step("1 Mouse0");
        Assert.Equal(2, All<SpellController>().Length);
    }

    [Fact]
    public void RunesChooseTheMatchingSpellAndKeepTheLastOnNoMatch()
    {
        Level("LevelBlue");
        // Rune 2 alone highlights its border yellow and shows Frost Nova at cost 25. Adding rune 1
        // matches no spell, so Frost Nova stays shown.
        Step("1 Alpha2");
        Assert.Equal(Color.yellow, Named<Image>("Rune Border 2").color);
        Spell frost = World.spellLibrary[1];
        Assert.Equal("Frost Nova", Named<TextMeshProUGUI>("Spell Name").text);
        Assert.Equal("25", Named<TextMeshProUGUI>("Cost").text);
        Assert.Equal(frost.description, Named<TextMeshProUGUI>("Spell Description").text);
        Assert.Equal(frost.spellColor, Named<Image>("Spell").color);
        Step("1 Alpha1");
        Assert.Equal("Frost Nova", Named<TextMeshProUGUI>("Spell Name").text);
        // R clears the selection. Pressing rune 3 twice turns its border black again, and rune 1
        // alone then gives Fireball, whose cast leaves 90.1 mana.
        Step("1 R");
        Assert.Equal(Color.black, Named<Image>("Rune Border 2").color);
        Step("1 Alpha3");
        Assert.Equal("Stone Skin", Named<TextMeshProUGUI>("Spell Name").text);
        Step("1 Alpha3");
        Assert.Equal(Color.black, Named<Image>("Rune Border 3").color);
        Step("1 Alpha1");
        Assert.Equal("Fireball", Named<TextMeshProUGUI>("Spell Name").text);
        Step("1 Mouse0");
        Assert.Equal(90.1f, Player.currentMana, 2);
    }

    [Fact]
    public void StatsRegenerateToTheirBaseAndTheBarsShowThem()
    {
        Level("LevelBlue");
        Player.currentHealth = 50;
        Player.currentMana = 40;
        // Over 50 frames, health rises 1 from 50 and mana rises 5 from 40, which is 0.02 and 0.1 a
        // frame. After 3000 more frames both stop at their base of 100.
        Step("50");
        Assert.Equal(0.51f, Named<Image>("Health").fillAmount, 3);
        Assert.Equal("51 / 100", Named<TextMeshProUGUI>("Health Text").text);
        Assert.Equal(0.45f, Named<Image>("Mana").fillAmount, 3);
        Assert.Equal("45 / 100", Named<TextMeshProUGUI>("Mana Text").text);
        Step("3000");
        Assert.Equal(100, Player.currentHealth);
        Assert.Equal(100, Player.currentMana);
    }

    [Fact]
    public void DeathPausesAndItsPanelLeadsToTheMainMenu()
    {
        Level("LevelBlue");
        Assert.Equal(0, Named<Image>("YouDiedPanel").color.a);
        // Zero health pauses the game. A click before the death panel's text shows leaves the step
        // in LevelBlue. After 110 frames the panel is opaque, and a click leads to MainMenu.
        Player.currentHealth = 0;
        Step("1");
        Assert.True(World.pauseGame);
        Assert.DoesNotContain("You died", Step("1"));
        Assert.StartsWith("LevelBlue", Step("click:Button"));
        Assert.Contains("You died", Step("110"));
        Assert.Equal(1, Named<Image>("YouDiedPanel").color.a, 1);
        Assert.StartsWith("MainMenu", Step("click:Button"));
    }

    [Fact]
    public void PauseFreezesPlayerEnemiesBossMissilesAndCloudTimer()
    {
        Level("LevelBlue");
        BossController boss = Find<BossController>();
        // The started boss, forced to attack, leaves one missile. After death and 111 frames, 100
        // frames with D held must not change the step's text, the missile or the boss.
        boss.StartBoss();
        Step("1");
        boss.bossState = BossController.BossState.attacking;
        Step("1");
        Player.currentHealth = 0;
        Step("110");
        string before = Step("1");
        MissileController missile = Find<MissileController>();
        Vector3 missileAt = missile.transform.position;
        Vector3 bossAt = boss.transform.position;
        Assert.Equal(before, Step("100 D"));
        Assert.Single(All<MissileController>());
        Assert.Equal(missileAt, missile.transform.position);
        Assert.Equal(bossAt, boss.transform.position);

        // In LevelPurple, once death pauses the game, 500 more frames still leave exactly one
        // cloud.
        Level("LevelPurple");
        Find<BossController>().StartBoss();
        Step("1");
        Player.currentHealth = 0;
        Step("1");
        Step("500");
        Assert.Single(All<PoisonousCloud>());
    }

    [Fact]
    public void ShiftQGivesAllRunesAndShiftWTakesThem()
    {
        Program.Begin("MainMenu");
        // Shift with Q sets all three _DONE keys to 1, and Shift with W sets them back to 0.
        Step("1 LeftShift Q");
        Assert.Equal(3, RunesWon());
        Step("1 LeftShift W");
        Assert.Equal(0, RunesWon());
    }
}
