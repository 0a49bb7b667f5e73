/*
 * Takes skill.damage off the HealthBar slider under layer 9 objects that the boss's particles or
 * body touch, and tells bossAbilities when the body hits anything so that a charge can end.
 */
using UnityEngine;
using UnityEngine.UI;
public class collision : MonoBehaviour
{
    float time = 0;
    bool count = false;
    public Skills skill;
    bossAbilities boss;

    private void Start()
    {
        boss = GetComponent<bossAbilities>();
    }
    private void Update()
    {
        // count works as a one-second cooldown, so particle hits deal damage at most once per
        // second.
        if (count)
        {
            time += Time.deltaTime;
            if (time >= 1)
            {
                time = 0;
                count = false;
            }
        }
    }
    private void OnParticleCollision(GameObject other)
    {

        if (!count && other.layer == 9)
        {
            count = true;
            dfsFindChild(other.transform, "HealthBar").GetComponent<Slider>().value -= skill.damage;
            Debug.Log(other.name);
        }

    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Any collision ends a charge, whatever layer the other object is on, and body contacts
        // skip the particle cooldown.
        boss.chargeCollided = true;
        if (collision.gameObject.layer == 9)
        {
            dfsFindChild(collision.transform, "HealthBar").GetComponent<Slider>().value -= skill.damage;
        }
    }

    /// <summary>
    /// Searches depth first, so each child's whole subtree is searched before the next sibling, and
    /// it returns null when nothing matches.
    /// </summary>
    GameObject dfsFindChild(Transform parent, string childName)
    {
        foreach (Transform child in parent)
        {
            if (child.name == childName)
            {
                return child.gameObject;
            }
            else
            {
                GameObject found = dfsFindChild(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }
}
