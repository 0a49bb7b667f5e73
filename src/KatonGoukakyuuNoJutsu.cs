/*
 * Clones this object and pushes the clone's Rigidbody2D diagonally up and right, with a force of
 * three on each axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class KatonGoukakyuuNoJutsu : MonoBehaviour
{
    public Skills mySkill;
    void Start()
    {
    }

    void Update()
    {
    }
    public void ShootFireBall()
    {
        GameObject fireBall = Instantiate(gameObject);
        fireBall.GetComponent<Rigidbody2D>().AddForce(Vector2.one * 3);
        Debug.Log("katon");
    }
}
