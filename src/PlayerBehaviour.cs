/*
 * Moves the player in FixedUpdate from input axes. It covers walking with drag and a speed cap,
 * jumps with a grace period after leaving ground and with air jumps, variable jump height, a
 * three-phase dash, knockback and gliding. Results are written into the Rigidbody2D velocity and
 * the ConstantForce2D force. Contact normals gathered by OnCollisionStay2D keep the constant force
 * from pushing into surfaces and are cleared every step. Damage sources call GetDamaged, pickups
 * call GetUpgrade, which also notifies Message, and heart displays read hp.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerBehaviour : MonoBehaviour {


    /// <summary>
    /// Holds the normals of non-trigger contacts reported by the physics step. FixedUpdate consumes
    /// them and then replaces the list.
    /// </summary>
    private List<Vector2> collisionNormals;
    private Rigidbody2D playerRigidbody;
    private ConstantForce2D playerForce;
    private LayerMask collisionCheck;
    public Collider2D mainCollider;
    public BoxCollider2D feetCollider;
    public Message sendMessageTo;

   
   
    private float knockbackTimeLeft = 0f;
    private Vector2 knockbackDirection;

    private int timesJumped = 0;
    private int timesDashed = 0;
    private float dashTimeLeft = 0f;
    private Vector2 dashDirection;
    private bool dashButtonPressed = false;
    /// <summary>
    /// Seconds left during which a jump still counts as a ground jump. It is reset to canJumpTime
    /// while grounded and counts down otherwise.
    /// </summary>
    private float leftGround = 0;
    private bool jumpPressed = false;
    /// <summary>
    /// False from takeoff until the rise ends. While it is false, UsesMovementSkill is true, which
    /// blocks ground resets and new jumps. It starts false and is set on the first step with jump
    /// released and no upward speed.
    /// </summary>
    private bool jumpEnded = false;
    private bool unlockedGlide = false;
    private Animator animator;

    public int hp;
    public Transform spawnPosition;

    //modifiers
    public int numberOfAirJumps = 1;
    public int numberOfDashes = 1;
    public float movementMultiplier = 1f;
    public float jumpMovementMultiplier = 1f;
    public float jumpMultiplier = 50f;

    public float jumpReduction = 0.01f;
    public float jumpCancelReduction = 0.95f;
    public float canJumpTime = 0.1f;

    public float walkSpeed = 3f;
    public float runSpeed = 6f;
    public float dashSpeed = 100f;
    public float dashBuildUp = 0.1f;
    public float dashTime = 0.5f;
    public float dashLag = 0.1f;
    public float drag = 0.7f;
    public float gravity = 1f;
    public float axisThreshhold = 0.1f;
    public float knockbackSpeed = 30f;
    public float knockbackTime = 0.5f;
    public float glideSpeed = 0.1f;
    public float glideMovingFactor = 0.5f;

    //direction the player is looking at
    private Vector2 lookingDirection = new Vector2(1, 0);
    public int maxHp = 3;

    // Use this for initialization
    void Start()
    {
        collisionNormals = new List<Vector2>();
        playerRigidbody = GetComponent<Rigidbody2D>();
        playerForce = GetComponent<ConstantForce2D>();
        collisionCheck = LayerMask.GetMask("Level");
        animator = GetComponent<Animator>();

        hp = maxHp;
    }


    void FixedUpdate()
    {
        // Counts down on every step, grounded or not; the grounded branch below restores it.
        leftGround -= Time.fixedDeltaTime;

        bool isGrounded = feetCollider.IsTouchingLayers(collisionCheck);


        float horizontalMove = Input.GetAxisRaw("Horizontal");
        float verticalMove = Input.GetAxisRaw("Vertical");
        Vector2 velocity = playerRigidbody.velocity;
        Vector2 force = playerForce.force;

        //set normal movement
        if (isGrounded)
        {

            // On ground, the horizontal force follows the input directly. Jump and dash counters
            // reset only when no skill is running.
            force.x = horizontalMove * movementMultiplier;
            if (!UsesMovementSkill())
            {
                timesDashed = 0;
                timesJumped = 0;
                leftGround = canJumpTime;
            }
        }
        else
        {
            // In the air, the force blends its previous value with the input. For example, with
            // multiplier 0.8, old force 1, input -1 and movementMultiplier 1, the result is 0.8 -
            // 0.2 = 0.6. At 1 the force stays as it was at takeoff.
            force.x = force.x * jumpMovementMultiplier + horizontalMove * movementMultiplier * (1 - jumpMovementMultiplier);
        }


        //drag
        velocity.x = velocity.x * drag;


        // Drag was already applied once above, and it is applied again when there is no input or
        // the input opposes the motion. For example, with drag 0.7 and no input, 4 becomes 4 × 0.7
        // × 0.7 = 1.96.
        if (horizontalMove < axisThreshhold && horizontalMove > -axisThreshhold)
        {
            velocity.x = velocity.x * drag;
        }
        else if (velocity.x * horizontalMove < 0)
        {
            velocity.x = velocity.x * drag;

        }
        //limit speed
        float walkSpeedValue = walkSpeed;
        // runSpeed is the cap unless SlowDown is held past the threshold, in which case the cap is
        // walkSpeed.
        if (Input.GetAxisRaw("SlowDown") <= axisThreshhold)
        {
            walkSpeedValue = runSpeed;
            
        }
        if (velocity.x > walkSpeedValue)
        {
            velocity.x = walkSpeedValue;
        }
        else if (velocity.x < -walkSpeedValue)
        {
            velocity.x = -walkSpeedValue;
        }

        //jump condition
        float jumpAxis = Input.GetAxisRaw("Jump");
        // A jump needs no active skill and either time left in the leftGround window or an unused
        // air jump.
        bool jumpCondition = !UsesMovementSkill() && (leftGround > 0 || timesJumped < numberOfAirJumps);

        //start jump
        if (jumpAxis > axisThreshhold && !jumpPressed && jumpCondition)
        {
            // Inside the window the jump is free. After the window it consumes an air jump.
            // Setting leftGround to 0 on takeoff makes the next jump an air jump.
            if (leftGround <= 0)
            {
                //air jumps from side of ground
                timesJumped++;
            }

            // Vertical force and speed are cleared before the impulse, so the jump height does not
            // depend on prior falling speed.
            force.y = 0;
            velocity.y = 0;

            playerRigidbody.AddForce(new Vector2(0, jumpMultiplier));
            leftGround = 0;
            jumpEnded = false;

        }
        else if (jumpAxis > axisThreshhold && !jumpEnded)
        {
            // While jump stays held, full height is allowed; jumpEnded is set once vertical speed
            // stops being positive.
            force.y = -gravity;

            if (velocity.y <= 0)
            {
                jumpEnded = true;
            }
        }
        else
        {
            // After release, upward speed shrinks each step. For example, at 0.95, a speed of 10
            // becomes 9.5, then 9.025, which gives shorter hops.
            force.y = -gravity;
            if (velocity.y > 0)
            {
                //end jump prematurely
                velocity.y = velocity.y * jumpCancelReduction;
            }
            else
            {
                jumpEnded = true;
            }
        }
        // The button state is remembered, so holding jump never retriggers a takeoff; a new press
        // is needed.
        jumpPressed = (jumpAxis > axisThreshhold);

        //correct wrong forces of gravity towards walls / ground
        foreach (Vector2 normal in collisionNormals)
        {
            // This equals the dot product of force and normal. When it is negative, the force
            // points into the surface and that component is removed. For example, force (0,-1) on
            // ground normal (0,1) gives -1, and force becomes (0,0).
            float projectedForce = force.magnitude * Mathf.Cos(Vector2.Angle(force, normal) * Mathf.Deg2Rad);
            if (projectedForce < 0)
            {
                force -= projectedForce * normal;
            }
        }

        //switch direction
        if (horizontalMove > axisThreshhold || horizontalMove < -axisThreshhold)
        {
            // The sign keeps the last facing when the stick is released; dashes without input use
            // it.
            lookingDirection.x = Mathf.Sign(horizontalMove);
        }

        if(Input.GetAxisRaw("Dash") > axisThreshhold)
        {
            // A dash starts only on a new press, with dashes remaining and no dash running.
            // FreezeAll holds the body still during the build-up.
            if (!dashButtonPressed && numberOfDashes > timesDashed && dashTimeLeft <= 0)
            {
                animator.SetBool("DashStarted", true);
                dashButtonPressed = true;
                dashTimeLeft = dashBuildUp + dashTime + dashLag;
                timesDashed++;
                playerRigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
            }
        }
        else
        {
            dashButtonPressed = false;
        }

        // The phase follows from the time left. With buildUp 0.1, dashTime 0.5 and lag 0.1, the
        // total is 0.7: above 0.6 is build-up, 0.6 to 0.1 is moving, and below 0.1 is lag.
        if (dashTimeLeft > 0)
        {
            dashTimeLeft -= Time.fixedDeltaTime;

            if (dashTimeLeft > dashTime + dashLag)
            {
                velocity = Vector2.zero;
                force = Vector2.zero;
                if(Mathf.Abs(horizontalMove) > axisThreshhold || Mathf.Abs(verticalMove) > axisThreshhold)
                {
                    // The direction is resampled on every build-up step, so the last input before
                    // moving wins. Normalizing makes diagonals as fast as straight dashes.
                    dashDirection = new Vector2(horizontalMove, verticalMove);
                } else
                {
                    dashDirection = new Vector2(lookingDirection.x, 0);
                }

                dashDirection.Normalize();
                dashDirection *= dashSpeed;

            }
            else if (dashTimeLeft < dashLag)
            {
                animator.SetBool("DashStarted", false);
                animator.SetBool("DashMoving", false);
            }
            else
            {
                animator.SetBool("DashMoving", true);
                force = Vector2.zero;
                float dashMovingTimeLeft = dashTimeLeft - dashLag;
                // Speed falls linearly from 2×dashSpeed to dashSpeed as
                // dashMovingTimeLeft/dashTime goes from 1 to 0. For example, with dashSpeed 100
                // the player starts at 200 and is at 150 halfway.
                velocity = dashDirection + dashDirection * (dashMovingTimeLeft / dashTime);
                // The build-up freeze is released so the body can move, keeping only rotation
                // locked.
                playerRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
            }
        }

        if (knockbackTimeLeft > 0)
        {
            // Knockback uses the same falloff, from 2×knockbackSpeed down to knockbackSpeed. It
            // runs after the dash code, so it overrides dash velocity.
            velocity = knockbackDirection + knockbackDirection * (knockbackTimeLeft / knockbackTime);
            knockbackTimeLeft -= Time.deltaTime;
        }

        if(unlockedGlide && Input.GetAxisRaw("Glide") > axisThreshhold)
        {
            if(velocity.y < 0)
            {
                // Falling speed is scaled by glideSpeed×(1+glideMovingFactor−|vx|/cap). For
                // example, with 0.1 and 0.5 while standing, the factor is 0.15, so a fall of 10
                // becomes 1.5; at the cap the factor is 0.05. The scaling repeats every step.
                velocity.y *= glideSpeed * (1 + glideMovingFactor - Mathf.Abs(velocity.x) / walkSpeedValue);
            }
        }

        // Results are written back, and the list is replaced so the next step sees only fresh
        // contacts.
        playerForce.force = force;
        playerRigidbody.velocity = velocity;
        collisionNormals = new List<Vector2>();
    }


    void OnCollisionStay2D(Collision2D collisionInfo)
    {
        // Trigger contacts are skipped, so pickups and damage triggers never cancel forces.
        if (!collisionInfo.collider.isTrigger)
        {
            foreach (ContactPoint2D point in collisionInfo.contacts)
            {
                collisionNormals.Add(point.normal);
            }
        }
    }

    private bool UsesMovementSkill()
    {
        // A skill is active while a jump is still rising, a dash is running or knockback is
        // running.
        return !jumpEnded || dashTimeLeft > 0 || knockbackTimeLeft > 0;
    }

    private void InterruptStartups()
    {
        // Only a dash still in build-up is cancelled, and its freeze is released. The spent dash
        // still counts in timesDashed.
        if(dashTimeLeft > dashLag + dashTime)
        {
            dashTimeLeft = 0;
            playerRigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;
        }
    }

    public void GetUpgrade(UpgradeBehaviour.UpgradeType type)
    {
        switch (type)
        {
            case UpgradeBehaviour.UpgradeType.AirJump:
                numberOfAirJumps++;
                break;
            
            case UpgradeBehaviour.UpgradeType.Dash:
                numberOfDashes++;
                break;
            case UpgradeBehaviour.UpgradeType.HighJump:
                // Multiplicative upgrades compound. For example, two HighJump pickups give 1.5 ×
                // 1.5 = 2.25 times the impulse.
                jumpMultiplier *= 1.5f;
                break;
            case UpgradeBehaviour.UpgradeType.Glide:
                unlockedGlide = true;
                break;
            case UpgradeBehaviour.UpgradeType.SpeedUp:
                movementMultiplier *= 1.3f;
                break;
            case UpgradeBehaviour.UpgradeType.LifeUpgrade:
                // A life upgrade raises the maximum and also fills the new heart.
                maxHp++;
                hp++;
                break;
        }

        sendMessageTo.SetMessage(type);
    }

    public void GetDamaged(Vector2 collisionDirection, Collider2D playerColliderHit, int dmg)
    {
        // Only hits on mainCollider count, so contacts reaching the feet collider are ignored.
        if (playerColliderHit != mainCollider)
        {
            return;
        }

        // Knockback applies unless the dash is in its moving phase, where the player is not pushed
        // back; damage below still applies.
        if (dashTimeLeft < dashLag || dashTimeLeft > dashLag + dashTime)
        {
            InterruptStartups();
            playerRigidbody.velocity = Vector2.zero;

            knockbackTimeLeft = knockbackTime;
            knockbackDirection = collisionDirection * knockbackSpeed;

        }
        Debug.Log("hit");

        //damage from the level without its own damage model is indicated by dmg == 0
        if(dmg > 0)
        {
            // When hp reaches zero or below, Death respawns the player.
            hp -= dmg;
            if(hp <= 0)
            {
                Death();
            }
        }
    }

    private void Death()
    {
        // Death only teleports the player and restores hp; velocity, knockback and dash timers are
        // left as they are.
        transform.position = spawnPosition.position;

        hp = maxHp;
    }
}
