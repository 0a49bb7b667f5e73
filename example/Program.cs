/*
 * Main builds a Scene, prints the public fields of its CharAttributes and one line per boss skill,
 * then passes each line of standard input to Run until input ends. Run turns a command into
 * simulated input or a direct message. That input is a pressed key with a mouse position, held
 * axes, a particle hit or a fireball shot. Run then advances the Engine in fixed 0.02-second steps
 * through Frames and calls Print. Print keeps the last state strings in shown, so each output line
 * lists only the values that changed. It also clears the boss animator's triggers, so each trigger
 * is reported once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Plays the host's part: builds the scene, then runs frames from commands read one a line.
public static class Program
{
    const float step = 0.02f;
    /// <summary>
    /// The tests replace this with their own Scene before calling Run, and Run and Print read the
    /// boss, bars, enemy, crate and camera from it.
    /// </summary>
    public static Scene scene;
    /// <summary>
    /// The state strings printed last time. It starts empty, so the first Print lists every value.
    /// </summary>
    static string[] shown = { };

    static void Main()
    {
        scene = new Scene();
        // Uses reflection over the public fields of CharAttributes to print each one as name=value
        // on one line.
        Console.WriteLine(string.Join(" ", typeof(CharAttributes).GetFields().Select(f => $"{f.Name}={f.GetValue(scene.attributes)}")));
        foreach (Skills s in scene.boss.GetComponent<bossAbilities>().pSkills)
            Console.WriteLine($"{s.hotkey}: {s.description}, cost {s.manaCost}, damage {s.damage}");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Errors thrown inside methods reached through reflection (SendMessage and the
                // Engine's calls) arrive wrapped in a TargetInvocationException, so the inner
                // message is shown. The loop then goes on with the next line.
                Console.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
    }

    public static void Run(string line)
    {
        // For example, "key Q 400 420" gives four words. A blank line gives an empty array,
        // FirstOrDefault returns null, and the default case throws.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case "key":
                // Mouse coordinates are screen pixels. The key stays in Input.pressed for a single
                // step, because Engine.Step clears that set at its end.
                Input.mousePosition = new Vector3(F(w[2]), F(w[3]));
                Input.pressed.Add(Enum.Parse<KeyCode>(w[1]));
                Frames(step);
                break;
            case "move":
                Input.axes["Horizontal"] = F(w[1]);
                Input.axes["Vertical"] = F(w[2]);
                // The axes stay held for the whole duration and are then released. For example,
                // "move -1 1 0.1" holds them for 5 steps.
                Frames(F(w[3]));
                Input.axes.Clear();
                break;
            case "wait":
                Frames(F(w[1]));
                break;
            case "particle":
                // Each boss behaviour receives the object named by the second word through
                // OnParticleCollision. First throws if no object in the scene has that name.
                scene.boss.SendMessage("OnParticleCollision", Engine.scene.First(g => g.name == w[1]));
                Frames(step);
                break;
            case "katon":
                // The prefabs are made before Engine.Reset, so they are not in Engine.scene. This
                // therefore finds an Instantiate'd object carrying the component, and it throws if
                // no such object exists yet.
                Engine.scene.First(g => g.GetComponent<KatonGoukakyuuNoJutsu>() != null).SendMessage("ShootFireBall");
                Frames(step);
                break;
            default:
                throw new Exception("unknown command: " + line);
        }
        Print();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same way whatever the machine's locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static void Frames(float seconds)
    {
        // Rounds the duration to whole steps, with at least one step. For example, 1 second gives
        // 50 steps, and 0.01 gives Math.Round(0.5) = 0, which is raised to 1.
        for (int i = 0; i < Math.Max(1, (int)Math.Round(seconds / step)); i++)
            Engine.Step(step);
    }

    // Prints the game time and what changed since the last line.
    static void Print()
    {
        Transform boss = scene.boss.transform;
        bossAbilities abilities = boss.GetComponent<bossAbilities>();
        Animator anim = boss.GetComponent<Animator>();
        // Finds clones by the suffix that Instantiate appends. A clone of a clone carries the
        // suffix twice.
        var clones = Engine.scene.Where(g => g.name.Contains("(Clone)"));
        string[] state = { $"boss={boss.position}", $"facing={boss.localScale.x}", $"velocity={(Vector3)boss.GetComponent<Rigidbody2D>().velocity}",
            $"layer={scene.boss.layer}", $"charging={abilities.charging}", $"collider={boss.GetComponent<BoxCollider2D>().enabled}",
            $"Walking={anim.bools.GetValueOrDefault("Walking")}", $"triggers={string.Join(",", anim.triggers)}", $"mana={abilities.mb.value:0.0}",
            $"enemy={scene.healthBar.GetComponent<UnityEngine.UI.Slider>().value:0.0}", $"enemyAt={scene.enemy.transform.position}",
            $"crate={scene.crate.transform.position}", $"camera={scene.cameraObject.transform.position}", $"clones={clones.Count()}" };
        // Each clone adds its own name=position entry after the fixed entries.
        state = state.Concat(clones.Select(g => $"{g.name}={g.transform.position}")).ToArray();
        // Except drops every entry identical to one in the previous line. If the boss has not
        // moved, "boss=0.0,0.0" is left out, while t is always printed.
        Console.WriteLine($"t={Time.time:0.00} " + string.Join(" ", state.Except(shown)));
        shown = state;
        // Triggers are cleared after printing, so a trigger appears only in the line that follows
        // the frames in which it was set.
        anim.triggers.Clear();
    }
}
