/*
 * Builds the objects the boss scripts need. The boss gets an Animator, a Rigidbody2D, a disabled
 * BoxCollider2D, the scripts bossAbilities, bossMove, BossStats and collision, and two child
 * anchor points. There are also three skills tied to two prefabs, a mana bar, an enemy with a
 * health bar on a child canvas, a crate, a rock and a camera that follows the boss. Engine.Reset
 * empties the running scene and zeroes the time, so every object made after it is one that
 * Engine.Step updates. The helpers Child, Body, Bar and Skill each create and configure one object
 * and return it. The public fields hold the pieces that Program and the tests inspect.
 */
using UnityEngine;
using UnityEngine.UI;

// Builds the scene that the Unity editor would hold for the scripts in src/.
public class Scene
{
    public GameObject cameraObject, boss, manaBar, enemy, healthBar, crate;
    public CharAttributes attributes;

    public Scene()
    {
        // Made before the reset, the prefabs stay out of the running scene.
        GameObject fireBallPrefab = new GameObject("FireBall"), dotonPrefab = new GameObject("Doton");
        Engine.Reset();
        attributes = ScriptableObject.CreateInstance<CharAttributes>();
        attributes.charDescription = "Earth and fire boss";
        attributes.health = 500;
        attributes.mana = 100;
        attributes.charLevel = 1;
        attributes.movementSpeed = 2;

        boss = new GameObject("Boss");
        boss.AddComponent<Animator>();
        boss.AddComponent<Rigidbody2D>();
        // The collider starts disabled, so Engine.Colliders skips the boss in collision checks and
        // in OverlapCircleAll until a script enables it.
        boss.AddComponent<BoxCollider2D>().enabled = false;
        bossAbilities abilities = boss.AddComponent<bossAbilities>();
        // The speed is copied from the attributes once, at build time.
        boss.AddComponent<bossMove>().speed = attributes.movementSpeed;
        boss.AddComponent<BossStats>().charAttribute = attributes;
        // Child sets local positions, so PosStaff follows the boss's scale. With the boss at the
        // origin facing right it sits at (1, 0.5), and with scale x at −1 it sits at (−1, 0.5).
        abilities.posCenter = Child("PosCenter", boss, Vector3.zero).transform;
        abilities.posStaff = Child("PosStaff", boss, new Vector3(1, 0.5f)).transform;

        fireBallPrefab.AddComponent<Rigidbody2D>();
        dotonPrefab.AddComponent<DotonRetsudoTensho>();
        Skills fireBall = Skill("Fireball", KeyCode.Q, 30, 10, fireBallPrefab);
        // The component holds the fireball skill. Clones get it too, because Instantiate copies
        // the prefab's components.
        fireBallPrefab.AddComponent<KatonGoukakyuuNoJutsu>().mySkill = fireBall;
        // Charge and Smash both use the Doton prefab.
        Skills charge = Skill("Charge", KeyCode.Space, 40, 20, dotonPrefab);
        Skills smash = Skill("Smash", KeyCode.E, 50, 15, dotonPrefab);
        abilities.pSkills.AddRange(new[] { fireBall, charge, smash });
        // The collision script receives the Charge skill.
        boss.AddComponent<collision>().skill = charge;

        manaBar = new GameObject("ManaBar");
        // The bar starts full at the character's mana of 100.
        abilities.mb = Bar(manaBar, attributes.mana);
        manaBar.AddComponent<ManaCon>().regSpeed = 2;

        // The enemy is on layer 9 at (2, 0), and the crate below is on layer 0. Both get mass 20.
        enemy = Body("Enemy", new Vector3(2, 0), 9);
        // The chain is Enemy, Canvas at local (0, 1), then HealthBar at local zero, which puts the
        // health bar at (2, 1).
        healthBar = Child("HealthBar", Child("Canvas", enemy, new Vector3(0, 1)), Vector3.zero);
        Bar(healthBar, 100);
        healthBar.AddComponent<HealthCon>();
        crate = Body("Crate", new Vector3(-1, 2), 0);
        // The rock has a collider but no Rigidbody2D, so Engine.Step never moves it.
        GameObject rock = new GameObject("Rock");
        rock.transform.position = new Vector3(0, -2);
        rock.AddComponent<BoxCollider2D>();

        cameraObject = new GameObject("Main Camera");
        // The z of −10 has no effect on the 2D results. ViewportToWorldPoint adds this position to
        // every mapped point.
        cameraObject.transform.position = new Vector3(0, 0, -10);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraMovement>().target = boss.transform;
    }

    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        return child;
    }

    static GameObject Body(string name, Vector3 position, int layer)
    {
        // The object initializer sets the layer after the constructor has already added the object
        // to Engine.scene.
        GameObject body = new GameObject(name) { layer = layer };
        body.transform.position = position;
        body.AddComponent<Rigidbody2D>().mass = 20;
        body.AddComponent<BoxCollider2D>();
        return body;
    }

    static Slider Bar(GameObject go, float max)
    {
        Slider bar = go.AddComponent<Slider>();
        // The maximum must be set before the value, because the value setter clamps to maxValue.
        // In the other order, Bar(go, 100) would leave the value at the default maximum of 1.
        bar.maxValue = max;
        bar.value = max;
        return bar;
    }

    static Skills Skill(string description, KeyCode hotkey, int manaCost, int damage, GameObject prefab)
    {
        Skills skill = ScriptableObject.CreateInstance<Skills>();
        skill.description = description;
        skill.hotkey = hotkey;
        skill.manaCost = manaCost;
        skill.damage = damage;
        skill.skillPrefab = prefab;
        return skill;
    }
}
