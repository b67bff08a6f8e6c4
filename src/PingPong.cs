/*
 * Launches a 2D body with no gravity using a single impulse, then keeps it bouncing. Each time it
 * touches the player it goes back to the velocity read at its last wall contact, which undoes any
 * change the player contact made.
 */
using UnityEngine;

[RequireComponent(typeof (Rigidbody2D))]
public class PingPong : MonoBehaviour {

    public Transform gravityCenter;
    private Rigidbody2D rb;
    public float gravityForce = 1.0f;
    private Vector3 gravityDirection = Vector3.zero;
    private Vector2 oldVelocity;

    // Use this for initialization
    void Start () {
		rb = GetComponent <Rigidbody2D>();
        rb.gravityScale = 0;
        // The direction is gravityCenter's world position normalized, so it points from the world
        // origin toward that position, not from this body.
        rb.AddForce(gravityCenter.position.normalized* gravityForce ,ForceMode2D.Impulse);
        oldVelocity = rb.velocity;

        Physics2D.IgnoreLayerCollision(8, 8,true);
        Physics2D.IgnoreLayerCollision(10, 8,true);
    }
    // Update is called once per frame
    void FixedUpdate () {
    }
    void OnCollisionEnter2D(Collision2D coll)
    {
        if(coll.gameObject.tag == "Player")
        {
            rb.velocity = oldVelocity;
        }
        if (coll.gameObject.tag == "Wall")
        {
            oldVelocity = rb.velocity;
            Debug.Log(oldVelocity);
        }
    }
}
