using System;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BallCollisionTracker : MonoBehaviour
{
    private Array mCollisions;

    public BallCollisionTracker()
    {
        mCollisions = new Array();
    }

    /// <summary>
    /// Tracks bricks currently overlapping this trigger; used for fireball and exploding-brick area
    /// hits.
    /// </summary>
    public new void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Brick")
        {
            mCollisions.Add(collider);
        }
    }

    public new void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Brick")
        {
            // Bricks destroyed while overlapping never raise exit, leaving null entries that
            // removeNulls clears.
            mCollisions.Remove(collider);
        }
    }

    public Array getCollisions()
    {
        removeNulls();
        return mCollisions;
    }

    public void removeNulls()
    {
        // Removing shifts later items down, so the item right after a removed null is not checked
        // in this pass.
        for (int i = 0; i < mCollisions.length; i++)
        {
            if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(mCollisions[i], null)) 
            {
                mCollisions.Remove(mCollisions[i]);
            }
        }
    }
}
