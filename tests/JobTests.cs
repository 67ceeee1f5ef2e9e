/*
 * One test for each job of the game, typed into the start's battle scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit makes a new instance of the class for each test, so each test gets its own preferences
/// file from GameTest. The assembly attribute makes the tests run one at a time, because they share
/// the static Engine lists and the redirected Console output.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void WalkAndStrafeMoveThePlayerBobTheHeadAndSetWalking()
    {
        Start();
        Type("W *10");
        // Assert.Equal with precision 2 rounds both values to two decimals before comparing them,
        // so the distance walked over this window must round to 3.50. The W *10 step before it
        // keeps the first steps of walking out of the window.
        Assert.Equal(3.5, Along(scene.player, 2, "W *50"), 2);
        Assert.NotEqual(0, scene.camera.transform.localPosition.y);
        Assert.True(Held.reloadAnim.bools["IsWalking"]);
        Type("D *10");
        // Strafing is expected to cover 2.8 over the same window, which is 0.8 of the 3.5 covered
        // walking forward.
        Assert.Equal(2.8, Along(scene.player, 0, "D *50"), 2);
        Type("");
        // The height is read after one empty step and read again five steps later, so the test
        // only passes if the camera has stopped bobbing, not if it is still on its way.
        float bob = scene.camera.transform.localPosition.y;
        Type("*5");
        Assert.Equal(bob, scene.camera.transform.localPosition.y);
        Assert.False(Held.reloadAnim.bools["IsWalking"]);
    }

    [Fact]
    public void SprintCrouchAndProneSetSpeedHeightAndCamera()
    {
        Start();
        var move = scene.player.GetComponent<PlayerMove>();
        Type("LeftShift W *26");
        // The expected distance works out to 8 × 0.7 × 0.2 = 1.12 units of z over the ten-step
        // window. The capsule stays at full height 2 while sprinting.
        Assert.Equal(8 * 0.7 * 0.2, Along(scene.player, 2, "LeftShift W *10"), 2);
        Assert.True(Held.reloadAnim.bools["IsRunning"]);
        Assert.Equal(2, move.capsule.height);
        Type("LeftControl W *26");
        Assert.Equal(2.5, move.speed);
        Assert.Equal(1.5, move.capsule.height, 2);
        Assert.Equal(0.2, move.MainCam.transform.localPosition.y, 2);
        Assert.Equal(0.8, Held.reloadAnim.speed, 2);
        Assert.False(Held.reloadAnim.bools["IsRunning"]);
        Type("Z W *26");
        Assert.Equal(1, move.speed);
        Assert.Equal(1, move.capsule.height, 2);
        Assert.Equal(-0.2, move.MainCam.transform.localPosition.y, 2);
        Assert.Equal(0.5, Held.reloadAnim.speed, 2);
        // Once the keys are released, the camera returns to height 0.6. That is above both the
        // crouched 0.2 and the prone −0.2.
        Type("*26");
        Assert.Equal(0.6, move.MainCam.transform.localPosition.y, 2);
    }

    [Fact]
    public void JumpLiftsTheGroundedPlayerAndGravityBringsHimBack()
    {
        Start();
        // The five empty steps before Space are taken before the jump. Ten steps after the jump
        // the player must be above height 3, and after 300 more he must be back at height 1 to
        // three decimals.
        Type("*5", "Space", "*10");
        Assert.True(At(scene.player).y > 3);
        Type("*300");
        Assert.Equal(1, At(scene.player).y, 3);
    }

    [Fact]
    public void TheMouseTurnsCameraAndBodyAndEscapeFreesTheCursor()
    {
        Start();
        Type("MouseX=10 MouseY=5 *3");
        // A yaw of 30 is 10 per step over the three steps. The camera pitch of 345 is 360 − 15,
        // that is three steps of 5 taken with the opposite sign.
        Assert.Equal(30, scene.player.transform.rotation.eulerAngles.y, 1);
        Assert.Equal(345, scene.camera.transform.localRotation.eulerAngles.x, 1);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Type("Escape");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void RightButtonTogglesTheAimedOffsetIn0_1Seconds()
    {
        Start();
        Type("*2", "Mouse1 *6");
        // The expected aimed offset is (−0.258, 0.082), and the second toggle brings it back to
        // the resting (0, −0.03).
        Assert.Equal(-0.258, scene.weaponHolder.transform.localPosition.x, 3);
        Assert.Equal(0.082, scene.weaponHolder.transform.localPosition.y, 3);
        Type("", "Mouse1 *6");
        Assert.Equal(0, scene.weaponHolder.transform.localPosition.x, 3);
        Assert.Equal(-0.03, scene.weaponHolder.transform.localPosition.y, 3);
    }

    [Fact]
    public void FireSendsABurstOfBulletsWithSoundFlashSmokeAndRecoil()
    {
        Start();
        var look = scene.camera.GetComponent<MouseLook>();
        Type("*2", "Mouse0", "*2");
        // One Mouse0 press gives 50 bullets, and every bullet must already be past z 0.8. Each of
        // the sound, the flash and the smoke plays once.
        Assert.Equal(50, Shown("Bullet(Clone)").Count);
        Assert.All(Shown("Bullet(Clone)"), b => Assert.True(At(b).z > 0.8f));
        Assert.Equal(1, Held.shots.plays);
        Assert.Equal(1, Held.muzzleFlash.plays);
        Assert.Equal(1, Held.smoke.plays);
        Assert.True(look.mouseLook.y > 0);
        Assert.True(scene.kick.transform.localPosition.x > 3);
        Type("*30");
        // Thirty steps later the recoil in mouseLook.y has returned to within 0.1 of zero. The
        // kick offset has gone from above 3 to between −0.17 and 0.01.
        Assert.InRange(look.mouseLook.y, -0.1f, 0.1f);
        Assert.InRange(scene.kick.transform.localPosition.x, -0.17f, 0.01f);
    }

    [Fact]
    public void ABulletKillsTheBotItHitsAndLeftoversGoInTime()
    {
        Start();
        // friends[2] is placed straight ahead at z 5. Its death is counted in teamTwo, the team
        // the player joins when no team is saved, as the team test shows.
        GameObject bot = scene.friends[2];
        bot.transform.position = new Vector3(0, 1, 5);
        Type("*2", "Mouse0", "*5");
        Assert.Equal("Dead", bot.tag);
        Assert.False(bot.activeSelf);
        Assert.Equal(2, scene.teamTwo.bots);
        Assert.Contains("Team2 bots left: 2", Printed);
        Assert.Single(Shown("Ragdoll(Clone)"));
        // The leftovers are captured as a list before they go, because Shown only finds objects
        // still active in the scene. The later checks need these same objects.
        var leftovers = Shown("Ragdoll(Clone)").Concat(Shown("Blood(Clone)")).Concat(Shown("Dust(Clone)")).ToList();
        Assert.NotEmpty(Shown("Blood(Clone)"));
        Assert.NotEmpty(Shown("Dust(Clone)"));
        // Between 1 and 49 of the 50 bullets remain, so at least one was removed by the hit and at
        // least one was not.
        Assert.InRange(Shown("Bullet(Clone)").Count, 1, 49);
        Type("*500");
        Assert.Empty(Shown("Bullet(Clone)"));
        Assert.All(leftovers, g => Assert.True(g.activeSelf));
        Type("*9600");
        // After the 500 steps the leftovers are all still active. By 10,100 steps after firing
        // they have been taken out of Engine.objects altogether.
        Assert.All(leftovers, g => Assert.DoesNotContain(g, Engine.objects));
    }

    [Fact]
    public void ReloadRefillsTheSpentMagazineAfterReloadTime()
    {
        Start();
        Type("*2", "Mouse0", "R");
        Assert.Equal(1, Held.reloadAnim.triggers["isReloading"]);
        // The Mouse0 pressed while reloading must not fire, so plays stays 1. Counting from R, the
        // reload is still running 489 steps later and must be over by the 500th, when the next
        // Mouse0 fires.
        Type("Mouse0", "*488");
        Assert.True(Held.isReload);
        Assert.Equal(1, Held.shots.plays);
        Type("*11", "Mouse0");
        Assert.False(Held.isReload);
        Assert.Equal(2, Held.shots.plays);
    }

    [Fact]
    public void MeleeKillsTheBotInFrontHalfASecondLater()
    {
        Start();
        GameObject bot = scene.friends[2];
        bot.transform.position = new Vector3(0, 1, 3);
        // The bot is placed 3 units ahead. Twenty-four steps after X, the melee trigger has fired
        // once but the bot is still up. It falls on the next step, the 25th, to the MeleeHit sound
        // and one blood effect.
        Type("*2", "X", "*24");
        Assert.Equal(1, Held.reloadAnim.triggers["isMelee"]);
        Assert.True(bot.activeSelf);
        Type("*1");
        Assert.False(bot.activeSelf);
        Assert.Equal("MeleeHit", Held.shots.clip.name);
        Assert.Equal(1, Held.shots.plays);
        Assert.Single(Shown("Blood(Clone)"));
    }

    [Fact]
    public void KeysOneAndTwoSwitchBetweenTheSavedWeapons()
    {
        // The saved preferences make weapon 0 primary and weapon 1 secondary. Each line of the
        // file is one key=value pair.
        Start("PrimaryWeapon=0\nSecondaryWeapon=1\n");
        var recoil = scene.player.GetComponent<Recoil>();
        // Twenty-three steps after Alpha2 the musket is still held and only the arms' switch
        // trigger has fired. The sabre replaces it within the next two steps.
        Type("*2", "Alpha2", "*23");
        Assert.Single(Shown("Musket(Clone)"));
        Assert.Equal(1, scene.arms.GetComponent<Animator>().triggers["switch"]);
        Type("*2");
        Assert.Single(Shown("Sabre(Clone)"));
        Assert.Empty(Shown("Musket(Clone)"));
        Assert.Equal(0, recoil.vertRecoil);
        // After the switch, the animator of the held weapon must also be the one LocalAnimation
        // drives. The sabre sets vertRecoil to 0, and switching back to the musket restores 0.3.
        Assert.Same(Held.reloadAnim, scene.player.GetComponent<LocalAnimation>().anim);
        Type("*20", "Mouse0");
        Assert.Equal(1, Held.reloadAnim.triggers["isMelee"]);
        Type("*120", "Alpha1", "*25");
        Assert.Single(Shown("Musket(Clone)"));
        Assert.Equal(0.3, recoil.vertRecoil, 3);
    }

    [Fact]
    public void TheSavedTeamTagsThePlayerAndColoursTheArms()
    {
        Start("team=1");
        Type("");
        Assert.Equal("Team1", scene.player.tag);
        Assert.Equal(12, scene.player.layer);
        Assert.Equal("Skin Red White", string.Join(" ", scene.arms.GetComponent<SkinnedMeshRenderer>().materials.AsEnumerable()));
        // Start runs a second time inside this test. It overwrites the preferences with an empty
        // file and builds the scene again, so the player falls back to Team2 on layer 13 with blue
        // skin, where team=1 gave Team1 on layer 12 with red skin.
        Start();
        Type("");
        Assert.Equal("Team2", scene.player.tag);
        Assert.Equal(13, scene.player.layer);
        Assert.Equal("Skin Blue White", string.Join(" ", scene.arms.GetComponent<SkinnedMeshRenderer>().materials.AsEnumerable()));
    }

    [Fact]
    public void TheSecondHitFromABotKillsThePlayerAndEndsTheGame()
    {
        Start();
        // The friendly bots are switched off so that only enemy bots can hit the player. Enemy 0
        // is placed 20 units ahead of him.
        foreach (GameObject friend in scene.friends)
            friend.SetActive(false);
        scene.enemies[0].transform.position = new Vector3(0, 1, 20);
        // The loops are capped at 500 and 1000 steps, so a player who is never hit makes the test
        // fail at an assertion instead of running forever.
        for (int i = 0; i < 500 && !Printed.Contains("player hit"); i++)
            Type("");
        Assert.True(scene.hitOverlay.activeInHierarchy);
        // After the first hit the overlay shows but the player is still tagged Team2, so he is
        // still alive.
        Assert.Equal("Team2", scene.player.tag);
        for (int i = 0; i < 1000 && scene.player.tag != "Dead"; i++)
            Type("");
        Assert.Equal(1, scene.arms.GetComponent<Animator>().triggers["PlayerDie"]);
        Assert.False(scene.camera.GetComponent<MouseLook>().enabled);
        Assert.False(scene.player.GetComponent<PlayerMove>().enabled);
        Assert.False(scene.player.GetComponent<InputScript>().enabled);
        // Counting from the step that tags him Dead, the player object stays active for 149 more
        // steps and is gone on the 150th. Only then do the game-over text, the spectator and the
        // free cursor appear.
        Type("*149");
        Assert.True(scene.player.activeSelf);
        Type("");
        Assert.False(scene.player.activeSelf);
        Assert.Contains("game over", Printed);
        Assert.True(scene.spectator.activeSelf);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }

    [Fact]
    public void AfterDeathTheSpectatorCameraFlies()
    {
        Start();
        Type("");
        var damage = scene.player.GetComponent<PlayerTakeDamage>();
        // The two hits are dealt directly, with no bot involved. The following "*150" then matches
        // the 150 steps that the previous test measured before the player is removed.
        damage.PlayerHit();
        damage.PlayerHit();
        Type("*150", "W *10");
        // The spectator flies 7 units over the window. Sprinting doubles that to 14, holding
        // LeftControl gives 2.1, which is 0.3 of the base speed, and one scroll of 0.1 lifts it by
        // 4.
        Assert.Equal(7, Along(scene.spectator, 2, "W *50"), 2);
        Type("LeftShift W *2");
        Assert.Equal(14, Along(scene.spectator, 2, "LeftShift W *50"), 2);
        Type("LeftControl W *2");
        Assert.Equal(2.1, Along(scene.spectator, 2, "LeftControl W *50"), 2);
        Assert.Equal(4, Along(scene.spectator, 1, "Scroll=0.1"), 2);
    }

    [Fact]
    public void NumberKeysCommandTheSquadNearThePlayer()
    {
        Start();
        var commanding = scene.player.GetComponent<AiCommanding>();
        var bots = scene.friends.Select(f => f.GetComponent<AI>()).ToList();
        // Orders 5 to 7 are given before any bots are taken under command. They must not raise an
        // exception while the squad is empty.
        Type("*2", "Alpha5", "Alpha6", "Alpha7");
        Assert.DoesNotContain("Exception", Printed);
        Type("Alpha4", "");
        Assert.All(bots, b => Assert.True(b.isFollowingPlayer));
        Assert.Equal(4, commanding.numOfBots);
        // MouseY=−30 tilts the view toward the ground, so the Alpha8 raycast hits and every bot
        // guards a point at height 0.
        Type("MouseY=-30", "Alpha8");
        Assert.Contains("raycast HIT", Printed);
        Assert.All(bots, b => Assert.True(b.isGuarding && b.standPosition.y == 0));
        Type("Alpha5", "Alpha6", "Alpha7");
        Assert.All(bots, b => Assert.True(!b.isGuarding && b.looseFollow && b.aiWander));
        bots[0].TakeDamage();
        Type("");
        Assert.Equal(3, commanding.numOfBots);
        // The second Alpha4 releases the squad. It clears hasTroops and every follow and wander
        // flag, including on the bot that took damage.
        Type("Alpha4");
        Assert.False(commanding.hasTroops);
        Assert.All(bots, b => Assert.False(b.isFollowingPlayer || b.looseFollow || b.aiWander));
    }

    [Fact]
    public void BotsOfTheTwoTeamsFaceAndShootEachOther()
    {
        Start();
        var (winner, loser) = Duel(35, 2000);
        Assert.Equal("Dead", loser.tag);
        // The count checked is the loser's team. If friends[0] wins, it is team one that drops to
        // 2 bots, and the other way round.
        Assert.Equal(2, winner == scene.friends[0] ? scene.teamOne.bots : scene.teamTwo.bots);
        Assert.Equal(1, winner.GetComponent<AudioSource>().plays);
        Assert.Equal(1, winner.GetComponent<Animator>().triggers["inReload"]);
        // A dot product above 0.9 means the winner faces the loser to within about 25.8 degrees.
        Assert.True(Vector3.Dot(winner.transform.forward, (At(loser) - At(winner)).normalized) > 0.9f);
    }

    [Fact]
    public void MarchGoesInLineAtSpeedTwoAndChargesAfterItsShotsAndFormationTakesTheStandPosition()
    {
        Start();
        GameObject marching = scene.friends[0], standing = scene.friends[1];
        marching.transform.position = new Vector3(-80, 1, 0);
        scene.enemies[0].transform.position = new Vector3(-80, 1, 38);
        Type("");
        AI marcher = marching.GetComponent<AI>(), stander = standing.GetComponent<AI>();
        // The marcher's stand position is its own starting spot. shotsToCharge is set to 1, so a
        // single volley is enough to start the charge.
        marcher.standPosition = At(marching);
        marcher.shotsToCharge = 1;
        marcher.March();
        stander.standPosition = new Vector3(10, 1, 10);
        stander.whatWaypoint = 1;
        stander.GetInFormation();
        // The marcher is expected to advance 2 units of z over 50 steps, checked to one decimal.
        Assert.Equal(2, Along(marching, 2, "*50"), 1);
        for (int i = 0; i < 500 && !marcher.meleeCharge; i++)
            Type("");
        Assert.True(marcher.meleeCharge);
        // The marcher is still in line when it charges, and it has fired exactly once.
        Assert.True(marcher.isInLine);
        Assert.Equal(1, marching.GetComponent<AudioSource>().plays);
        Type("*200");
        Assert.Same(scene.flags[1], stander.wayPoint);
        Assert.Equal(10, At(standing).x, 1);
        Assert.Equal(10, At(standing).z, 1);
    }

    [Fact]
    public void FlagsCountTheTeamsNearAndChangeColourPastForty()
    {
        Start();
        Type("");
        GameObject flag = scene.flags[0];
        var rend = flag.GetComponent<FlagManagers>().rend;
        for (int i = 0; i < 3; i++)
        {
            Post(scene.enemies[i], At(flag) + new Vector3(i, 0, -5));
            Post(scene.friends[i], new Vector3(-20 + i, 1, -40));
        }
        // With three enemies 5 units in front of the flag and the friends 40 units away, the flag
        // is still White after 1900 steps. It has turned Red, material included, by 2000.
        Type("*1900");
        Assert.Equal("White", flag.tag);
        Type("*100");
        Assert.Equal("Red", flag.tag);
        Assert.Equal("Red", rend.material.name);
        Type("*2000");
        for (int i = 0; i < 3; i++)
        {
            scene.enemies[i].SetActive(false);
            Post(scene.friends[i], At(flag) + new Vector3(i, 0, 5));
        }
        // Once the enemies are gone and the friends stand by the flag, it is back to White within
        // 610 steps. It becomes Blue within the 4100 steps after that.
        Type("*610");
        Assert.Equal("White", flag.tag);
        Type("*4100");
        Assert.Equal("Blue", flag.tag);
        Assert.Equal("Blue", rend.material.name);
    }

    [Fact]
    public void ScatterRootEmptiesItsListOnAwake()
    {
        Start();
        // The list holds one entry after Build and is empty after the first step. Build alone does
        // not empty it.
        Assert.Single(scene.scatterRoot.scatteredObjects);
        Type("");
        Assert.Empty(scene.scatterRoot.scatteredObjects);
    }

    static void Post(GameObject bot, Vector3 at)
    {
        // The bot's stand position is set to the same point it is moved to. GetInFormation then
        // takes it to that spot, where it started.
        bot.transform.position = at;
        var ai = bot.GetComponent<AI>();
        ai.standPosition = at;
        ai.GetInFormation();
    }
}
