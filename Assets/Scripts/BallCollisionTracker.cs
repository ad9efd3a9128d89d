/*
 * Keeps a list of the brick-tagged colliders currently inside this trigger, adding them on enter
 * and removing them on exit. The ball's fireball and the type 3 bricks read this list to find the
 * bricks an explosion reaches.
 */
using System;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class BallCollisionTracker : MonoBehaviour
{
    private Array mCollisions = new Array();

    public void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Brick")
        {
            mCollisions.Add(collider);
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Brick")
        {
            mCollisions.Remove(collider);
        }
    }

    public Array getCollisions()
    {
        // Destroyed bricks leave null entries without firing an exit, so those entries are removed
        // before the list is returned.
        removeNulls();
        return mCollisions;
    }

    public void removeNulls()
    {
        for (int i = 0; i < mCollisions.length; i++)
        {
            if((Collider)mCollisions[i] == null)
            {
                mCollisions.Remove(mCollisions[i]);
            }
        }
    }
}
