using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the host's part: builds the scene, then runs frames from commands read one a line
/// (key Q|Space|E X Y, move H V SECONDS, wait SECONDS, particle NAME, katon) and prints the state.
/// </summary>
public static class Program
{
    public const float step = 0.02f;
    static Scene scene;

    static void Main()
    {
        scene = new Scene();
        Console.WriteLine(string.Join(" ", typeof(CharAttributes).GetFields().Select(f => $"{f.Name}={f.GetValue(scene.attributes)}")));
        foreach (Skills s in scene.boss.GetComponent<bossAbilities>().pSkills)
            Console.WriteLine($"{s.hotkey}: {s.description}, cost {s.manaCost}, damage {s.damage}");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    static void Run(string[] w)
    {
        switch (w.FirstOrDefault())
        {
            case "key":
                Input.pressed.Add(Enum.Parse<KeyCode>(w[1]));
                Input.mousePosition = new Vector3(F(w[2]), F(w[3]));
                Frames(step);
                break;
            case "move":
                Input.axes["Horizontal"] = F(w[1]);
                Input.axes["Vertical"] = F(w[2]);
                Frames(F(w[3]));
                Input.axes.Clear();
                break;
            case "wait":
                Frames(F(w[1]));
                break;
            case "particle":
                scene.boss.SendMessage("OnParticleCollision", Engine.scene.First(g => g.name == w[1]));
                Frames(step);
                break;
            case "katon":
                GameObject fire = Engine.scene.FirstOrDefault(g => g.GetComponent<KatonGoukakyuuNoJutsu>() != null);
                if (fire == null)
                {
                    Console.WriteLine("no fireball to shoot from");
                    return;
                }
                fire.SendMessage("ShootFireBall");
                Frames(step);
                break;
            default:
                Console.WriteLine("unknown command: " + string.Join(" ", w));
                return;
        }
        Print();
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    public static void Frames(float seconds)
    {
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / step)); i++)
            Engine.Step(step);
    }

    static void Print()
    {
        GameObject boss = scene.boss;
        bossAbilities abilities = boss.GetComponent<bossAbilities>();
        Animator anim = boss.GetComponent<Animator>();
        Console.WriteLine($"t={Time.time:0.00} boss={boss.transform.position} facing={boss.transform.localScale.x} "
            + $"velocity={(Vector3)boss.GetComponent<Rigidbody2D>().velocity} layer={boss.layer} charging={abilities.charging} "
            + $"collider={(boss.GetComponent<BoxCollider2D>().enabled ? "on" : "off")} Walking={anim.bools.GetValueOrDefault("Walking")} "
            + $"triggers=[{string.Join(",", anim.triggers)}] mana={abilities.mb.value:0.0} "
            + $"enemy={scene.healthBar.GetComponent<UnityEngine.UI.Slider>().value:0.0} at {scene.enemy.transform.position} "
            + $"crate={scene.crate.transform.position} rock={scene.rock.transform.position} camera={scene.cameraObject.transform.position} "
            + $"clones=[{string.Join(",", Engine.scene.Where(g => g.name.Contains("(Clone)")).Select(g => g.name + g.transform.position))}]");
        anim.triggers.Clear();
    }
}
