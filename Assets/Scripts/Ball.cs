/*
 * Keeps the ball attached to the player until it is fired, then drives its Rigidbody velocity from
 * a travel angle and the current mSpeed. Brick collisions go through destroyBrick: a fireball hits
 * every brick inside the mFireballObject trigger, and type 3 bricks chain their explosion into
 * their neighbours. After every collision the velocity is rebuilt at the current speed, and each
 * unpaused frame eases the speed back toward its default. pause and resume must be called as a
 * pair, because resume restores the velocity that pause saved.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;
using Random = UnityEngine.Random;

[Serializable]
public class Ball : MonoBehaviour
{
    /// <summary>
    /// Compared against Time.time, so a fireball lasts about 10 seconds from the last setFireball
    /// call.
    /// </summary>
    private int FIREBALL_CD = 10;
    private float mSpeed = 8f;
    /// <summary>
    /// Captured from mSpeed's starting value in Awake; updateSpeed drifts back to it and
    /// removeBuffs resets to it.
    /// </summary>
    private float mDefaultSpeed;
    public float mStickyBallOffset;
    /// <summary>
    /// The ball dies once its z falls below the player's z plus this offset.
    /// </summary>
    public float mBallScoreOffset;
    public BallCollisionTracker mFireballObject;
    public Transform mExplosionPrefab;
    public Transform mNormalTrail;
    public Transform mFireTrail;
    public Material mNormalMaterial;
    public Material mFireballMaterial;
    public Transform[] mPowers;
    private Player mPlayer;
    private GameHandeler mGameHandeler;
    private Preferences mPreferences;
    private bool mActive;
    private Vector3 mLastVelocity;
    private bool mFireball;
    private bool mPaused;
    /// <summary>
    /// Holds Time.time truncated to whole seconds. For example, a fireball set at 12.7 stores 12
    /// and ends once Time.time passes 22.
    /// </summary>
    private long mFireballTimer;

    private void Awake()
    {
        mDefaultSpeed = mSpeed;

        // The ball starts attached: velocity is zeroed, the collider is a trigger and the trails
        // are hidden.
        setActive(false);
        setFireball(false);

        mPlayer = (Player)GameObject.Find("Player").GetComponent(typeof(Player));
    }

    private void Start()
    {
        mGameHandeler = (GameHandeler)GameObject.Find("GameHandeler").GetComponent(typeof(GameHandeler));
        mPreferences = (Preferences)GameObject.Find("Preferences").GetComponent(typeof(Preferences));
    }

    private void Update()
    {
        if (mPaused)
            return;
        // A death check runs even while the ball is inactive, but only while unpaused.
        if (transform.position.z < mPlayer.transform.position.z + mBallScoreOffset)
        {
            die();
        }
        if (!mActive)
        {
            followPlayer();
        }

        if (mFireball)
        {
            if (Time.time > FIREBALL_CD + mFireballTimer)
                setFireball(false);
        }
        updateSpeed();
    }

    /// <summary>
    /// The rotation is in radians, measured from +x toward +z, and the magnitude is mSpeed; y is
    /// left unchanged. With init false, z is flipped when the ball is already moving toward -z, so
    /// it keeps its z direction. Example at speed 8 and rotation 1.745: x ≈ -1.39 and z ≈ 7.88.
    /// </summary>
    public void setVelocity(double rotation, bool init)
    {
        float x = Mathf.Cos((float)rotation) * mSpeed;
        float z = Mathf.Sin((float)rotation) * mSpeed;
        if (!init)
        {
            if (GetComponent<Rigidbody>().velocity.z < 0)
                z *= -1;
        }
        Vector3 velocity = GetComponent<Rigidbody>().velocity;
        velocity.x = x;
        velocity.z = z;
        GetComponent<Rigidbody>().velocity = velocity;
    }

    public void pause()
    {
        mLastVelocity = GetComponent<Rigidbody>().velocity;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        mPaused = true;
    }

    /// <summary>
    /// Adding timeDiff pushes the fireball's end time back by the length of the pause, in the
    /// seconds scale that Time.time uses.
    /// </summary>
    public void resume(int timeDiff)
    {
        GetComponent<Rigidbody>().velocity = mLastVelocity;
        if (mFireball)
            mFireballTimer += timeDiff;
        mPaused = false;
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (mPaused)
            return;
        if (collision.transform.tag == "Brick")
        {
            // The brick actually struck is not used directly. Every brick in the fireball's
            // trigger volume is hit with explosion true, so type 2 bricks also take damage.
            if (mFireball)
            {
                //play explosion particle
                Instantiate(mExplosionPrefab, transform.position, mExplosionPrefab.rotation);
                Array collisions = mFireballObject.getCollisions();
                for (int i = 0; i < collisions.length; i++)
                {
                    Collider collider = (Collider)collisions[i];
                    // A brick that an exploding brick's chain already destroyed stays listed
                    // until the end of the frame; it is not hit again.
                    if (collider != null && ((Brick)collider.gameObject.GetComponent(typeof(Brick))).isActive())
                        destroyBrick(collider.transform, true);
                }
                mGameHandeler.playSound(3);
            }
            else
            {
                // A plain hit passes explosion false, so a type 2 brick is left untouched and no
                // sound plays.
                destroyBrick(collision.transform, false);
            }

        }
        // Runs after every collision, not only with bricks, so the bounced velocity is rescaled to
        // mSpeed and any near-horizontal angle is corrected.
        updateVelocity();
    }

    /// <summary>
    /// explosion true bypasses the type 2 guard. A type 3 brick marks itself inactive before
    /// recursing, so neighbours that list it do not re-enter it, and the chain spreads through
    /// every active brick its tracker holds.
    /// </summary>
    public void destroyBrick(Transform brickTransform, bool explosion)
    {
        var brick = (Brick)brickTransform.gameObject.GetComponent(typeof(Brick));
        if ((brick.getType() != 2) || explosion)
        {
            if (brick.getType() == 3)
            {
                Instantiate(mExplosionPrefab, brickTransform.position, mExplosionPrefab.rotation);
                brick.setActive(false);
                Array collisions = brick.getCollisions();
                for (int i = 0; i < collisions.length; i++)
                {
                    Collider collider = (Collider)collisions[i];
                    if (collider != null)
                    {
                        Brick neighbour = (Brick)collider.gameObject.GetComponent(typeof(Brick));

                        if (neighbour.isActive())
                        {
                            if (brickTransform != collider.transform)
                                destroyBrick(collider.transform, true);
                        }

                    }
                }
                mGameHandeler.playSound(3);
            }
            // Returns true only when the brick reached zero health. Only then can a powerup drop
            // and the remaining bricks be checked.
            if (brick.removeHealth(1))
            {
                // The integer Random.Range excludes its maximum, so it yields 1 to 99, and fewer
                // than 15 gives a 14 in 99 chance.
                if (Random.Range(1, 100) < 15)
                {
                    var powerup = 0;
                    if (Random.Range(1, 100) < 75)
                    {
                        int[] normal = mGameHandeler.getNormalPowerups();
                        powerup = normal[Random.Range(0, normal.Length)];
                    }
                    else
                    {
                        int[] rare = mGameHandeler.getRarePowerups();
                        powerup = rare[Random.Range(0, rare.Length)];
                    }
                    // The powerup ids are treated as 1-based, so id 1 selects mPowers[0].
                    powerup--;
                    var powerupsObject = GameObject.Find("Powerups").transform;
                    var size = brick.getSize();
                    // Spawns at the brick's position, raised by a quarter of its collider height.
                    Vector3 powerupPosition = new Vector3(brickTransform.position.x, brickTransform.position.y + size.y / 4, brickTransform.position.z);
                    Transform powerupObject = Instantiate(mPowers[powerup], powerupPosition, mPowers[powerup].transform.rotation);
                    powerupObject.transform.parent = powerupsObject;
                }
                mGameHandeler.checkRemainingBricks();
                mGameHandeler.playSound(2);
            }
            else
                mGameHandeler.playSound(1);
        }
    }

    public void updateVelocity()
    {
        if (mPaused)
            return;
        // A cap of about 3.27°. Any angle within the cap of the x axis (0 or ±π) is turned π/4
        // away from it. For example, 0.03 becomes about 0.815.
        var cap = 0.05711987f;
        double rotation = Mathf.Atan2(GetComponent<Rigidbody>().velocity.z, GetComponent<Rigidbody>().velocity.x);
        if (rotation > 0 && rotation < cap)
            rotation += Mathf.PI / 4;
        else if (rotation < Mathf.PI && rotation > Mathf.PI - cap)
            rotation -= Mathf.PI / 4;
        else if (rotation < 0 && rotation > -cap)
            rotation -= Mathf.PI / 4;
        else if (rotation > -Mathf.PI && rotation < -Mathf.PI + cap)
            rotation += Mathf.PI / 4;
        // init is true because the angle from Atan2 already carries the z direction.
        setVelocity(rotation, true);
    }

    public void updateSpeed()
    {
        // A drift of 0.2 speed units per second. From 10, the speed reaches the 8.2 snap band
        // after about 9 seconds.
        var step = 0.2f * Time.deltaTime;
        if (mSpeed > mDefaultSpeed)
            addSpeed(-step);
        else if (mSpeed < mDefaultSpeed)
            addSpeed(step);
    }

    /// <summary>
    /// The speed is clamped to the range 4 to 16, then snapped to the default within ±0.2. Each
    /// call reapplies the velocity.
    /// </summary>
    public void addSpeed(float s)
    {
        mSpeed += s;
        if (mSpeed > 16f)
            mSpeed = 16f;
        if (mSpeed < 4f)
            mSpeed = 4f;
        if (mSpeed > mDefaultSpeed - 0.2f && mSpeed < mDefaultSpeed + 0.2f)
            mSpeed = mDefaultSpeed;
        updateVelocity();
    }

    public void fire()
    {
        setActive(true);
        // 0.1745 rad is 10°. The integer Random.Range(0, 2) returns 0 or 1, which picks a launch
        // of 10° left or right of +z.
        var tilt = 0.17453294f;
        tilt *= Random.Range(0, 2)!=0 ? -1 : 1;
        // setActive has just zeroed the velocity, so its z is not negative and no flip happens.
        setVelocity((Mathf.PI / 2) + tilt, false);
    }

    public void die()
    {
        Destroy(gameObject);
        mGameHandeler.addBallsActive(-1);
    }

    public void touchClick()
    {
        if (!mActive)
            fire();
    }

    /// <summary>
    /// While inactive the collider is a trigger, so the attached ball does not bounce off anything.
    /// Velocity is zeroed on both transitions.
    /// </summary>
    public void setActive(bool b)
    {
        mActive = b;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        transform.GetComponent<Collider>().isTrigger = !b;
        hideTrails(!b);
    }

    public bool isActive()
    {
        return mActive;
    }

    public void setFireball(bool b)
    {
        mFireballObject.gameObject.SetActive(b);
        mFireball = b;
        setFireTrail(b);
        if (b)
            GetComponent<Renderer>().material = mFireballMaterial;
        else
            GetComponent<Renderer>().material = mNormalMaterial;

        // The timer is reset whether the fireball is being switched on or off.
        mFireballTimer = (long)Time.time;
    }

    public bool isFireball()
    {
        return mFireball;
    }

    /// <summary>
    /// Only x and z follow the player; the ball keeps its own height.
    /// </summary>
    public void followPlayer()
    {
        Vector3 p = transform.position;
        p.x = mPlayer.transform.position.x;
        p.z = mPlayer.transform.position.z - mStickyBallOffset;
        transform.position = p;
    }

    public void setFireTrail(bool b)
    {
        mFireTrail.gameObject.SetActive(b);
        mNormalTrail.gameObject.SetActive(!b);
    }

    public void removeBuffs()
    {
        mSpeed = mDefaultSpeed;
        updateVelocity();
        setFireball(false);
    }

    public void hideTrails(bool b)
    {
        // Hides or shows the parent "Trails" object; setFireTrail chooses which child trail is
        // active inside it.
        transform.Find("Trails").gameObject.SetActive(!b);
    }
}
