/*
 * Drives the player's vehicle each frame. It reads the joystick, plus arrow keys in the editor,
 * turns vertical input into speed and horizontal input into rotation, and writes a smoothed
 * velocity to the Rigidbody2D. Speed works in layers: currentMovementSpeed ramps toward
 * movementSpeed, CountAcceleratedMovementSpeed raises movementSpeed toward maxAccMs, and
 * CountBrakingSpeed caps the speed. The flags allowControl, permissionToMoveForward,
 * permissionToRotate and accelerationDisabled, toggled through public methods, each gate a part of
 * Update. The vehicle also handles falling into hazards, stuns and deaths from triggers and
 * collisions, and keeps a shadow sprite matched to itself every frame.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Vehicle : MonoBehaviour
{
    public float movementSpeed;
    private float defaultMovementSpeed;
    private Rigidbody2D rigidBody2d;
    public string vehicleName;


    /// <summary>
    /// Per-frame rotation step in degrees from the previous Rotate call; hard rotation ramps up
    /// from it, to a cap of 2.7.
    /// </summary>
    private float lastRotationStep = 0;
    private float brakingMs = 0;
    /// <summary>
    /// maxAccMs is the top speed under acceleration. accelerateMs is the working target that
    /// acceleration raises and braking lowers.
    /// </summary>
    private float maxAccMs;
    private float accelerateMs;
    private bool accelerationDisabled = false;

    private bool immortal = false;

    private JoystickColorHandler joystickColorHandler;
    private Joystick joystick;

    private int originalSortingOrder;
    /// <summary>
    /// The speed actually applied along transform.up; it chases movementSpeed and is zeroed by
    /// stuns.
    /// </summary>
    private float currentMovementSpeed;

    public Sprite powerupSprite;

    public GameObject shadowSprite;
    private SpriteRenderer shadowSpriteSr;
    private SpriteRenderer sr;

    public Vector3 shadowDirection;

    public string special;

    public float quickSandAbsorbingSpeed = 1;

    private Animator animator;
    private Driver driver;

    private float animationSpeed = 0;

    public float normalAccStep = 3.2f;
    public float accelerationBoundary = 1.5f;
    public float frictionBrakeStep = 1.3f;
    /// <summary>
    /// Thresholds on converted stick values: a pull below brakingBoundary brakes, magnitudes above
    /// 0.99 rotate hard, and magnitudes between 0.1 and 0.7 rotate slowly.
    /// </summary>
    private float brakingBoundary = -0.85f;
    private float hardRotationConstraint = 0.99f;
    private float smallRotationMinConstraint = 0.1f;
    private float smallRotationMaxConstraint = 0.7f;

    private float arrowRotationSpeed = 0;

    private bool noClip = false;

    /// <summary>
    /// Number of hazard zones currently pulling the vehicle in; StartFallingTo raises it and
    /// StopFalling lowers it.
    /// </summary>
    public int lavaColls = 0;
    public float lavaKillTimer = 0;
    public Vector3 originalScale;
    public bool isFalling = false;
    private Vector3 fallingTo;
    private float step;
    /// <summary>
    /// Set once the fall has shrunk the vehicle to 0.95 scale or below; after that StopFalling no
    /// longer rescues it.
    /// </summary>
    private bool beyondHelp = false;

    public bool permissionToMoveForward = true;
    private bool permissionToRotate = true;

    private float smallAccelerationMinConstraint = 0.2f;

    private Vector2 curVel;

    public float shadowDistance = 0.1f;

    /// <summary>
    /// Sum and count of the first maxCount frame times; see CountAverageDeltatime for how
    /// myDeltaTime is derived from them.
    /// </summary>
    private float deltaTimeCounter = 0;
    private int deltaCount = 0;
    private float myDeltaTime;

    public float friction = 6;
    private int maxCount = 30;

    public CameraMovement camMovement;

    private bool stunned = false;
    private float stunTime;

    private SpecialSkill specialSkill;

    private bool userTookHeadStart = false;

    public GameObject stunObj;

    public EffectSoundManager effectSoundManager;

    private bool allowControl = true;

    [HideInInspector]
    public BoxCollider2D hitCollider;

    /// <summary>
    /// The fall shrinks the scale toward this zero vector with SmoothDamp. Shrinking starts after
    /// timeToDie seconds in the hazard and uses timeToFall as the smoothing time.
    /// </summary>
    private Vector3 fallingToScale = new Vector3(0, 0, 0);
    private float timeToDie = 0.06f;
    private float timeToFall = 0.5f;
    private Vector3 cur = Vector3.zero;

    private float fallingSpeed = 1;

    /// <summary>
    /// Enemy ammo hits the vehicle can take; the third hit kills.
    /// </summary>
    private int hp = 3;

    private DeathManager deathManager;
    
    void Awake() {
        animationSpeed = 0;
        animator = GetComponent<Animator>();
        // These speeds use movementSpeed as set in the inspector, before Start copies it to
        // defaultMovementSpeed; for example, movementSpeed 5 gives maxAccMs 7.
        float maxAccConstraint = 1.4f;
        maxAccMs = maxAccConstraint * movementSpeed;
        accelerateMs = movementSpeed;
        // Falls back to a scene object found by name when no shadow is assigned.
        if (shadowSprite == null) {
            shadowSprite = GameObject.Find("vehicleShadow");
        }
        shadowSpriteSr = shadowSprite.GetComponent<SpriteRenderer>();
        
        // The offset direction is computed once, so the shadow keeps the same world-space offset
        // however the vehicle turns later.
        shadowDirection = -transform.TransformDirection(Quaternion.AngleAxis(25, Vector3.right) * transform.forward);
        shadowSprite.transform.localEulerAngles = transform.localEulerAngles;
        shadowSprite.transform.position = transform.position + shadowDistance * shadowDirection;

        sr = GetComponent<SpriteRenderer>();
        shadowSpriteSr.sprite = sr.sprite;

        // The next two lines read driver, so it must be assigned by this point; SetDriver is the
        // shown way to assign it.
        GetComponent<Driver>().Initialize(this);
        driver.GetAnimator().SetTrigger("StartRefresh");
        driver.GetAnimator().SetTrigger("EndRefresh");

        // Kept so that StopFalling can tween the vehicle back to full size.
        originalScale = transform.localScale;

        camMovement = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraMovement>();

        deathManager = GetComponent<DeathManager>();
    }
    void Start()
    {
        // Captured before acceleration starts overwriting movementSpeed, so it keeps the base
        // speed.
        defaultMovementSpeed = movementSpeed;
        rigidBody2d = GetComponent<Rigidbody2D>();
        originalSortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
        joystickColorHandler = GameObject.FindGameObjectWithTag("JoystickColorHandler").GetComponent<JoystickColorHandler>();
        joystick = GameObject.FindGameObjectWithTag("JoystickColorHandler").GetComponent<Joystick>();
        specialSkill = GetComponent<SpecialSkill>();
        effectSoundManager = GameObject.FindGameObjectWithTag("MusicEffectPlayer").GetComponent<EffectSoundManager>();
    }

    public void RemoveControls() {
        allowControl = false;
    }

    public void RestoreControls() {
        allowControl = true;
    }

    /// <summary>
    /// Lowers the overlap count. Only leaving every hazard zone before the point of no return
    /// restores the scale and clears the fall, but the animator is re-enabled in every case.
    /// </summary>
    public void StopFalling() {
        lavaColls--;
        if (lavaColls == 0 && !beyondHelp) {
            isFalling = false;
            lavaKillTimer = 0;
            transform.DOScale(originalScale, 0.1f);
        }
        animator.enabled = true;

    }

    /// <summary>
    /// Each call counts one more overlapping hazard, and the latest target position replaces the
    /// earlier one.
    /// </summary>
    public void StartFallingTo(Vector3 fallingPos) {
        fallingTo = fallingPos;
        isFalling = true;
        lavaColls++;
        animator.enabled = false;
    }

    void Update()
    {   


        if (isFalling) {
            // Drifts toward the hazard point at fallingSpeed units per second.
            step = fallingSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, fallingTo, step);
            // The scale only reaches 0.95 or below once the shrinking below has started, so this
            // runs when the fall can no longer be undone: it plays the sound, stops motion and
            // rotation and disables the special skill.
            if (transform.localScale.x <= 0.95f && !beyondHelp) {
                effectSoundManager.PlayHoleDroppingSound();
                StopMotion();
                StopMoving();
                this.DenyRotating();
                GetComponent<SpecialSkill>().enabled = false;
                beyondHelp = true;
            }

            lavaKillTimer += Time.deltaTime;
            
            // Shrinking starts after 0.06 s in the hazard, or at once when more than four hazard
            // zones overlap.
            if (lavaKillTimer >= timeToDie || lavaColls > 4) {
                transform.localScale = Vector3.SmoothDamp(transform.localScale, fallingToScale, ref cur, timeToFall);
                // fallingToScale is zero, so this waits until the scale vector's length is at most
                // 0.05; from a unit scale, of length about 1.73, that means shrinking to about 3
                // percent.
                if ((transform.localScale.magnitude - fallingToScale.magnitude) <= 0.05f) {
                    isFalling = false;
                    GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Empty);
                }
            }
            SyncShadow();
        }

        
        
        if (allowControl) {
                // Acceleration and braking adjust the speed targets first, so the forward movement
                // below applies them in the same frame.
                if (!accelerationDisabled) {
                    JoystickVerticalMovementLogic();
                }

            if (permissionToMoveForward) {
                float joystickVert = joystick.GetConvertedStickVerticalValue();
                // Must run before myDeltaTime is used below. During the first 30 calls myDeltaTime
                // keeps its starting value of 0, so speed does not change yet.
                CountAverageDeltatime();
                // Velocity eases toward the facing direction at the current speed, so turning
                // bends the path gradually. With friction 6 and a 0.02 s frame, 12 percent of the
                // gap closes each frame.
                curVel = Vector2.Lerp(curVel, transform.up * currentMovementSpeed, friction * myDeltaTime);
                rigidBody2d.velocity = curVel;
                // Holding forward raises speed by normalAccStep per second up to movementSpeed.
                // Releasing lowers it by frictionBrakeStep per second, and it can dip slightly
                // below zero for one frame before the next frame sets it to 0.
                if (Input.GetKey(KeyCode.UpArrow) || joystickVert > 0) {
                    if (currentMovementSpeed < movementSpeed)
                        currentMovementSpeed += myDeltaTime * normalAccStep;
                    else
                        currentMovementSpeed = movementSpeed;
                } else if (currentMovementSpeed > 0) {
                    currentMovementSpeed -= myDeltaTime * frictionBrakeStep;
                } else {
                    currentMovementSpeed = 0;
                }

                //No clip.
                if (noClip) {
                    // While noClip is on, which Z sets along with turning the collider off, speed
                    // is forced to 10 and the vehicle draws above other sprites. S turns the
                    // collider back on, restores the draw order and stops the vehicle.
                    currentMovementSpeed = 10;
                    ShowOver();
                }
                if (Input.GetKey(KeyCode.Z)) {
                    GetComponent<CircleCollider2D>().enabled = false;
                    noClip = true;
                }
                if (Input.GetKey(KeyCode.S)) {
                    GetComponent<CircleCollider2D>().enabled = true;
                    ShowUnder();
                    noClip = false;
                    currentMovementSpeed = 0;
                }
            }

                // Animation speed follows movement; for example, speed 2 plays at half rate. A
                // negative speed keeps the previous rate.
                if (currentMovementSpeed >= 0) {
                    animationSpeed = currentMovementSpeed / 4; //Speed
                }
                animator.speed = animationSpeed;
                driver.GetAnimator().speed = animationSpeed;

                // Arrow-key steering runs only in the editor, on top of the joystick Rotate call
                // below.
                if (Application.isEditor) {
                    HandleKeyboardControls();
                }

            

            float joystickHorizontalValue = joystick.GetConvertedStickHorizontalValue();

            // While stunned, the timer counts down, speed is held at 0 and rotation is skipped.
            // When the timer runs out, the stun marker hides and the skill cooldown flags are
            // cleared.
            if (stunned) {
                stunObj.SetActive(true);
                stunTime -= myDeltaTime;
                currentMovementSpeed = 0;
                specialSkill.showFullCooldown = true;
                if (stunTime < 0) {
                    stunObj.SetActive(false);
                    specialSkill.showFullCooldown = false;
                    specialSkill.cooldownRunning = false;
                    stunned = false;
                }
            } else {
                Rotate(joystick.GetConvertedStickHorizontalValue());
            }          

            // Turning in place still plays the animations, at a slow 0.2 rate, so the turn is
            // visibly animated.
            if (currentMovementSpeed == 0) {
                if (joystickHorizontalValue > smallRotationMinConstraint || joystickHorizontalValue < -smallRotationMinConstraint) { 
                    if (permissionToRotate) {
                        animator.speed = 0.2f;
                        driver.GetAnimator().speed = 0.2f;
                    }
                }
            }
           
        } else {
            // Controls are off here. Pushing forward while the countdown is between 3 and Go flags
            // a head start. Otherwise, when the start boost is enabled and no head start was
            // taken, speed is set straight to maxAccMs. Averaging frame times here lets
            // myDeltaTime be ready once control is given.
            if (joystick.GetConvertedStickVerticalValue() > 0 && !allowControl) {
                if (GameManager.manager.countDown.IsCountDownBetween3AndGo()) {
                    userTookHeadStart = true;
                } else if (GameManager.manager.countDown.startBoostEnabled && !userTookHeadStart) {
                    currentMovementSpeed = maxAccMs;
                }
                this.CountAverageDeltatime();
            }
        }  
        // Runs every frame after any movement or rotation, so the shadow matches the final pose.
        SyncShadow();
           
        
    }
    

    /// <summary>
    /// Averages the first maxCount (30) frame times and uses the result as myDeltaTime, then
    /// switches to the raw Time.deltaTime. For example, 30 frames of 0.02 s sum to 0.6, giving
    /// 0.02. Before the 30th call, myDeltaTime keeps its previous value.
    /// </summary>
    private void CountAverageDeltatime() {
        if (deltaCount < maxCount) {
            deltaCount++;
            deltaTimeCounter += Time.deltaTime;
            if (deltaCount == maxCount) {
                myDeltaTime = deltaTimeCounter / maxCount;
            }
        } else {
            myDeltaTime = Time.deltaTime;
        }
    }

    

    /// <summary>
    /// Arrow keys ramp a virtual stick value. Right starts it at 0.1 and adds 1.8 per second,
    /// clamping it at 1, and a value left over from the opposite side jumps straight to 0.1. At
    /// 0.02 s frames it takes 25 frames to pass 0.99 and switch to hard rotation. Releasing both
    /// keys resets it to 0.
    /// </summary>
    private void HandleKeyboardControls() {
        if (allowControl) {
            if (Input.GetKey("right")) {
                float minSpeed = 0.1f;
                float acceleration = 1.8f;
                if (arrowRotationSpeed >= 0 && arrowRotationSpeed < 1) {

                    if (arrowRotationSpeed < minSpeed) {
                        arrowRotationSpeed = minSpeed;
                    }
                    arrowRotationSpeed += myDeltaTime * acceleration;
                } else if (arrowRotationSpeed <= 0) {
                    arrowRotationSpeed = minSpeed;
                } else {
                    arrowRotationSpeed = 1;
                }
                Rotate(arrowRotationSpeed);
            } else if (Input.GetKey("left")) {
                // Mirror of the right branch with negative values, clamped at -1.
                float minSpeed = -0.1f;
                float acceleration = 1.8f;
                if (arrowRotationSpeed >= -1 && arrowRotationSpeed < 0) {

                    if (arrowRotationSpeed > minSpeed) {
                        arrowRotationSpeed = minSpeed;
                    }
                    arrowRotationSpeed -= myDeltaTime * acceleration;
                }  else if (arrowRotationSpeed >= 0) {
                    arrowRotationSpeed = minSpeed;
                } else {
                    arrowRotationSpeed = -1;
                }
                Rotate(arrowRotationSpeed);
            } else {
                arrowRotationSpeed = 0f;
                Rotate(arrowRotationSpeed);
            }
        }
    }
    

    
    /// <summary>
    /// Copies the position offset, scale, current sprite frame and rotation, so the shadow follows
    /// the animation and the shrink while falling.
    /// </summary>
    public void SyncShadow() {
        shadowSprite.transform.position = transform.position + shadowDistance * shadowDirection;
        shadowSprite.transform.localScale = transform.localScale;

        shadowSpriteSr.sprite = sr.sprite;
        shadowSprite.transform.localEulerAngles = transform.localEulerAngles;
    }

    /// <summary>
    /// Touching an Enemy body kills unless SetImmortal(true) is in effect.
    /// </summary>
    void OnCollisionEnter2D (Collision2D collision) {
        if (collision.gameObject.tag == "Enemy" && !immortal) {
            GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Empty);
        }
    }
    void OnTriggerEnter2D (Collider2D collider) {
        if (collider.tag == "Ravine") {
            // Only stored here; the cast requires the Ravine collider to be a BoxCollider2D.
            hitCollider = (BoxCollider2D)collider;
        } else if (collider.tag == "EnemyAmmo") {
            // Each hit costs one of the 3 hp; at 0 the enemy-ammo death scenario is shown.
            hp--;
            if (hp <= 0) {
                GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.EnemyAmmo);
            } 
        } else if (collider.tag == "Lava") {
            // Lava and water triggers kill on contact, apart from the gradual fall handled by
            // StartFallingTo.
            GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Lava);
        } else if (collider.tag == "Water") {
            GameManager.manager.ShowDyingMenu(DeathManager.DeathScenario.Water);
        }
    }

    void OnTriggerStay2D (Collider2D collider) {
        if (collider.gameObject.tag == "Absorb") {
            // Pulls the vehicle toward the absorbing object's position at quickSandAbsorbingSpeed
            // units per second while they overlap.
            this.transform.position = Vector3.MoveTowards(this.transform.position, collider.gameObject.transform.position, quickSandAbsorbingSpeed * myDeltaTime);
        }
    }

    public void EnableAllAnimations(bool value) {
        EnableChildrenAnimations(value);
        EnableVehicleAnimation(value);
    }

    public void EnableVehicleAnimation(bool value) {
        animator.enabled = value;
    }

    public void EnableChildrenAnimations(bool value) {
        // Only direct children are checked; Animators deeper in the hierarchy are untouched.
        for (int i=0;i<transform.childCount;i++) {
            GameObject child = transform.GetChild(i).gameObject;
            if (child.GetComponent<Animator>() != null) {
                child.GetComponent<Animator>().enabled = value;
            }
        }
        
    }

    /// <summary>
    /// Turns a stick value in -1..1 into a change of the z angle: negative values add degrees,
    /// positive values subtract them. It also sets the camera lerp time and lights the joystick
    /// arrow at a strength level of 1, 2 or 3.
    /// </summary>
    void Rotate(float value) {
        if (!permissionToRotate) {
            return;
        }

        //If joystick centered, stop rotating.
        if (value == 0 || (value > -smallRotationMinConstraint && value < smallRotationMinConstraint)) {
            // The test is strict, so a value of exactly ±0.1 skips this and takes the regular
            // 45-degree rate below.
            camMovement.SetLerpTime(2);
            joystickColorHandler.DeActivateHorizontalArrows();
                
            return;
        }

        float accStepFD = 2.7f;
        float frictionBrakeStepFD = 2.5f;
        int regularRotationStep = 45;
        int smallRotationStep = 20;

        float newStep = 0;

        bool sideIsLeft = value < 0 ? true : false;

        //Hard rotation
        if (value > hardRotationConstraint || value < -1 * hardRotationConstraint) {
            
            // Here the step is in degrees per frame and grows by 2.5 per second, up to 2.7. At
            // 0.02 s frames it gains 0.05 per frame, so starting from 0 it reaches the cap after
            // 54 frames.
            camMovement.SetLerpTime(4.5f);
            if (lastRotationStep < accStepFD) {
                lastRotationStep += myDeltaTime * frictionBrakeStepFD;
            } else {
                lastRotationStep = accStepFD;
            }
            newStep = lastRotationStep;
            
            joystickColorHandler.HandleHorizontalColor(sideIsLeft, 3);
            
        } else { //Regular rotation
            

            
            // Magnitudes strictly between 0.1 and 0.7 turn at 20 degrees per second; from 0.7 up
            // to 0.99, the turn is 45 degrees per second.
            if ((value > smallRotationMinConstraint && value < smallRotationMaxConstraint) ||
                (value > -1 * smallRotationMaxConstraint && value < -1 * smallRotationMinConstraint)) {
                camMovement.SetLerpTime(2);
                joystickColorHandler.HandleHorizontalColor(sideIsLeft, 1);
                newStep = smallRotationStep * myDeltaTime;
            } else {
                newStep = regularRotationStep * myDeltaTime;
                camMovement.SetLerpTime(2);
                joystickColorHandler.HandleHorizontalColor(sideIsLeft, 2);
            }   
        }

        if (sideIsLeft) {
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z + newStep);
        } else {
            transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z - newStep);
        }

        // Stored so that hard rotation continues from the latest step instead of from zero; for
        // example, after a 45-degree-per-second turn at 0.02 s frames, it resumes from 0.9.
        lastRotationStep = newStep;

        shadowSprite.transform.localEulerAngles = new Vector3(0, 0, transform.localEulerAngles.z);
    }

    /// <summary>
    /// Only a pull below -0.85 brakes: accelerateMs drops by 7.3 per second down to 0, and the
    /// current speed is capped at it. A milder backward pull only resets the brake arrow color.
    /// </summary>
    private void CountBrakingSpeed(float joystickVerticalValue) {
        float brakeStep = 7.3f;
        if (joystickVerticalValue < brakingBoundary) {
            if (accelerateMs > 0) {
                accelerateMs -= myDeltaTime * brakeStep;
            } else {
                accelerateMs = 0;
            }
            currentMovementSpeed = Mathf.Min(currentMovementSpeed, accelerateMs);
            joystickColorHandler.Brake();
        } else {
            joystickColorHandler.SetDefaultColorToVerticalArrow(JoystickColorHandler.JoystickValue.Brake);
        }
    }

    private void MakeBarrelRollToRight() {
        rigidBody2d.velocity = transform.right * 10;
    }

    /// <summary>
    /// Raises accelerateMs by 1 per second toward maxAccMs, but only when the value exceeds
    /// accelerationBoundary. Before that, it is lifted to at least the base speed, which undoes
    /// earlier braking. movementSpeed is overwritten on every call and is the ceiling the forward
    /// ramp in Update chases; base 5 gives maxAccMs 7, reached after 2 s of full acceleration.
    /// </summary>
    private void CountAcceleratedMovementSpeed(float joystickVerticalValue) {
        if (accelerateMs < defaultMovementSpeed) {
            accelerateMs = defaultMovementSpeed;
        }
        if (joystickVerticalValue > accelerationBoundary) {
            joystickColorHandler.Accelerate();
            if (accelerateMs < maxAccMs) {
                accelerateMs += myDeltaTime;
            } else {
                accelerateMs = maxAccMs; 
            }
        }

        movementSpeed = accelerateMs;
    }

    /// <summary>
    /// Values within ±0.2 form a dead zone that only resets the arrow colors; otherwise the sign
    /// chooses acceleration or braking.
    /// </summary>
    private void JoystickVerticalMovementLogic() {
        
            float joystickVerticalValue = joystick.GetConvertedStickVerticalValue();
            
                
            
            if (joystickVerticalValue > -1 * smallAccelerationMinConstraint && joystickVerticalValue < smallAccelerationMinConstraint) {
                joystickColorHandler.SetDefaultColorToVerticalArrows();
                return;
            }
            bool side = joystickVerticalValue > 0 ? true : false;

            if (side) {
                CountAcceleratedMovementSpeed(joystickVerticalValue);
            } else {
                CountBrakingSpeed(joystickVerticalValue);
            }
        
    }

    /// <summary>
    /// Restores the vehicle's starting sort order and puts the driver at order 351.
    /// </summary>
    public void ShowUnder() {
        GetComponent<SpriteRenderer>().sortingOrder = originalSortingOrder;
        GameObject driver = GetDriver();
        if (driver) {
            driver.GetComponent<SpriteRenderer>().sortingOrder = 351;
        }
    }

    /// <summary>
    /// Puts the driver one sort layer above the vehicle, so it stays on top while the vehicle is
    /// drawn over others.
    /// </summary>
    public void ShowOver() {
        GetComponent<SpriteRenderer>().sortingOrder = 700;
        GameObject driver = GetDriver();
        if (driver) {
            driver.GetComponent<SpriteRenderer>().sortingOrder = 701;
        }
    }

    public float GetOriginalMovementSpeed() {
        return defaultMovementSpeed;
    }

    public void SetOriginalMovementSpeed(float speed) {
        defaultMovementSpeed = speed;
    }

    /// <summary>
    /// Unlike StopMoving, this also freezes all animations and zeroes velocity. StopMoving only
    /// clears the flag, so Update stops writing velocity and the body keeps its current one. The
    /// Rigidbody2D is fetched here in case this runs before Start.
    /// </summary>
    public void StopMotion() {
        permissionToMoveForward = false;
        EnableAllAnimations(false);
        if (rigidBody2d == null) {
            rigidBody2d = GetComponent<Rigidbody2D>();
        }
        rigidBody2d.velocity = Vector2.zero;
    }

    public void StartMotion() {
        permissionToMoveForward = true;
        EnableAllAnimations(true);
    }

    public void StopMoving() {
        permissionToMoveForward = false;
    }

    public void StartMoving() {
        permissionToMoveForward = true;
    }

    public void DenyRotating() {
        permissionToRotate = false;
    }

    public void EnableRotating() {
        permissionToRotate = true;
    }

    public void DisableAcceleration() {
        accelerationDisabled = true;
    }

    public void EnableAcceleration() {
        accelerationDisabled = false;
    }

    public void SetImmortal (bool value) {
        immortal = value;
    }
    public void SetCurrentMoveSpeed(float speed) {
        currentMovementSpeed = speed;
    }

    public float GetCurrentMoveSpeed() {
        return currentMovementSpeed;
    }

    public Animator GetAnimator() {
        return animator;
    }

    public void SetDriver(Driver d) {
        driver = d;
    }

    public Driver GetDriverScript() {
        return driver;
    }

    /// <summary>
    /// Requires driver to have been set through SetDriver.
    /// </summary>
    public GameObject GetDriver() {
        return driver.GetDriverObject();
    }

    /// <summary>
    /// Sets the flags that the stun timer in Update clears when stunTime runs out, so the skill
    /// cooldown is held for the whole stun.
    /// </summary>
    public void Stun(float stunTime) {
        GetComponent<SpecialSkill>().showFullCooldown = true;
        GetComponent<SpecialSkill>().cooldownRunning = true;
        currentMovementSpeed = 0;
        stunned = true;
        stunObj.SetActive(true);
        this.stunTime = stunTime;
        effectSoundManager.PlayEnemyAmmoHitSound();
    }

    public Joystick GetJoystick() {
        return joystick;
    }

    /// <summary>
    /// This sideways velocity lasts only until Update next writes curVel, which happens every frame
    /// while forward movement is permitted.
    /// </summary>
    public void SlideToLeft() {
        rigidBody2d.velocity = transform.right * -1 * 10;
    }

    public void SlideToRight() {
        rigidBody2d.velocity = transform.right * 10;
    }

    public DeathManager GetDeathManager() {
        return deathManager;
    }
}
