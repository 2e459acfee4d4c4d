/*
 * Checks the player's running, standing, jumping, dashing, gliding, hazard hits and respawn by
 * stepping a fresh scene frame by frame. xUnit builds a new instance for each test, so each one
 * gets its own cleared scene and grounded player from the constructor. Hold sets one input axis
 * and advances steps, while Run only advances. Expected speeds are built from the player's own
 * tuning fields times dt, so they follow changes to those values.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : SceneTest
{
    private readonly PlayerBehaviour player;
    private readonly Rigidbody2D body;

    public PlayerTests()
    {
        player = PlayerOnGround();
        body = player.GetComponent<Rigidbody2D>();
        // Five steps let the player settle on the ground before a test acts.
        Run(5);
    }

    private Vector3 Position => player.transform.position;

    [Fact]
    public void RunningCapsAtRunSpeedAndAtWalkSpeedWhileSlowDownIsHeld()
    {
        // The cap holds when FixedUpdate ends; the physics then adds one step of the run force.
        float runForceStep = player.movementMultiplier * dt;
        Hold("Horizontal", 1, 20);
        Assert.Equal(player.runSpeed + runForceStep, body.velocity.x, 3);
        Assert.True(Position.x > 2);

        // Horizontal is not reset here, so the run input stays at 1 while SlowDown lowers the cap.
        Hold("SlowDown", 1, 20);
        Assert.Equal(player.walkSpeed + runForceStep, body.velocity.x, 3);
    }

    [Fact]
    public void StandingTakesOutTheForcesIntoGroundAndWalls()
    {
        Run(20);
        Assert.Equal(0, player.GetComponent<ConstantForce2D>().force.y, 3);
        // The ground box is centred at y -0.5 and is 1 tall, so its top is at 0, and 0.5 is the
        // resting centre height these tests expect.
        Assert.Equal(0.5f, Position.y, 3);

        // Read like the ground call, this is a wall 1 wide and 4 tall centred at x 3, so its left
        // face is at 2.5 and the player's centre stops at 2.
        Build.Platform(Build.Level(), 3, 2, 1, 4);
        Hold("Horizontal", 1, 30);
        Assert.Equal(2, Position.x, 3);
        Assert.Equal(0, player.GetComponent<ConstantForce2D>().force.x, 3);
    }

    [Fact]
    public void JumpsRiseOnceFromTheGroundAndOnceInTheAirUntilLanding()
    {
        float jumpSpeed = player.jumpMultiplier * dt, gravityStep = player.gravity * dt;
        Hold("Jump", 1, 1);
        Assert.Equal(jumpSpeed, body.velocity.y, 3);
        Hold("Jump", 0, 1);
        // Releasing after one step scales the rise by jumpCancelReduction, and that same step's
        // gravity is then subtracted.
        Assert.Equal(jumpSpeed * player.jumpCancelReduction - gravityStep, body.velocity.y, 3);

        Run(30);
        Hold("Jump", 1, 1);
        Assert.Equal(jumpSpeed, body.velocity.y, 3);
        // Pressing again in the air gives a second full jump, but the press after this release
        // finds none left, so the player keeps falling.
        Hold("Jump", 1, 30);
        Hold("Jump", 0, 1);
        Hold("Jump", 1, 1);
        Assert.True(body.velocity.y < 0);

        Hold("Jump", 0, 100);
        Assert.Equal(0.5f, Position.y, 3);
        Hold("Jump", 1, 1);
        Assert.Equal(jumpSpeed, body.velocity.y, 3);
    }

    [Fact]
    public void DashFreezesThenMovesFromTwiceToOnceDashSpeedAndIsLimitedToNumberOfDashes()
    {
        float x = Position.x;
        Hold("Dash", 1, 2);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, body.constraints);
        Assert.Equal(x, Position.x);
        Run(1);
        // The dash speed starts near twice dashSpeed and falls to near once dashSpeed over the
        // next 24 steps.
        Assert.Equal(1.98f * player.dashSpeed, body.velocity.x, 3);
        Assert.True(player.GetComponent<Animator>().GetBool("DashMoving"));
        Run(24);
        Assert.Equal(1.02f * player.dashSpeed, body.velocity.x, 3);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, body.constraints);

        Hold("Dash", 0, 10);
        Input.SetAxisRaw("Vertical", 1);
        Hold("Dash", 1, 3);
        Assert.Equal(1.98f * player.dashSpeed, body.velocity.y, 3);
        // Once the dashes are used up, a further press leaves the body unfrozen.
        Hold("Dash", 0, 30);
        Hold("Dash", 1, 1);
        Assert.Equal(RigidbodyConstraints2D.FreezeRotation, body.constraints);
        Assert.True(Position.y > 5);
    }

    [Fact]
    public void GlidingSlowsTheFallOnlyAfterTheGlideUpgrade()
    {
        // The upgrade sits at (10, 30), so at x 0 gliding still loses a full gravity step each
        // frame.
        Build.Upgrade(UpgradeBehaviour.UpgradeType.Glide, 10, 30);
        player.transform.position = new Vector3(0, 30, 0);
        Hold("Glide", 1, 10);
        float falling = body.velocity.y;
        Run(1);
        Assert.Equal(falling - player.gravity * dt, body.velocity.y, 3);

        // Moving onto the upgrade while Glide is still held makes the fall slow.
        player.transform.position = new Vector3(10, 30, 0);
        Run(10);
        Assert.True(body.velocity.y > -player.gravity * dt * 2);
    }

    [Fact]
    public void TriggerAndSolidHazardsTakeDmgAndPushThePlayerAway()
    {
        // The hazard lies to the player's right, so knockback points to negative x.
        DmgSource spikes = Build.Hazard(1, 0.5f, 1, 1, true, 1);
        Run(2);
        Assert.Equal(player.maxHp - 1, player.hp);
        Assert.Equal(-2 * player.knockbackSpeed, body.velocity.x, 3);

        spikes.gameObject.SetActive(false);
        Run(40);
        Build.Hazard(Position.x - 1, 0.5f, 1, 1, false, 1);
        Run(2);
        Assert.Equal(player.maxHp - 2, player.hp);
        Assert.Equal(2 * player.knockbackSpeed, body.velocity.x, 3);
    }

    [Fact]
    public void FeetAloneAreNotHitDmgZeroOnlyPushesAndAMovingDashIsNotPushed()
    {
        // This thin box lies just under the ground's top, where only the feet reach.
        DmgSource underFeet = Build.Hazard(0, -0.25f, 1, 0.3f, true, 1);
        Run(2);
        Assert.Equal(player.maxHp, player.hp);
        Assert.Equal(0, body.velocity.x, 3);

        underFeet.gameObject.SetActive(false);
        Build.Hazard(1, 0.5f, 1, 1, true, 0);
        Run(2);
        Assert.Equal(player.maxHp, player.hp);
        Assert.Equal(-2 * player.knockbackSpeed, body.velocity.x, 3);

        Run(40);
        Hold("Dash", 1, 3);
        // The hit takes hp, but the moving dash keeps its speed.
        Build.Hazard(Position.x + 1.5f, 0.5f, 1, 1, true, 1);
        Run(3);
        Assert.Equal(player.maxHp - 1, player.hp);
        Assert.True(body.velocity.x > player.dashSpeed);
    }

    [Fact]
    public void NoHpLeftPutsThePlayerBackAtSpawnWithMaxHp()
    {
        player.transform.position = new Vector3(5, 0.5f, 0);
        Build.Hazard(6, 0.5f, 1, 1, true, player.maxHp);
        Run(1);
        Assert.Equal(player.spawnPosition.position, Position);
        Assert.Equal(player.maxHp, player.hp);
    }

    [Fact]
    public void AHitDuringTheDashBuildupLetsThePlayerMoveAgain()
    {
        float x = Position.x;
        // One held step puts the player in the frozen buildup when the hit lands, and the
        // knockback then carries it more than 0.5 to the left.
        Hold("Dash", 1, 1);
        Build.Hazard(1, 0.5f, 1, 1, true, 1);
        Run(5);
        Assert.True(Position.x < x - 0.5f);
    }
}
