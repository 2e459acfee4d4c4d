/*
 * Checks the scripts through small scenes made with Build. The scenes are stepped with the helpers
 * inherited from SceneTest, and results are read back from script fields, textures, UI components
 * and active flags. Several asserts rest on step counts, where elapsed time is the count times the
 * step length.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : SceneTest
{
    [Fact]
    public void UpgradesTakeEffectOnceShowTheirMessageAndDisappear()
    {
        PlayerBehaviour player = PlayerOnGround();
        // Upgrades go in enum order, 2 units apart starting at x = 5, all at height 10, so type i
        // sits at x = 5 + 2i.
        UpgradeBehaviour[] upgrades = Enum.GetValues<UpgradeBehaviour.UpgradeType>().Select((type, i) => Build.Upgrade(type, 5 + 2 * i, 10)).ToArray();
        int collected = 0;
        foreach (UpgradeBehaviour upgrade in upgrades)
        {
            upgrade.upgradeCollectedEvent.AddListener(() => collected++);
        }
        // A frozen body at the first upgrade's place touches its trigger without being the player.
        // The asserts that follow show this neither collects the upgrade nor hides it.
        GameObject crate = Build.Box("Crate", 5, 10, 1, 1);
        crate.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
        Run(2);
        Assert.True(upgrades[0].gameObject.activeSelf);
        Assert.Equal(0, collected);

        crate.SetActive(false);
        float jumpMultiplier = player.jumpMultiplier, movementMultiplier = player.movementMultiplier;
        foreach (UpgradeBehaviour upgrade in upgrades)
        {
            player.transform.position = upgrade.transform.position;
            Run(2);
            Assert.Equal(player.sendMessageTo.upgradeMessages[(int)upgrade.type], player.sendMessageTo.text.text);
            Assert.False(upgrade.gameObject.activeSelf);
        }
        Assert.Equal(6, collected);
        Assert.Equal(2, player.numberOfAirJumps);
        Assert.Equal(2, player.numberOfDashes);
        Assert.Equal(jumpMultiplier * 1.5f, player.jumpMultiplier);
        Assert.Equal(movementMultiplier * 1.3f, player.movementMultiplier);
        Assert.Equal(4, player.maxHp);
        Assert.Equal(4, player.hp);
    }

    [Fact]
    public void MessageStaysThenFadesTextAndPanelTogether()
    {
        Message message = Build.Message();
        message.displayTime = 1;
        message.fadeOutTime = 0.4f;
        Run(1);
        message.SetMessage("Hello");
        Run(25);
        Assert.Equal("Hello", message.text.text);
        Assert.Equal(1, message.text.color.a);
        Assert.Equal(message.panelAlpha, message.panelImage.color.a);

        // With 0.02 s steps, 25 steps after SetMessage are 0.5 s, still at full alpha. 35 steps
        // are 0.7 s, and 0.75 is the share left of a fade over the last 0.4 s of the 1 s display:
        // (1 − 0.7) / 0.4.
        Run(10);
        Assert.Equal(0.75f, message.text.color.a, 3);
        Assert.Equal(0.75f * message.panelAlpha, message.panelImage.color.a, 3);
        Assert.True(message.panel.activeSelf);

        Run(16);
        Assert.Equal(0, message.text.color.a);
        Assert.Equal(0, message.panelImage.color.a);
        Assert.False(message.panel.activeSelf);
    }

    [Fact]
    public void HeartsFollowHpDownOnDamageAndUpOnRespawnAndLifeUpgrade()
    {
        PlayerBehaviour player = PlayerOnGround();
        HeartBehaviour[] hearts = Build.Hearts(3);
        string Shown() => string.Concat(hearts.Select(heart => heart.GetComponent<Image>().sprite == heart.heartFull ? "F" : "E"));
        void Hit(int dmg)
        {
            // A 1 by 1 trigger 0.9 to the right of the player overlaps the player's 1-unit box by
            // 0.1. It is switched off after one step, and 30 more steps pass before the hearts are
            // read.
            DmgSource hazard = Build.Hazard(player.transform.position.x + 0.9f, 0.5f, 1, 1, true, dmg);
            Run(1);
            hazard.gameObject.SetActive(false);
            Run(30);
        }

        Run(1);
        Assert.Equal("FFF", Shown());
        // Starting from 3, a hit of 2 leaves 1 (FEE). The next hit takes the last point, and the
        // hearts read full again after the respawn. The hit after that leaves 2 (FFE).
        Hit(2);
        Assert.Equal("FEE", Shown());
        Hit(1);
        Assert.Equal("FFF", Shown());
        Hit(1);
        Assert.Equal("FFE", Shown());
        Build.Upgrade(UpgradeBehaviour.UpgradeType.LifeUpgrade, player.transform.position.x, 0.5f);
        Run(2);
        Assert.Equal("FFF", Shown());
    }

    [Fact]
    public void MapRevealsTheLevelNearThePlayerAndShowsItAfterUpdateRateWhileMapIsHeld()
    {
        GameObject level = Build.Level();
        Build.Platform(level, 5, 1, 4, 2);
        Map map = Build.Map(new GameObject("Player") { transform = { position = new Vector3(5, 3, 0) } }, level, new Vector2(2, 1), 20, 10);
        map.visionRadius = 3;
        map.updateRate = 0.09f;
        RawImage image = map.GetComponent<RawImage>();
        // Four steps of 0.02 s are 0.08 s, under the 0.09 updateRate, so the shown pixel still has
        // the default colour. The fifth step reaches 0.1 s.
        Run(4);
        Assert.Equal(new Color(), image.texture.GetShownPixel(7, 2));

        Run(1);
        Assert.Equal(map.platformColor, image.texture.GetShownPixel(7, 2));
        Assert.Equal(map.backgroundColor, image.texture.GetShownPixel(7, 5));
        Assert.Equal(map.unexploredColor, image.texture.GetShownPixel(5, 1));
        Assert.False(image.enabled);
        Hold("Map", 1, 1);
        Assert.True(image.enabled);
    }

    [Fact]
    public void CameraMovesCamSpeedTowardTheApartPlayerAndClosesTheLastGapExactly()
    {
        GameObject player = Build.Box("Player", 0, 0, 1, 1);
        CameraController camera = Build.Camera(player.GetComponent<Collider2D>(), 10, 0, 4, 2, 1);
        Run(1);
        Assert.Equal(9, camera.transform.position.x, 3);
        Run(8);
        // From 9, six more full steps reach 3. The next step stops at 2.5, where the camera's left
        // edge at 0.5 meets the player's right edge, and the last of the eight steps leaves it
        // there.
        Assert.Equal(2.5f, camera.transform.position.x, 3);

        // At x = 3 the player lies inside the camera box, which spans 0.5 to 4.5, so the camera
        // does not move.
        player.transform.position = new Vector3(3, 0, 0);
        Run(2);
        Assert.Equal(2.5f, camera.transform.position.x, 3);
    }

    [Fact]
    public void UpgradeParticlesMoveOutThenBackAndTheUpgradeTurns()
    {
        UpgradeBehaviour upgrade = Build.Upgrade(UpgradeBehaviour.UpgradeType.Dash, 0, 0);
        UpgradeParticles particles = upgrade.GetComponent<UpgradeParticles>();
        ParticleSystem system = upgrade.GetComponent<ParticleSystem>();
        ParticleSystem.Particle[] buffer = new ParticleSystem.Particle[3];
        for (int i = 0; i < 3; i++)
        {
            buffer[i].position = new Vector3(1, 0, 0);
        }
        // Each lifetime sits 0.1 from a threshold, so one step of ageing, which Simulate applies
        // before Update, keeps each particle on its side.
        buffer[0].remainingLifetime = particles.startTime + 0.1f;
        buffer[1].remainingLifetime = particles.returnTime + 0.1f;
        buffer[2].remainingLifetime = particles.returnTime - 0.1f;
        system.SetParticles(buffer, 3);
        Run(1);

        Assert.Equal(3, system.GetParticles(buffer));
        float push = particles.speedMultiplier * dt;
        Assert.Equal(0, buffer[0].velocity.x);
        Assert.Equal(push, buffer[1].velocity.x, 5);
        Assert.Equal(-push, buffer[2].velocity.x, 5);
        Assert.Equal(particles.rotationSpeedMultiplier * dt, upgrade.transform.eulerAngles.z, 5);
    }

    [Fact]
    public void WinningMessageHidesAfterThreeSecondsAndAtOnceWhenShownAgain()
    {
        GameObject winning = Build.WinningMessage();
        // While inactive, the script gets neither Start nor Update from Engine.Step, so these
        // steps pass before it ever runs.
        Run(10);
        winning.SetActive(true);
        // At 0.02 s a step, 145 steps are 2.9 s and 155 steps are 3.1 s, on either side of three
        // seconds.
        Run(145);
        Assert.True(winning.activeSelf);
        Run(10);
        Assert.False(winning.activeSelf);

        winning.SetActive(true);
        Run(1);
        Assert.False(winning.activeSelf);
    }
}
