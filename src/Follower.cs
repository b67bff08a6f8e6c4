/*
 * Makes this object chase the object named Player while it is within AggroDistance, and lets the
 * player send it back to where it began. Start adds it to the player's Followers list. When the
 * player hits an enemy, PlayerController calls ResetPos on every follower in that list, which puts
 * the follower back at its start and pauses chasing for one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Follower : MonoBehaviour {

    private Vector3 StartPosition;

    public GameObject Player;

    private bool shouldGo;

    public float AggroDistance = 4f,
    FollowSpeed = 0.1f,FollowerExtra = 1f;

	// Use this for initialization
	void Start () {
        shouldGo = true;
        StartPosition = gameObject.transform.position;
        Player = GameObject.Find("Player");
        Player.GetComponent<PlayerController>().Followers.Add(gameObject);
	}

    // Update is called once per frame
    void Update () {
		if(shouldGo && Vector3.Distance(transform.position,Player.transform.position) < AggroDistance)
        {
            // Each axis closes a deltaTime fraction of the gap to a point FollowerExtra beyond the
            // player, on the side away from the follower. For example, x 0, player x 2, extra 1
            // and deltaTime 0.02 give x += (2 - 0 + 1) * 0.02 = 0.06, so it aims at x 3 and can
            // pass the player.
            if (transform.position.x < Player.transform.position.x)
            {
                //Right Up
                if (transform.position.y < Player.transform.position.y)
                    this.transform.position = new Vector3(transform.position.x - (transform.position.x - Player.transform.position.x - FollowerExtra) * Time.deltaTime, transform.position.y - (transform.position.y - Player.transform.position.y - FollowerExtra) * Time.deltaTime, transform.position.z);
                //Right Down
                if (transform.position.y >= Player.transform.position.y)
                    this.transform.position = new Vector3(transform.position.x - (transform.position.x - Player.transform.position.x - FollowerExtra) * Time.deltaTime, transform.position.y - (transform.position.y - Player.transform.position.y + FollowerExtra) * Time.deltaTime, transform.position.z);

            }
            else
            {
                //Left Up
                if (transform.position.y < Player.transform.position.y)
                    this.transform.position = new Vector3(transform.position.x - (transform.position.x - Player.transform.position.x + FollowerExtra) * Time.deltaTime, transform.position.y - (transform.position.y - Player.transform.position.y - FollowerExtra) * Time.deltaTime, transform.position.z);
                //Left Down
                if (transform.position.y >= Player.transform.position.y)
                    this.transform.position = new Vector3(transform.position.x - (transform.position.x - Player.transform.position.x + FollowerExtra) * Time.deltaTime, transform.position.y - (transform.position.y - Player.transform.position.y + FollowerExtra) * Time.deltaTime, transform.position.z);

            }
        }
	}

    public void ResetPos()
    {
        // Clearing shouldGo stops chasing until WaitABit sets it again after the delay, so the
        // follower does not start chasing again straight away from its start.
        shouldGo = false;
        this.transform.position = StartPosition ;
        Player = GameObject.Find("Player");
        StartCoroutine(WaitABit(1));
    }

    public IEnumerator WaitABit(float DelayTime)
    {
        yield return new WaitForSeconds(DelayTime);
        shouldGo = true;
    }
}
