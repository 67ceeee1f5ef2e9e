/*
 * The refusals and branches that the jobs rest on, typed into the start's battle scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the battle scene with scripted key input and checks that each player and bot action is
/// refused or allowed by the game's rules. The results are read back from animator trigger counts,
/// clone names, positions, velocity and printed text. Each test calls Start first, then alternates
/// input with assertions, so every check depends on the state that the earlier input left behind.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void ReloadIsRefusedWithAFullMagazineDuringAReloadOrASwitch()
    {
        Start();
        Type("*2", "R");
        // A reload typed while the magazine is still full must leave no isReloading trigger at
        // all.
        Assert.False(Held.reloadAnim.triggers.ContainsKey("isReloading"));
        Type("Mouse0", "R", "", "R");
        // After one shot, the first R counts. The second R arrives while that reload is still
        // under way and is refused, so the count stays at one.
        Assert.Equal(1, Held.reloadAnim.triggers["isReloading"]);
        Type("*500", "Mouse0", "Alpha1", "R");
        // Pressing Alpha1 right before R blocks that reload, so the count is still one.
        Assert.Equal(1, Held.reloadAnim.triggers["isReloading"]);
    }

    [Fact]
    public void SwitchingIsRefusedDuringAReloadASwitchOrASprint()
    {
        // Sets up a musket and a sabre, so the weapon in hand can be checked by its clone name.
        Start("PrimaryWeapon=0\nSecondaryWeapon=1\n");
        var arms = scene.arms.GetComponent<Animator>();
        Type("*2", "Mouse0", "R", "Alpha2", "*30");
        Assert.Single(Shown("Musket(Clone)"));
        // Alpha2 typed during the reload leaves the musket out and fires no switch trigger.
        Assert.False(arms.triggers.ContainsKey("switch"));
        Type("*500", "Alpha2", "Alpha1", "*50");
        // Alpha1 comes while the switch is still running and is refused, so only one switch is
        // counted.
        Assert.Equal(1, arms.triggers["switch"]);
        Assert.Single(Shown("Sabre(Clone)"));
        Type("LeftShift *2", "LeftShift Alpha1", "*30");
        // Alpha1 typed with LeftShift held is refused, so the sabre stays out.
        Assert.Single(Shown("Sabre(Clone)"));
    }

    [Fact]
    public void FireAndMeleeAreRefusedWhileSprintingOrSwitchingAndMeleeWaitsForItsCooldown()
    {
        Start();
        Type("*2", "LeftShift *2", "LeftShift Mouse0", "LeftShift X", "*30", "Alpha1", "Mouse0");
        // Mouse0 while sprinting and Mouse0 right after Alpha1 both leave no bullet clone.
        Assert.Empty(Shown("Bullet(Clone)"));
        Assert.False(Held.reloadAnim.triggers.ContainsKey("isMelee"));
        Type("*60", "X", "*100", "X");
        // Only one of these two X presses registers a melee.
        Assert.Equal(1, Held.reloadAnim.triggers["isMelee"]);
        Type("*30", "X");
        // One further X raises the count to two.
        Assert.Equal(2, Held.reloadAnim.triggers["isMelee"]);
    }

    [Fact]
    public void JumpIsRefusedCrouchedProneOrInTheAir()
    {
        Start();
        var body = scene.player.GetComponent<Rigidbody>();
        Type("*5", "LeftControl *30", "LeftControl Space", "*2");
        // A height below one shows that the jump typed while crouched never lifted the player.
        Assert.True(At(scene.player).y < 1);
        Type("Z *30", "Z Space", "*2");
        Assert.True(At(scene.player).y < 1);
        Type("*60", "Space", "*30", "Space");
        // Only the first Space lifts the player. The upper bound of 15 shows the second one, typed
        // in the air, added nothing.
        Assert.InRange(body.velocity.y, 0, 15);
    }

    [Fact]
    public void CommandingCallsOnlyBotsOfThePlayersTeamWithinTwenty()
    {
        Start();
        for (int i = 0; i < 3; i++)
            scene.friends[i].transform.position = new Vector3(-30 + 3 * i, 1, -30);
        scene.enemies[0].transform.position = new Vector3(3, 1, 3);
        Type("*2", "Alpha4");
        Assert.Equal(1, scene.player.GetComponent<AiCommanding>().numOfBots);
        Assert.DoesNotContain(scene.friends.Concat(scene.enemies), b => b.GetComponent<AI>().isFollowingPlayer);
    }

    [Fact]
    public void ABotEnteringAFlagMovesOnOnlyWhenItsTeamHoldsItAndItIsNotInFormation()
    {
        Start();
        Type("");
        AI walker = scene.friends[0].GetComponent<AI>(), posted = scene.friends[1].GetComponent<AI>();
        GameObject held = walker.wayPoint, other = scene.flags.First(f => f != held);
        // Puts the second bot in formation on the walker's own flag, so both bots arrive at that
        // flag together.
        posted.standPosition = At(held);
        posted.whatWaypoint = System.Array.IndexOf(scene.flags, held);
        posted.GetInFormation();
        scene.friends[0].transform.position = scene.friends[1].transform.position = At(held);
        Type("*2");
        // While the flag is not Blue, the walker keeps it as its waypoint.
        Assert.Same(held, walker.wayPoint);
        held.tag = "Blue";
        Type("*2");
        // Once the flag is Blue, the walker moves on to the other flag, but the bot in formation
        // stays.
        Assert.Same(other, walker.wayPoint);
        Assert.Same(held, posted.wayPoint);
        walker.caps.Remove(held);
        walker.currentWayPoint = 0;
        other.tag = "Blue";
        scene.friends[0].transform.position = At(other);
        Type("*2");
        Assert.Same(other, walker.wayPoint);
    }

    [Fact]
    public void BotsWithinFiveFightWithTheBladeInsteadOfShooting()
    {
        Start();
        // Four is inside the five-unit blade range, so the winner shows an inMelee trigger and no
        // audio plays.
        var (winner, loser) = Duel(4, 500);
        Assert.False(loser.activeSelf);
        Assert.Equal(1, winner.GetComponent<Animator>().triggers["inMelee"]);
        Assert.Equal(0, winner.GetComponent<AudioSource>().plays);
    }

    [Fact]
    public void TheStartSkipsALineWithAnUnknownWordAndShowsTheView()
    {
        Start();
        Type("W foo *10", "show");
        // The unknown word is reported, yet the show line still runs and prints the player's
        // state.
        Assert.Contains("unknown word: foo", Printed);
        Assert.Contains("Player [Untagged] layer 0 at (0.00, 1.00, 0.00)", Printed);
        Assert.Contains("cursor None", Printed);
    }
}
