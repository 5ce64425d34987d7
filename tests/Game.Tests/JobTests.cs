/*
 * Plays the level through Host.Play with typed input lines and checks the results: object
 * positions found by name, HUD text and fill amounts, and console output captured in a
 * StringWriter. The constructor sets up each test by redirecting the console, resetting the engine
 * and starting the level. The rest of the setup is shared through helpers that look objects up by
 * name among all Transforms, so most tests only chain input lines and then assert.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of ../shared/JOBS.md, then the rules they rest on; each plays the example's level "Map" by typed
/// input lines, as a player would.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Holds everything written to the console, because sounds and enemy spotting are checked only
    /// through the printed text.
    /// </summary>
    private readonly StringWriter printed = new();

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from a reset engine and a
    /// freshly started level, and console output is captured from this point.
    /// </summary>
    public JobTests()
    {
        Console.SetOut(printed);
        Engine.Reset();
        Level.Start();
    }

    private static string Play(string line) => Host.Play(line);

    /// <summary>
    /// Searches every Transform that Engine.All returns, so child objects are found too. It gives
    /// null when nothing matches, and the first match when names repeat.
    /// </summary>
    private static GameObject Find(string name) => Engine.All<Transform>().FirstOrDefault(t => t.name == name)?.gameObject;

    private static Vector3 At(string name) => Find(name).transform.position;

    /// <summary>
    /// The player's health is reached through the weapon holder's static instance, used as
    /// IDamageable.
    /// </summary>
    private static IDamageable Player => PlayerWeapoon.Instance;

    [Fact]
    public void WalkAndJump()
    {
        Play("StartGame 10x Horizontal=-1");
        Assert.True(At("Player").x < -1.5f);
        Play("Jump");
        Play("10x");
        Assert.True(At("Player").y > 2);
        Rigidbody2D body = Find("Player").GetComponent<Rigidbody2D>();
        float rising = body.velocity.y;
        // A second Jump while airborne must not add speed, so gravity keeps lowering the vertical
        // velocity below the value read after the first jump.
        Play("Jump");
        Assert.True(body.velocity.y < rising);
        Play("100x");
        Assert.Equal(1, At("Player").y, 3);
    }

    [Fact]
    public void PauseMenu()
    {
        // Before StartGame the menu is shown, so holding right leaves the player at x = 0.
        Play("10x Horizontal=1");
        Assert.Equal(0, At("Player").x, 3);
        Assert.True(Level.menuPanel.activeSelf);
        Play("StartGame 5x Horizontal=1");
        Assert.False(Level.menuPanel.activeSelf);
        Assert.True(At("Player").x > 0.5f);
        // Cancel reopens the menu, which freezes the player: x stays the same, to one decimal,
        // through the next ten steps of holding right.
        Play("Cancel");
        float x = At("Player").x;
        Play("10x Horizontal=1");
        Assert.True(Level.menuPanel.activeSelf);
        Assert.Equal(At("Player").x, x, 1);
        Play("Settings");
        Assert.True(Level.settings.activeSelf);
        Play("Settings");
        Assert.False(Level.settings.activeSelf);
        Play("ExitGame");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void DifficultyIsSavedAndRestored()
    {
        // The difficulty is stored in PlayerPrefs, and after "m" reloads the scene the slider
        // reads it back.
        Play("Difficult=2");
        Assert.Equal(2, PlayerPrefs.GetInt("Difficult"));
        Play("m");
        Assert.Equal(2, Level.difficulty.value);
        Play("StartGame 8x Horizontal=1");
        Assert.Equal("10/20", Level.ammo.text);
        // At difficulty 2 a 10-point hit takes a fifth of the bar. HealthHealCapAndDeath loses
        // half the bar to 50 points, so the same hit there would take only a tenth.
        Player.TakeDamage(10);
        Assert.Equal(0.8f, Level.hp.fillAmount, 3);
    }

    [Fact]
    public void StartSoundPlaysAtTheSliderVolume()
    {
        // No start sound is printed through 49 steps, and the next line prints it at the slider's
        // 0.5 volume.
        Play("Volume=0.5 49x");
        Assert.DoesNotContain("sound:", printed.ToString());
        Play("");
        Assert.Contains("sound: небудет (volume 0.5)", printed.ToString());
    }

    [Fact]
    public void AimAndFire()
    {
        Play("StartGame 8x Horizontal=1 Mouse=20,594");
        Assert.Equal("10/0", Level.ammo.text);
        Assert.True(Find("Arm").transform.forward.x < -0.99f);
        Assert.True(Find("Weapoon2(Clone)").transform.right.x < -0.99f);
        Play("Fire1");
        Assert.Equal("9/0", Level.ammo.text);
        Assert.Equal(12.1f, Find("Tracer(Clone)").transform.localScale.x, 2);
        Assert.NotNull(Find("Blood(Clone)"));
        // A hit that does not kill turns the enemy to the Persecution state.
        Assert.Equal(Enums.States.Persecution, Find("Enemy").GetComponent<Enemy>().State);
        Play("11x Fire1");
        Assert.Equal("8/0", Level.ammo.text);
    }

    [Fact]
    public void ReloadTakesNoMoreThanTheStash()
    {
        Play("StartGame 15x Horizontal=1 Mouse=1900,594");
        Assert.Equal("10/10", Level.ammo.text);
        Play("Fire1");
        Play("10x");
        // Reloading fills the magazine from the stash, so 9/10 becomes 10/9.
        Play("r 60x");
        Assert.Equal("10/9", Level.ammo.text);
        Play("115x Fire1");
        Play("60x");
        // The final 9/0 shows a reload that could add only nine rounds because the stash held
        // nine.
        Assert.Equal("9/0", Level.ammo.text);
    }

    [Fact]
    public void SwitchWeaponsWraps()
    {
        Play("StartGame 25x Horizontal=1 Mouse=1900,594");
        Assert.NotNull(Find("Weapoon4(Clone)"));
        Play("Fire1");
        Assert.Equal("1/0", Level.ammo.text);
        Assert.Null(Find("Tracer(Clone)"));
        // Scrolling up from the fourth weapon wraps to the first, and scrolling down wraps back to
        // the fourth.
        Play("Scroll=1");
        Assert.NotNull(Find("Weapoon1(Clone)"));
        Assert.Null(Find("Weapoon4(Clone)"));
        Play("Scroll=-1");
        Assert.NotNull(Find("Weapoon4(Clone)"));
        Play("2");
        Assert.NotNull(Find("Weapoon2(Clone)"));
        Play("3");
        Assert.NotNull(Find("Weapoon2(Clone)"));
    }

    [Fact]
    public void PickUpWeapons()
    {
        Play("StartGame 8x Horizontal=1");
        Assert.Equal("10/0", Level.ammo.text);
        Assert.NotNull(Find("Weapoon2(Clone)"));
        Play("7x Horizontal=1");
        // Walking over the Gun pickup adds its rounds to the stash and removes the pickup.
        Assert.Equal("10/10", Level.ammo.text);
        Assert.Null(Find("Gun"));
    }

    [Fact]
    public void StashIsCappedAt300()
    {
        Weapoon gun = Find("Gun").GetComponent<Weapoon>();
        gun.Ammo = 200;
        for (int i = 0; i < 3; i++)
        {
            // Three pickups of 200 rounds would add 600, but the stash stops at 300 while the
            // first count shows 200.
            PlayerWeapoon.Instance.AddWeapoon(gun);
        }
        Assert.Equal("200/300", Level.ammo.text);
    }

    [Fact]
    public void HealthHealCapAndDeath()
    {
        Player.TakeDamage(50);
        Assert.Equal(0.5f, Level.hp.fillAmount, 3);
        Play("StartGame 30x Horizontal=1");
        // Walking right from the start raises the bar from 0.5 to 0.8.
        Assert.Equal(0.8f, Level.hp.fillAmount, 3);
        PlayerWeapoon.Instance.Heal(50);
        // Healing 50 from 0.8 stops at a full bar instead of reaching 1.3.
        Assert.Equal(1, Level.hp.fillAmount, 3);
        GameObject player = Find("Player");
        Player.TakeDamage(100);
        Play("");
        // A destroyed object converts to false, so one line after the lethal hit the old player is
        // gone, the bar reads full again and the menu is shown.
        Assert.False(player);
        Assert.Equal(1, Level.hp.fillAmount, 3);
        Assert.True(Level.menuPanel.activeSelf);
    }

    [Fact]
    public void EnemyPatrols()
    {
        Play("150x");
        Assert.InRange(At("Enemy").x, -10.2f, -9.7f);
        Play("90x");
        Assert.InRange(At("Enemy").x, -10.2f, -9.7f);
        Play("300x");
        Assert.InRange(At("Enemy").x, -14.3f, -13.8f);
    }

    [Fact]
    public void EnemySpotsShootsAndReloads()
    {
        Play("StartGame 20x Horizontal=-1");
        Play("Jump Horizontal=-1");
        Play("25x Horizontal=-1");
        Play("100x");
        Assert.Contains("Spot Player", printed.ToString());
        // Each printed "sound: Fire" counts as one enemy shot, and each shot costs 0.05 of the
        // bar, so three shots leave 0.85.
        int hits = printed.ToString().Split("sound: Fire").Length - 1;
        Assert.True(hits > 0);
        Assert.Equal(1 - hits * 0.05f, Level.hp.fillAmount, 3);
        Play("300x");
        Assert.True(Level.hp.fillAmount < 0.7f);
    }

    [Fact]
    public void EnemyDiesAndDropsItsGun()
    {
        Play("StartGame 8x Horizontal=1 Mouse=20,594");
        Play("12x Fire1");
        Assert.Null(Find("Enemy"));
        GameObject gun = Find("EnemyGun");
        // The dead enemy's gun is unparented and stays in the scene, and picking it up shows 5/0.
        Assert.Null(gun.transform.parent);
        Play("Jump Horizontal=-1");
        Play("60x Horizontal=-1");
        Play("30x");
        Assert.Equal("5/0", Level.ammo.text);
        Play("Mouse=960,1000 Fire1");
        Assert.NotNull(Find("Bullet(Clone)"));
        Play("240x");
        // The bullet still exists after 240 lines and is gone 15 lines later, so its lifetime ends
        // between the two checks.
        Assert.NotNull(Find("Bullet(Clone)"));
        Play("15x");
        Assert.Null(Find("Bullet(Clone)"));
    }

    [Fact]
    public void BarrelBreaksOnTheThirdHit()
    {
        Play("StartGame Mouse=20,594 Fire1");
        Play("20x");
        Play("Fire1");
        Play("20x");
        Assert.NotNull(Find("Barrel"));
        Play("Fire1");
        // The first two hits leave the barrel standing, and the third destroys it and prints its
        // break sound.
        Assert.Null(Find("Barrel"));
        Assert.Contains("sound: BarrelBreak", printed.ToString());
        Assert.Equal("1/0", Level.ammo.text);
    }

    [Fact]
    public void TriggerEventsFireOnce()
    {
        // This flag is static and keeps its value between tests, so it is cleared before the walk
        // sets it again.
        PlayerWeapoon.CanFinishGame = false;
        Play("StartGame 45x Horizontal=1");
        Assert.True(PlayerWeapoon.CanFinishGame);
        Assert.Null(Find("HealEvent"));
        Assert.Null(Find("FinishEvent"));
        Assert.Null(Find("BroomEvent"));
        Assert.NotNull(Find("Broom"));
    }

    [Fact]
    public void BroomNpcSwingsAndPatrols()
    {
        Play("StartGame 45x Horizontal=1");
        Transform gavnuki = Find("Gavnuki").transform;
        // The z part of the local rotation quaternion is sampled, so a change in it shows the
        // broom has swung.
        float swing = Find("Broom").transform.localRotation.z;
        Play("150x");
        Assert.NotEqual(swing, Find("Broom").transform.localRotation.z);
        Assert.InRange(gavnuki.position.x, 13.8f, 14.3f);
        Play("150x");
        // After turning, the NPC faces -x and walks back past x = 13.
        Assert.True(gavnuki.right.x < -0.99f);
        Assert.True(gavnuki.position.x < 13);
    }

    [Fact]
    public void EffectsEnd()
    {
        Play("StartGame 8x Horizontal=1 Mouse=20,594");
        Play("Fire1");
        Assert.NotNull(Find("Tracer(Clone)"));
        Play("");
        Assert.Null(Find("Tracer(Clone)"));
        Assert.Contains("sound: Blood", printed.ToString());
        Play("20x");
        Assert.NotNull(Find("Blood(Clone)"));
        Play("10x");
        Assert.Null(Find("Blood(Clone)"));
        // The expected height is worked out from the same clock as the bobber: at Time.time = 1.5
        // it is 4 + sin 1.5 ≈ 5.0.
        Assert.Equal(4 + Mathf.Sin(Time.time), At("Bobber").y, 3);
        Assert.Equal(At("Player").x, Level.snow.shape.position.x, 3);
        // The snow speed cycles every 3 seconds from 0.5 toward 2.0. At Time.time % 3 = 1.5 it is
        // 0.5 + 1.5 × 0.5 = 1.25.
        Assert.Equal(0.5f + 1.5f * (Time.time % 3) / 3, Level.snow.main.simulationSpeed, 1);
    }

    [Fact]
    public void SceneKeys()
    {
        GameObject first = Find("MenuOpen");
        GameObject player = Find("Player");
        Play("m");
        // "m" reloads the scene: the old MenuOpen object survives while the old player is
        // destroyed and a new Player appears.
        Assert.True(first);
        Assert.False(player);
        Assert.NotNull(Find("Player"));
        // Escape switches to the Menu scene, where neither object remains.
        Play("escape");
        Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Null(Find("MenuOpen"));
        Assert.Null(Find("Player"));
    }
}
