/*
 * Moves this object along the path transforms one point at a time on each physics step, but only
 * once startDelay is zero. With loop off it walks to the last point and back again, over and over;
 * with loop on it wraps from the last point to the first. currentDestination is the index being
 * approached and goBack is the walking direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FollowPath : MonoBehaviour {

    public Transform[] path;
    public float followSpeed, startDelay;
    public bool loop;
   
    private int currentDestination;
    private bool goBack;

    void Start ()
    {
		
	}

    private void FixedUpdate()
    {
        // Any non-zero delay holds movement back; DelayedStart sets it to zero after startDelay
        // seconds.
        if (startDelay == 0)
        {
            if (this.transform.position != path[currentDestination].position)
            {
                // Moves at most followSpeed times the step time per call: speed 2 with a 0.02 s
                // step moves 0.04 units.
                this.transform.position = Vector2.MoveTowards(this.transform.position, path[currentDestination].position, followSpeed * Time.deltaTime);
            }
            else
            {
                if (!loop)
                {
                    if (!goBack)
                    {
                        if (currentDestination < path.Length - 1)
                        {
                            currentDestination++;
                        }
                        else
                        {
                            // Only the direction changes here; the index changes on the next step,
                            // so the object pauses one step at each end. With three points the
                            // order is 0, 1, 2, 1, 0, 1 and so on.
                            goBack = true;
                        }
                    }
                    else
                    {
                        if (currentDestination != 0)
                        {
                            currentDestination--;
                        }
                        else
                        {
                            goBack = false;
                        }
                    }
                }
                else
                {
                    if (currentDestination < path.Length - 1)
                    {
                        currentDestination++;
                    }
                    else
                    {
                        currentDestination = 0;
                    }
                }
            }
        }
        else
        {
            StartCoroutine(DelayedStart());
        }
    }

    IEnumerator DelayedStart()
    {
        yield return new WaitForSeconds(startDelay);
        startDelay = 0;
    }
}
