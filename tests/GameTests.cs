/*
 * Checks the game end to end through the same typed commands that Main reads. Run redirects the
 * console into a StringWriter, restarts at the menu with Game.Start and feeds each command, so the
 * printed text is available to assert on. Level first clicks PlayGame to reach the level scene.
 * The helpers read live state from the current scene's objects by name. Game.asset is static, so
 * its checkpoint carries from one test to the next unless a test resets it.
 */
using UnityEngine;
using Xunit;

public class GameTests
{
    static string Run(params string[] commands)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Game.Start();
        foreach (var command in commands) Game.Command(command);
        return output.ToString();
    }

    static void Level(params string[] commands) => Run(commands.Prepend("click PlayGame").ToArray());
    static GameObject Find(string name) => Game.Find(name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static Vector3 Position(string name) => Find(name).transform.position;
    static bool Shown(string name) => Get<Renderer>(name).enabled;
    static string Material(string name) => Get<Renderer>(name).material.name;
    static bool Animator(string name, string value) => Get<Animator>(name).values[value];
    static Vector3 Velocity => Get<Rigidbody>("Player").velocity;
    static float Rage => Get<UnityEngine.UI.Slider>("RageSlider").value;

    /// <summary>
    /// Dark form expects layer 10, the dark mesh shown, the light mesh hidden and SkyboxDark
    /// active. Light form expects layer 9 and the reverse.
    /// </summary>
    static void AssertForm(bool dark) =>
        Assert.Equal((dark ? 10 : 9, dark, !dark, dark), (Find("Player").layer, Shown("DarkMesh"), Shown("LightMesh"), Find("SkyboxDark").activeSelf));

    [Fact]
    public void Play()
    {
        // Reset because asset is static and another test may have moved the checkpoint.
        Game.asset.Check = Vector3.zero;
        Level();
        Assert.True(Position("Player") == new Vector3(0.22f, 0.71f, -29.29f) && Game.asset.Check == Position("Player") && Rage == 0);
        AssertForm(dark: false);
    }

    [Fact]
    public void Quit() => Assert.True(Run("click QuitGame").Contains("quit") && Game.quit);

    [Fact]
    public void Links() => Assert.Contains("https://itch.io/\nhttps://globalgamejam.org/2022/games/mee-mii-2", Run("click ItchBTN", "click GgjBTN"));

    [Fact]
    public void Move()
    {
        Level("move 1 0");
        Assert.True(Velocity == new Vector3(5, 0, 0) && Animator("DarkSocket", "Running"));
        // Turning the facing of forward with the socket's yaw shows the player faces +x after
        // moving along the vertical axis.
        Assert.True(Find("LightSocket").transform.rotation * Vector3.forward == new Vector3(1, 0, 0));
        Game.Command("move 0 0");
        Assert.False(Animator("LightSocket", "Running"));
    }

    [Fact]
    public void JumpOnlyFromTheGround()
    {
        Level("space");
        Assert.Equal((6, true, 1), (Velocity.y, Animator("LightSocket", "Jump"), Rage));
        // At y 5 the player is far above Ground's top at 0.2, so this second space is expected to
        // change neither the jump nor rage.
        Find("Player").transform.position = new Vector3(0, 5, -29);
        Game.Command("space");
        Assert.Equal((6, 1), (Velocity.y, Rage));
    }

    [Fact]
    public void RageTurnsDarkAfterOneSecond()
    {
        Level("space", "space", "space", "wait 0.9");
        Assert.Equal(3, Rage);
        AssertForm(dark: false);
        Game.Command("wait 0.2");
        AssertForm(dark: true);
    }

    [Fact]
    public void DashAlongTheFacingThenLightAgain()
    {
        Level("move 1 0", "move 0 0", "space", "space", "space", "wait 1.1", "space");
        Assert.True(Velocity == new Vector3(20, 18, 0) && Animator("DarkSocket", "Dash") && Rage == 0);
        Game.Command("wait 2.1");
        AssertForm(dark: false);
    }

    [Fact]
    public void RideCarriesAndBoostsUntilExit()
    {
        Level("enter Platform", "wait 0.5", "move 1 0", "space");
        // These values are the platform boosts from Build: speed 5 + 2 = 7 and jump 6 + 3 = 9.
        Assert.True(Velocity == new Vector3(7, 9, 0) && Position("Player").z > -28.2f);
        Game.Command("exit Platform");
        Game.Command("space");
        Assert.True(Velocity == new Vector3(5, 15, 0) && Position("Player").z < -28.1f);
    }

    [Fact]
    public void CheckPointButNoUntaggedTrigger()
    {
        // Ground has no tag, so entering it should leave the checkpoint and the player's parent
        // unchanged.
        Level("enter Ground");
        Assert.True(Game.asset.Check == Position("Player") && Find("Player").transform.parent == null);
        Level("enter CheckPoint", "hit CheckPoint");
        Assert.True(Game.asset.Check == Position("CheckPoint") && Material("CheckPoint") == "Unlocked");
    }

    [Fact]
    public void DeathRespawnsAtTheLastCheckPoint()
    {
        Level("enter CheckPoint", "enter DeathPlane");
        Assert.Equal((true, false, false), (Find("Lose").activeSelf, Shown("DarkMesh"), Shown("LightMesh")));
        Game.Command("wait 1.1");
        Assert.True(Position("Player") == Position("CheckPoint"));
    }

    [Fact]
    public void Win()
    {
        Level("enter EndPortal");
        Assert.True(Find("Win").activeSelf);
        Game.Command("wait 2.1");
        Assert.NotNull(Find("MainMenu"));
    }

    [Fact]
    public void PlatformTurnsBackAtEachPoint()
    {
        Level("wait 2");
        // With moveSpeed 2 from z 0 toward PointB at 3, z reaches 3 at 1.5 s and is back at 2 by 2
        // s. The second check, 1.5 s later, is after it touches 0 at 3 s and climbs to 1. Both
        // compare to one decimal place.
        Assert.Equal(2, Position("Platform").z, 1);
        Game.Command("wait 1.5");
        Assert.Equal(1, Position("Platform").z, 1);
    }

    [Fact]
    public void FallingPortalFallsAfterItsTime()
    {
        Level("hit FallingPortal", "wait 0.9");
        // At 0.9 s, just under fallingTime 1, the material is already broken but gravity is still
        // off.
        Assert.Equal(("Broken", false), (Material("FallingPortal"), Get<Rigidbody>("FallingPortal").useGravity));
        Game.Command("wait 0.2");
        Assert.True(Get<Rigidbody>("FallingPortal").useGravity);
    }

    [Fact]
    public void Portals()
    {
        Level();
        Assert.Equal((8, "Dark", 7, "Light"), (Find("DarkPortal").layer, Material("DarkPortal"), Find("LightPortal").layer, Material("LightPortal")));
    }
}
