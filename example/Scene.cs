/*
 * Builds the whole scene in code and turns each host line into frames, an inspector print, a
 * collision or a message. Build wires two groups: the intro objects under "Parent", driven by
 * First_Anim_Cam, and the level under the root "Next". Next starts inactive, so none of the
 * level's scripts gets Start or Update until something activates it. Handle looks up objects that
 * Build made, so Build must run first; Touch and Print are called only from Handle, and Find
 * serves Handle and Touch.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

// Does Unity's part: builds the scene by code and delivers the host's events.
public static class Scene
{
    /// <summary>
    /// Sets tag and active flag first, then parents. The child is registered with the parent's
    /// Transform before its position is copied, so it starts at the parent's position with no
    /// offset, and later moves of the parent carry it along.
    /// </summary>
    static GameObject Make(string Name, GameObject Parent, string Tag = "Untagged", bool Active = true)
    {
        GameObject G = new GameObject(Name);
        G.tag = Tag;
        G.SetActive(Active);
        if (Parent != null)
        {
            G.transform.parent = Parent.transform;
            G.transform.position = Parent.transform.position;
        }
        return G;
    }

    /// <summary>
    /// Returns the object, not the component, so calls nest as
    /// With&lt;A&gt;(With&lt;B&gt;(Make(...))); the Behaviour constraint is what lets it set
    /// enabled.
    /// </summary>
    static GameObject With<T>(GameObject G, bool Enabled = true) where T : Behaviour, new()
    {
        G.AddComponent<T>().enabled = Enabled;
        return G;
    }

    /// <summary>
    /// ParticleSystem is a Component without an enabled flag, so it cannot go through With; Active
    /// decides whether the effect object starts shown.
    /// </summary>
    static GameObject Particles(string Name, GameObject Parent, bool Active)
    {
        GameObject G = Make(Name, Parent, Active: Active);
        G.AddComponent<ParticleSystem>();
        return G;
    }

    public static void Build(int Level)
    {
        GameObject Parent = Make("Parent", null);
        GameObject Camera = With<AudioSource>(Make("Camera", Parent));
        First_Anim_Cam Cam = Camera.AddComponent<First_Anim_Cam>();
        // Each public AudioClip field of the camera script gets a clip named after the field, so
        // the speaker's printed lines name the field that was played.
        foreach (FieldInfo F in typeof(First_Anim_Cam).GetFields().Where(F => F.FieldType == typeof(AudioClip)))
        {
            F.SetValue(Cam, new AudioClip { name = F.Name });
        }
        Cam.Parent = Parent;
        Cam.Fader = With<gameplay_Fade>(Make("Fader", Parent));
        Cam.Fader.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
        Cam.NightVision = With<Animator>(Make("NightVision", Parent), false);
        Cam.Player = Make("Intro_Player", Parent, Active: false);
        Cam.Enemy = With<MoveBack>(With<Animator>(Make("Intro_Enemy", Parent)), false);
        Cam.Gun = Make("Gun", Parent, Active: false);
        Cam.Obj = Make("Obj", Parent);

        // Next is a root of its own and starts inactive, so every level object below it stays out
        // of the frame loop and out of GameObject.Find until Next is activated.
        Cam.Next = Make("Next", null, Active: false);
        GameObject Controls = Make("Controls", Cam.Next);
        GameObject GC = Make("Game_Controller", Cam.Next);
        Game_Controller Game = GC.AddComponent<Game_Controller>();
        Game.LevelNo = Level;
        Game.Cash_Text = GC.AddComponent<Text>();
        Game.Health_Bar = GC.AddComponent<Image>();
        Game.Pk_Msg = Make("Pk_Msg", GC, Active: false);
        Game.WC_Btn = Make("WeaponChange_Btn", Controls, "Buttons");
        Game.LevelComplete_Panel = Make("LevelComplete", GC, Active: false);
        Game.GameOver_Panel = Make("GameOver", GC, Active: false);
        Game.GameOver_Text = Game.GameOver_Panel.AddComponent<Text>();
        With<Indicator>(Make("Indicator", Cam.Next));

        GameObject P = With<CapsuleCollider>(With<AudioSource>(With<Animator>(Make("Player", Cam.Next, "Player"))));
        With<NavMeshAgent>(P, false);
        Player_BehaviourController PB = P.AddComponent<Player_BehaviourController>();
        PB.PlayerCam = With<ScreenOverlay>(Make("PlayerCam", P), false);
        PB.Hand1 = With<BoxCollider>(Make("Hand1", P), false);
        PB.Hand2 = With<BoxCollider>(Make("Hand2", P), false);
        PB.Knife = With<BoxCollider>(Make("Knife", P, Active: false), false);
        PB.Pistol = Make("Pistol", P, Active: false);
        // Muzzles is built from Weapons in the same order, so Muzzles[i] belongs to Weapons[i]:
        // index 1 pairs SMG with SMG_Muzzle.
        PB.Weapons = new[] { "Rifle", "SMG", "MachineGun" }.Select(N => Make(N, P, Active: false)).ToArray();
        PB.Rifle = PB.Weapons[0];
        PB.Pistol_Muzzle = Particles("Pistol_Muzzle", P, false);
        PB.Muzzles = PB.Weapons.Select(W => Particles(W.name + "_Muzzle", P, false)).ToArray();
        PB.BloodEffect = Particles("BloodEffect", P, true);
        // The bullet template is a root kept inactive, so its Bullet_Move never runs; copies made
        // by Object.Instantiate start active because every new GameObject does.
        PB.Bullet = With<Bullet_Move>(Make("Bullet", null, Active: false));
        PB.Bullet_FirePos = Make("Bullet_FirePos", P);
        PB.Controller_UI = Controls;
        Make("Joystick", Controls, "Buttons");
        PB.Stealth_Btn = Make("Stealth_Btn", Controls, Active: false);
        PB.StealthMode_Btn = Make("StealthMode_Btn", Controls);
        PB.StealthModeoff_Btn = Make("StealthModeoff_Btn", Controls, Active: false);
        PB.Stealth_Btns = new[] { Game.WC_Btn, Make("Attack_Btn", Controls, "Buttons") };
        PB.CCTVS = new GameObject[0];
        PB.PlayerSounds = new[] { "Death", "Hurt", "KnifeSwing", "Punch", "PistolShot", "RifleShot", "Pickup", "Takedown" }.Select(N => new AudioClip { name = N }).ToArray();

        GameObject Enemy = With<CapsuleCollider>(With<Animator>(With<NavMeshAgent>(With<Enemy_Behaviour>(Make("Enemy", null, "Enemy")))));
        Enemy_Behaviour EB = Enemy.GetComponent<Enemy_Behaviour>();
        foreach (string N in new[] { "mixamorig:RightHand", "mixamorig:LeftHand", "Bar" })
        {
            With<BoxCollider>(Make(N, Enemy));
        }
        EB.Canvas = Make("Canvas", Enemy);
        EB.Enemy_E = Make("Enemy_E", Enemy);
        EB.Stealth_Pos = Make("Stealth_Pos", Enemy);
        // Stealth_Pos is placed before its parent moves. Moving the enemy from z 0 to z 2 then
        // shifts every child by the same 2, so Stealth_Pos ends at (0, 0, 1.5).
        EB.Stealth_Pos.transform.position = new Vector3(0f, 0f, -0.5f);
        Enemy.transform.position = new Vector3(0f, 0f, 2f);

        GameObject Dog = Make("Dog", null, "Dog");
        With<BoxCollider>(Make("STANDARD_WOLF_ Head", Dog));
        Dog.transform.position = new Vector3(10f, 0f, 0f);
        With<SphereCollider>(Make("EnemyBullet", null));
        foreach (string N in new[] { "Bar", "Pistol", "Rifle", "Key", "Money", "HealthBox" })
        {
            With<BoxCollider>(Make(N + "(Clone)", null, "DO"));
        }
        GameObject Switch = With<MeshRenderer>(Make("LaserSwitch", null, "LaserSwitch"), false);
        With<CapsuleCollider>(Make("Switch_Collider", Switch), false);
        With<LineRenderer>(Make("Laser", null, "Laser"), false);
        With<MeshRenderer>(Make("arrow1", null), false);
    }

    // An active object of that name first, else a hidden one.
    static GameObject Find(string Name)
    {
        // OrderBy sorts false before true and is stable, so an active match wins, and among equals
        // the one created first. Unlike GameObject.Find, this also reaches objects under the
        // inactive Next root.
        return Engine.Objects.Where(G => G.name == Name).OrderBy(G => !G.activeInHierarchy).FirstOrDefault();
    }

    // One host event: "wait SECONDS", "OBJECT", "OBJECT METHOD [ARG]", "OBJECT OnCollisionEnter OTHER".
    public static void Handle(string Line)
    {
        string[] Words = Line.Trim().Split(' ');
        float Seconds;
        // A wait line needs exactly two words and an invariant-culture number: "wait 1.4" runs 70
        // frames of 0.02 s, while "wait soon" falls through to the object lookup and reports no
        // object.
        if (Words[0] == "wait" && Words.Length == 2 && float.TryParse(Words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out Seconds))
        {
            Engine.Run(Seconds);
            return;
        }
        // The longest prefix is tried first, so names with spaces such as "STANDARD_WOLF_ Head"
        // match whole. For example, "Player OnCollisionEnter Bar" tries three words, then two,
        // then "Player", which matches and makes Words[1] the method.
        for (int i = Words.Length; i > 0; i--)
        {
            GameObject G = Find(string.Join(" ", Words.Take(i)));
            if (G == null)
            {
                continue;
            }
            string Arg = string.Join(" ", Words.Skip(i + 1));
            int N;
            if (i == Words.Length)
            {
                Print(G);
            }
            else if (Words[i] == "OnCollisionEnter" || Words[i] == "OnCollisionExit")
            {
                Touch(G, Words[i], Arg);
            }
            else
            {
                // An integer argument is passed as an int, an empty one as null and any other as a
                // string, so "NV_Active 1" gets 1 and "PlayerBehaviour_OnBtn Crouch" gets
                // "Crouch". A method without parameters gets nothing, since Engine.Call passes no
                // value to it.
                G.SendMessage(Words[i], int.TryParse(Arg, out N) ? N : Arg == "" ? null : (object)Arg);
            }
            return;
        }
        if (Line.Trim() != "")
        {
            Console.WriteLine("No object named " + Line.Trim());
        }
    }

    // Physics' part: a disabled or missing collider on either side makes no contact.
    static void Touch(GameObject G, string Method, string Other)
    {
        // The event goes only to G and carries the other object's first collider; the other object
        // gets no matching call.
        Collider Own = G.GetComponent<Collider>();
        GameObject O = Find(Other);
        Collider C = O == null ? null : O.GetComponent<Collider>();
        if (Own == null || !Own.enabled || C == null || !C.enabled)
        {
            Console.WriteLine("No contact between " + G.name + " and " + Other + ": no enabled collider");
            return;
        }
        G.SendMessage(Method, new Collision(C));
    }

    // As Unity's inspector shows it: each component's public values of simple types.
    static void Print(GameObject G)
    {
        Console.WriteLine(G.name + (G.activeInHierarchy ? " (active)" : " (inactive)"));
        foreach (Component C in G.GetComponents<Component>())
        {
            List<string> Values = new List<string>();
            foreach (MemberInfo M in C.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                object V = M is FieldInfo ? ((FieldInfo)M).GetValue(C) : M is PropertyInfo ? ((PropertyInfo)M).GetValue(C) : null;
                // Members declared on Component or Object, such as name and tag, are left out, and
                // rotations are skipped although they are value types.
                if (M.DeclaringType == typeof(Component) || M.DeclaringType == typeof(UnityEngine.Object) || V is Quaternion)
                {
                    continue;
                }
                if (V is string || V is ValueType)
                {
                    Values.Add(M.Name + "=" + V);
                }
                else if (V is Dictionary<string, object>)
                {
                    Values.AddRange(((Dictionary<string, object>)V).Select(D => D.Key + "=" + D.Value));
                }
            }
            Console.WriteLine("  " + C.GetType().Name + ": " + string.Join(" ", Values));
        }
    }
}
