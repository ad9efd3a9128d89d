/*
 * A brick's state is set through initialize, which uses a type code, a colour, a health value and
 * a collision tracker; removeHealth applies hits, swaps in a cracked material and destroys the
 * brick at zero health. Type 3 explodes on any hit and keeps a tracker of its neighbours. Type 4
 * starts hidden, and any hit reveals it. Material 0 is the intact look, 1 is a light crack and 2
 * is a heavy crack.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class Brick : MonoBehaviour
{
    public int mType = 0;
    public int mColor;
    public int mHealth = 0;
    private int mCurrentHealth = 0;
    public Transform mBreakParticle;
    private Transform mMesh;
    private Transform mShadow;
    private BallCollisionTracker mCollisions;
    private bool mActive = true;
    private bool mInvisible;
    private Material[] mMaterials;
    private Vector3 mSize;

    public void initialize(int pType, int pColor, int pHealth, BallCollisionTracker pCollisions)
    {
        mMesh = transform.Find("mesh");
        mShadow = transform.Find("shadow");

        mHealth = pHealth;
        mCurrentHealth = mHealth;
        mType = pType;
        mColor = pColor;
        // A type 3 brick is forced to colour -1, and any other type given -1 falls back to colour
        // 0.
        if (mType == 3)
            mColor = -1;
        if (mColor == -1 && mType != 3)
            mColor = 0;

        var materialHandeler = (MaterialHandeler)GameObject.Find("GameHandeler").GetComponent("MaterialHandeler");
        mMaterials = materialHandeler.getMaterials(mColor);

        mMesh.GetComponent<Renderer>().material = mMaterials[0];

        // Only type 3 stores the tracker, and getCollisions relies on it.
        if (mType == 3)
            mCollisions = pCollisions;

        if (mType == 4)
            setInvisible(true);

        // The size is taken once, in world space, from the collider bounds at initialisation.
        mSize = GetComponent<Collider>().bounds.size;
    }

    public int getType()
    {
        return mType;
    }

    public Array getCollisions()
    {
        return mCollisions.getCollisions();
    }

    public void setActive(bool b)
    {
        mActive = b;
    }

    public bool isActive()
    {
        return mActive;
    }

    //hit the brick with n damage
    //return true if the brick has 0 or less hp (destroy)
    public bool removeHealth(int n)
    {
        if (mType == 3)
            mCurrentHealth = 0;
        else
            mCurrentHealth -= n;

        if (mCurrentHealth <= 0)
        {
            mCurrentHealth = 0;
            destroyMe();
        }

        // With health 4, one hit leaves 3 (0.75), giving change 2; at 2/4 = 0.5 nothing changes;
        // at 1/4 the change is 3. With health 1, a single hit gives 0, so change becomes 3.
        var healthLeft = (float)mCurrentHealth / mHealth;

        //Change brick color from hp (dark)
        var change = 1;
        //if removed 1, change to 2 (light crack)
        if (mCurrentHealth == mHealth - 1)
            change = 2;
        //if the brick has less than half hp left, change to 3 (hard crack)
        if (healthLeft < 0.5f)
            change = 3;

        // Type 3 and colourless bricks keep their original material.
        if (mType != 3 && mColor != -1)
        {
            if (change == 2)
                mMesh.GetComponent<Renderer>().material = mMaterials[1];
            else if (change == 3)
                mMesh.GetComponent<Renderer>().material = mMaterials[2];
        }

        if (mInvisible)
            setInvisible(false);

        return (mCurrentHealth == 0);
    }

    //"add" a destroy action to the brick
    public void destroyMe()
    {
        // mActive is cleared before Destroy takes effect at the end of the frame, so callers still
        // holding the brick see it as inactive.
        mActive = false;
        if (mType != 3)
        {
            // The break particle appears at the brick's x and z but at the prefab's own height,
            // and it is tinted with the intact material.
            var breakClone = Instantiate(mBreakParticle, new Vector3(transform.position.x, mBreakParticle.transform.position.y, transform.position.z), mBreakParticle.transform.rotation);
            breakClone.GetComponent<ParticleSystem>().GetComponent<Renderer>().material = mMaterials[0];
        }
        Destroy(gameObject);
    }

    public void setInvisible(bool b)
    {
        mMesh.GetComponent<Renderer>().enabled = !b;
        mShadow.GetComponent<Renderer>().enabled = !b;
        mInvisible = b;
    }

    public int getHealth()
    {
        return mHealth;
    }

    public bool isInvisible()
    {
        return mInvisible;
    }

    public int getCurrentHealth()
    {
        return mCurrentHealth;
    }

    public Vector3 getSize()
    {
        return mSize;
    }
}
