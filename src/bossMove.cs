/*
 * Moves the boss from the input axes in FixedUpdate and turns its sprite in Update to face the way
 * it is moving.
 */
using UnityEngine;

public class bossMove : MonoBehaviour
{
    public float speed;
    private Vector2 movement;
    private Animator animCon;
    private bossAbilities boss;
    private Rigidbody2D rb2d;
    // Start is called before the first frame update
    void Start()
    {
        animCon = GetComponent<Animator>();
        boss = GetComponent<bossAbilities>();
        rb2d = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (rb2d.velocity.x < 0)
        {
            transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
        }
        else
        {
            // Facing is left alone during a charge so that the charge coroutine's own flip holds.
            if (!boss.charging)
            {
                transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);
            }
        }
    }

    void FixedUpdate()
    {

        movement.x = Input.GetAxis("Horizontal");
        movement.y = Input.GetAxis("Vertical");
        // Normalizing keeps diagonals from being faster: input (1,1) becomes about (0.71,0.71)
        // before it is scaled by speed.
        movement.Normalize();
        rb2d.velocity = movement * speed;
        if (movement != Vector2.zero)
        {
            animCon.SetBool("Walking", true);
        }
        else
        {
            animCon.SetBool("Walking", false);
        }
    }
}
