/*
 * Each test gets a fresh Scene, stored in Program.scene so that Program.Run drives the same
 * objects, and each starts from Engine time zero. Tests issue the example's text commands through
 * Run, then read transforms, sliders, rigidbodies and clones directly. Clone finds an
 * Instantiate'd object by its name plus the "(Clone)" suffix, or returns null when none is in the
 * scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Commands as the example program reads them; pixel (400, 300) is the camera's centre, 60 pixels a unit.
public class BossTests
{
    /// <summary>
    /// xUnit creates a new class instance for every test, so this initializer runs once per test,
    /// and Scene's constructor resets the static Engine state.
    /// </summary>
    readonly Scene scene = Program.scene = new Scene();
    Transform Boss => scene.boss.transform;
    Slider Health => scene.healthBar.GetComponent<Slider>();
    Slider Mana => scene.manaBar.GetComponent<Slider>();
    static GameObject Clone(string name) => Engine.scene.FirstOrDefault(g => g.name == name + "(Clone)");

    [Fact]
    public void CameraFollowsTheBossAndStaysWithoutTarget()
    {
        Boss.position = new Vector3(3, 2);
        Program.Run("wait 1");
        Vector3 cam = scene.cameraObject.transform.position;
        Assert.True(cam.x > 2.9f && cam.y > 1.9f);
        scene.cameraObject.GetComponent<CameraMovement>().target = null;
        Boss.position = Vector3.zero;
        Program.Run("wait 1");
        // cam is a struct copy taken earlier, so this checks that the camera did not move once its
        // target was cleared.
        Assert.True(cam == scene.cameraObject.transform.position);
    }

    [Theory]
    [InlineData("HealthBar", 1)]
    [InlineData("ManaBar", 2)]
    public void BarRefillsByRegSpeedUpToItsMaximum(string bar, float regSpeed)
    {
        Slider slider = Engine.scene.First(g => g.name == bar).GetComponent<Slider>();
        slider.value = 50;
        Program.Run("wait 1");
        // Expects one second to add regSpeed. For example, the mana bar, whose regSpeed Scene sets
        // to 2, goes from 50 to 52, within two decimals.
        Assert.Equal(50 + regSpeed, slider.value, 2);
        Program.Run("wait 60");
        Assert.Equal(100, slider.value);
    }

    [Fact]
    public void FireballCostsManaFliesTowardTheMouseAndIsGoneAfterFiveSeconds()
    {
        // Pixel (400, 420) maps to world (0, 2). The arithmetic is 420 / 600 − 0.5 = 0.2, times
        // the 10-unit height, with x at the centre giving 0. Mana then drops by the fireball's
        // cost of 30.
        Program.Run("key Q 400 420");
        Assert.Equal(70, Mana.value, 1);
        Transform fire = Clone("FireBall").transform;
        Assert.True(fire.position == new Vector3(0, 3));
        Program.Run("wait 1");
        // Expects the fireball to have risen 5 units, from y = 3 to y = 8, during one more second.
        Assert.Equal(8, fire.position.y, 3);
        Program.Run("wait 4.1");
        // The implicit bool conversion turns false once the Engine has destroyed the clone.
        Assert.False(fire);
    }

    [Fact]
    public void KeyWithTooLittleManaDoesNothing()
    {
        Mana.value = 20;
        // Pixel x 700 maps to world x 5. The bar refills during the step, so the mana rises above
        // 20 even though nothing was cast.
        Program.Run("key Q 700 300");
        Assert.True(Mana.value > 20 && Clone("FireBall") == null);
    }

    [Fact]
    public void ChargeMovesAtChargeSpeedThenEndsInASmash()
    {
        // Pixel (100, 300) maps to world (−5, 0), left of the boss. That explains both the flipped
        // scale and the Doton clone at (−5, 0).
        Program.Run("key Space 100 300");
        Program.Run("wait 1");
        Assert.InRange(Boss.position.x, -3.1f, -3);
        Assert.Equal(-1, Boss.localScale.x);
        Program.Run("wait 1");
        Assert.False(Boss.GetComponent<bossAbilities>().charging || Boss.GetComponent<BoxCollider2D>().enabled);
        Assert.True(Clone("Doton").transform.position == new Vector3(-5, 0));
    }

    [Fact]
    public void ChargeIntoTheEnemyEndsInASmashAtTheCentreAndDamagesIt()
    {
        // Pixel (700, 300) maps to world (5, 0), so the charge heads through the enemy standing at
        // (2, 0).
        Program.Run("key Space 700 300");
        Program.Run("wait 0.4");
        Assert.True(scene.boss.layer == 10 && !Boss.GetComponent<bossAbilities>().charging);
        Assert.InRange(Clone("Doton").transform.position.x, 1, 1.1f);
        Assert.InRange(Health.value, 80, 81);
        Assert.True(scene.enemy.GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    // The crate is moved out of the radius; the rock, in it, has no Rigidbody2D.
    [Fact]
    public void SmashPushesBodiesInItsRadiusAwayFromTheStaff()
    {
        scene.crate.transform.position = new Vector3(6.3f, 0.5f);
        // Pixel 460 maps to world x = 60 / 800 × 40 / 3 = 1. The staff is at (1, 0.5), and the
        // enemy at (2, 0) lies in direction (1, −0.5) from it.
        Program.Run("key E 460 300");
        Assert.True(scene.enemy.GetComponent<Rigidbody2D>().velocity.normalized == new Vector2(1, -0.5f).normalized);
        Assert.True(scene.crate.GetComponent<Rigidbody2D>().velocity == Vector2.zero);
    }

    [Fact]
    public void HeldAxesWalkAndTurnTheBossAndReleaseStopsIt()
    {
        Animator anim = Boss.GetComponent<Animator>();
        Program.Run("move -1 1 0.1");
        // The magnitude 2 matches the movementSpeed that Scene passes to bossMove, even though the
        // input (−1, 1) is diagonal.
        Assert.Equal(2, Boss.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        Assert.True(Boss.localScale.x == -1 && anim.bools["Walking"]);
        // Run cleared the axes after the move, so this single step runs with no input.
        Program.Run("wait 0.02");
        Assert.False(anim.bools["Walking"]);
    }

    [Fact]
    public void ParticlesHitTheLayerNineEnemyAtMostOnceASecond()
    {
        for (int i = 0; i < 3; i++)
        {
            Program.Run("particle Enemy");
            Program.Run("particle Enemy");
            Program.Run("wait 1.1");
            // The enemy is on layer 9 in the first two rounds and on layer 0 in the third. The
            // expected value counts two hits of 20, which shows that the paired particle commands
            // within a round count once.
            scene.enemy.layer = i == 0 ? 9 : 0;
        }
        Assert.Equal(100 - 2 * 20 + 3.42f, Health.value, 1);
    }

    [Fact]
    public void ShootFireBallLeavesAMovingClone()
    {
        Program.Run("key Q 700 300");
        Program.Run("katon");
        // The katon command clones the clone, which is why the name carries the suffix twice.
        Assert.True(Clone("FireBall(Clone)").GetComponent<Rigidbody2D>().velocity.y > 0);
    }
}
