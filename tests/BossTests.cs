using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene of the example program, run frame by frame; pixel (400, 300) is the camera's centre
// and 60 pixels are one unit.
public class BossTests
{
    readonly Scene scene = new Scene();
    Slider Health => scene.healthBar.GetComponent<Slider>();
    Slider Mana => scene.manaBar.GetComponent<Slider>();
    static GameObject Clone(string name) => Engine.scene.FirstOrDefault(g => g.name == name + "(Clone)");

    static void Press(KeyCode key, float x, float y)
    {
        Input.pressed.Add(key);
        Input.mousePosition = new Vector3(x, y);
        Program.Frames(Program.step);
    }

    [Fact]
    public void CameraFollowsTheBossAndStaysWithoutTarget()
    {
        scene.boss.transform.position = new Vector3(3, 2);
        Program.Frames(1);
        Vector3 cam = scene.cameraObject.transform.position;
        Assert.True(cam.x > 2.9f && cam.y > 1.9f && cam.z == -10);
        scene.cameraObject.GetComponent<CameraMovement>().target = null;
        scene.boss.transform.position = Vector3.zero;
        Program.Frames(1);
        Assert.True(cam == scene.cameraObject.transform.position);
    }

    [Theory]
    [InlineData("HealthBar", 1)]
    [InlineData("ManaBar", 2)]
    public void BarRefillsByRegSpeedUpToItsMaximum(string bar, float regSpeed)
    {
        Slider slider = Engine.scene.First(g => g.name == bar).GetComponent<Slider>();
        slider.value = 50;
        Program.Frames(1);
        Assert.Equal(50 + regSpeed, slider.value, 2);
        Program.Frames(60);
        Assert.Equal(100, slider.value);
    }

    [Fact]
    public void FireballCostsManaFliesTowardTheMouseAndIsGoneAfterFiveSeconds()
    {
        Press(KeyCode.Q, 400, 420);
        Assert.Equal(70, Mana.value, 1);
        GameObject fire = Clone("FireBall");
        Assert.True(fire.transform.position == new Vector3(0, 3));
        Program.Frames(1);
        Assert.Equal(8, fire.transform.position.y, 3);
        Program.Frames(4.1f);
        Assert.False(fire);
    }

    [Fact]
    public void KeyWithTooLittleManaDoesNothing()
    {
        Mana.value = 20;
        Press(KeyCode.Q, 700, 300);
        Assert.Null(Clone("FireBall"));
        Assert.Equal(20, Mana.value, 0);
    }

    [Fact]
    public void ChargeMovesAtChargeSpeedThenEndsInASmash()
    {
        Press(KeyCode.Space, 100, 300);
        Program.Frames(1);
        Assert.InRange(scene.boss.transform.position.x, -3.1f, -3);
        Assert.Equal(-1, scene.boss.transform.localScale.x);
        Program.Frames(1);
        bossAbilities abilities = scene.boss.GetComponent<bossAbilities>();
        Assert.False(abilities.charging);
        Assert.False(scene.boss.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(10, scene.boss.layer);
        Assert.True(Clone("Doton").transform.position == new Vector3(-5, 0));
    }

    [Fact]
    public void ChargeIntoTheEnemyEndsInASmashAtTheCentreAndDamagesIt()
    {
        Press(KeyCode.Space, 700, 300);
        Program.Frames(0.4f);
        Assert.False(scene.boss.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(10, scene.boss.layer);
        Assert.InRange(Clone("Doton").transform.position.x, 1, 1.1f);
        Assert.InRange(Health.value, 80, 81);
        Assert.True(scene.enemy.GetComponent<Rigidbody2D>().velocity.x > 0);
    }

    [Fact]
    public void SmashPushesBodiesWhoseCentreIsInItsRadiusAwayFromTheStaff()
    {
        scene.crate.transform.position = new Vector3(6.3f, 0.5f);
        Press(KeyCode.E, 460, 300);
        Vector2 push = scene.enemy.GetComponent<Rigidbody2D>().velocity;
        Assert.True(push.normalized == new Vector2(1, -0.5f).normalized);
        Assert.True(scene.crate.GetComponent<Rigidbody2D>().velocity == Vector2.zero);
    }

    [Fact]
    public void HeldAxesWalkAndTurnTheBossAndReleaseStopsIt()
    {
        Animator anim = scene.boss.GetComponent<Animator>();
        Input.axes["Horizontal"] = -1;
        Input.axes["Vertical"] = 1;
        Program.Frames(0.1f);
        Assert.Equal(2, scene.boss.GetComponent<Rigidbody2D>().velocity.magnitude, 3);
        Assert.Equal(-1, scene.boss.transform.localScale.x);
        Assert.True(anim.bools["Walking"]);
        Input.axes.Clear();
        Program.Frames(Program.step);
        Assert.False(anim.bools["Walking"]);
    }

    [Fact]
    public void ParticlesHitTheLayerNineEnemyAtMostOnceASecond()
    {
        Program.Frames(Program.step);
        float health = Health.value;
        scene.boss.SendMessage("OnParticleCollision", scene.enemy);
        scene.boss.SendMessage("OnParticleCollision", scene.enemy);
        Assert.Equal(health - 20, Health.value);
        Program.Frames(1.1f);
        health = Health.value;
        scene.boss.SendMessage("OnParticleCollision", scene.enemy);
        Assert.Equal(health - 20, Health.value);
        Program.Frames(1.1f);
        health = Health.value;
        scene.enemy.layer = 0;
        scene.boss.SendMessage("OnParticleCollision", scene.enemy);
        Assert.Equal(health, Health.value);
    }

    [Fact]
    public void ShootFireBallLeavesAMovingClone()
    {
        Press(KeyCode.Q, 700, 300);
        Clone("FireBall").SendMessage("ShootFireBall");
        Assert.True(Clone("FireBall(Clone)").GetComponent<Rigidbody2D>().velocity.y > 0);
    }
}
