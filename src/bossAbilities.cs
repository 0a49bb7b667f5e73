/*
 * Turns hotkey presses into boss skills: Update pays each skill's mana from the slider, aims it at
 * the cursor's world point and hands it to skillsControl. Q throws a fireball, E smashes an area,
 * and Space starts a charge toward the cursor. A charge ends on arrival or when chargeCollided is
 * set, and both paths restore the collider, layer and charging flag and then smash at posCenter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class bossAbilities : MonoBehaviour
{
    public List<Skills> pSkills = new List<Skills>();
    private Animator animCon;
    public Slider mb;
    public bool chargeCollided;
    public bool charging;
    public float fireBallSpeed = 5f;
    public float chargeSpeed = 3f;
    public float explosionRadius = 5f;
    public float explosionPower = 10f;
    public Transform posCenter;
    public Transform posStaff;
    GameObject chargePrefab;
    BoxCollider2D col2d;
    Vector3 chargeTarget;

    void Start()
    {
        animCon = GetComponent<Animator>();
        col2d = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        for (int i = 0; i < pSkills.Count; i++)
        {
            // Every listed skill that shares the pressed key is checked in turn against the bar as
            // it drops.
            if (Input.GetKeyDown(pSkills[i].hotkey) && pSkills[i].manaCost <= mb.value)
            {
                mb.value -= pSkills[i].manaCost;
                Vector3 targetPosition = Input.mousePosition;
                // z is cleared before and after the conversion so the target lies on the z 0
                // plane.
                targetPosition.z = 0;
                targetPosition = Camera.main.ScreenToWorldPoint(targetPosition);
                targetPosition.z = 0;
                chargeTarget = targetPosition;
                pSkills[i].skillTarget = targetPosition;
                skillsControl(pSkills[i].hotkey, pSkills[i].skillPrefab, targetPosition);
            }
        }
        if (chargeCollided)
        {
            // The flag is cleared at once so the early end of the charge runs one time.
            chargeCollided = false;
            col2d.enabled = false;
            gameObject.layer = 10;
            // Stopping by name works because the coroutine was started with the same name string.
            StopCoroutine(nameof(charge));
            charging = false;
            skillsControl(KeyCode.E, chargePrefab, new Vector3());
        }
    }
    void skillsControl(KeyCode key, GameObject prefab, Vector3 target)
    {
        switch (key)
        {
            case KeyCode.E:
                animCon.SetTrigger("Smash");
                Vector2 point = new Vector2();
                point.x = posStaff.position.x;
                point.y = posStaff.position.y;
                // A zero target is the marker both charge endings pass, and it moves the blast
                // from the staff to posCenter.
                if (target == new Vector3())
                {
                    //this point is used for collider checking
                    point.x = posCenter.position.x;
                    point.y = posCenter.position.y;
                }
                Collider2D[] colliders = Physics2D.OverlapCircleAll(point, explosionRadius);
                foreach (Collider2D hit in colliders)
                {
                    Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();
                    Vector2 direction = new Vector2(hit.transform.position.x, hit.transform.position.y);
                    direction -= point;
                    if (rb != null && direction.magnitude <= explosionRadius)
                    {
                        // The impulse grows with distance from the blast point: with power 10, a
                        // body 2 units away is pushed by 20 and one 0.5 units away by 5.
                        rb.AddForce(explosionPower * direction, ForceMode2D.Impulse);

                    }
                }
                Destroy(Instantiate(prefab, point, Quaternion.identity), 5f);
                break;
            case KeyCode.Space:
                chargePrefab = prefab;
                charging = true;
                gameObject.layer = 8;
                col2d.enabled = true;
                StartCoroutine(nameof(charge));
                break;
            case KeyCode.Q:
                animCon.SetTrigger("FireBall");

                // If the target is the boss's own position, the direction is zero, so the fireball
                // spawns on the boss and gets no push.
                GameObject fireBall = Instantiate(prefab, transform.position + (target - transform.position).normalized * 3f, Quaternion.identity);
                Rigidbody2D rb2d = fireBall.GetComponent<Rigidbody2D>();
                rb2d.AddForce((target - transform.position).normalized * fireBallSpeed, ForceMode2D.Impulse);
                Destroy(fireBall, 5f);
                break;

        }
    }
    IEnumerator charge()
    {
        if (chargeTarget.x < transform.position.x)
        {
            transform.localScale = new Vector3(-1, transform.localScale.y, transform.localScale.z);
        }
        // Each frame moves at most chargeSpeed times the frame time, so speed 3 at 0.02 s covers
        // 0.06 units.
        while (Vector3.Distance(transform.position, chargeTarget) > 0.001f)
        {
            float step = chargeSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, chargeTarget, step);
            yield return null;
        }
        col2d.enabled = false;
        gameObject.layer = 10;
        skillsControl(KeyCode.E, chargePrefab, new Vector3());

        transform.localScale = new Vector3(1, transform.localScale.y, transform.localScale.z);

        charging = false;

    }
}
