/*
 * Drives the scene with the same lines a host would type and checks the scripts' effects on
 * objects, animator values, saved settings and printed sounds. Each test gets a fresh instance,
 * whose constructor empties the world and captures the console. Parallel runs are off because the
 * scene, settings and console are all static. Level builds a scene, enters the level with "Camera
 * Next_", runs one second and returns the player's script.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    readonly StringWriter Output = new StringWriter();

    public JobTests()
    {
        // Unload also drops coroutines left by the previous test, which would otherwise keep
        // stepping in this test's frames. Saved settings are cleared so that one test's Weapon or
        // Sound value cannot leak into the next.
        Engine.Unload();
        PlayerPrefs.DeleteAll();
        Console.SetOut(Output);
    }

    static void Type(params string[] Lines)
    {
        foreach (string L in Lines)
        {
            Scene.Handle(L);
        }
    }

    static T Get<T>(string Name) where T : Component
    {
        // GameObject.Find sees only active objects, so on a hidden or destroyed object this call
        // throws instead of returning null.
        return GameObject.Find(Name).GetComponent<T>();
    }

    static Player_BehaviourController Level(int LevelNo)
    {
        Scene.Build(LevelNo);
        // The 50 frames let the level scripts run Start and their first updates before the test
        // acts.
        Type("Camera Next_", "wait 1");
        return Get<Player_BehaviourController>("Player");
    }

    [Fact]
    public void Intro_Voices_Play_And_Bones_Break_Later()
    {
        Scene.Build(0);
        // The 1 in "StartPLayer 1" reaches the camera script as an int; the other events go with
        // no argument.
        Type("Camera StartPLayer 1", "Camera _playDontKilme", "Camera _PlayRadio", "Camera AttackHappen", "wait 1.4");
        Assert.NotNull(GameObject.Find("Intro_Player"));
        // Every printed line must be a camera clip, so any script error printed during the 1.4 s
        // also fails this check.
        Assert.Equal("DontMove DontKill policeRadio Attack_1 attack_2", string.Join(" ", Output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(L => L.Replace("Camera: plays ", ""))));
        Type("wait 0.1");
        // Five more frames bring the total to 1.5 s, by which time the bone-break clip must have
        // played.
        Assert.EndsWith("Camera: plays boneBreak\n", Output.ToString());
    }

    [Fact]
    public void Intro_Steps_Hide_Obj_Start_NightVision_And_Show_The_Level()
    {
        Scene.Build(0);
        Type("Camera Hide_Object", "Camera NV_Active 1");
        Assert.Null(GameObject.Find("Obj"));
        Assert.True(Get<Animator>("NightVision").enabled);
        Type("Camera Next_");
        // Finding Player, which is itself active, shows that its root Next became active.
        Assert.Null(GameObject.Find("Camera"));
        Assert.NotNull(GameObject.Find("Player"));
    }

    [Fact]
    public void Enemy_Back_Triggers_Moves_Back_And_Shows_Gun()
    {
        Scene.Build(0);
        Type("Camera Enemy_Back 1", "wait 1");
        Assert.True(Get<Animator>("Intro_Enemy").GetBool("Back"));
        // MoveBack at speed 1 for 50 frames of 0.02 s carries Intro_Enemy from z 0 to about z -1.
        Assert.InRange(GameObject.Find("Intro_Enemy").transform.position.z, -1.01f, -0.99f);
        Assert.NotNull(GameObject.Find("Gun"));
        Assert.Contains("Camera: plays attack_2", Output.ToString());
    }

    [Fact]
    public void Fade_Raises_Alpha_Over_A_Second()
    {
        Scene.Build(0);
        Type("Camera Fade 1", "wait 0.5");
        // The fader starts at alpha 0, so 25 frames put it near 0.5; the next 30 push T past 1,
        // where Lerp clamps the alpha to exactly 1.
        Assert.InRange(Get<Image>("Fader").color.a, 0.4f, 0.6f);
        Type("wait 0.6");
        Assert.Equal(1f, Get<Image>("Fader").color.a);
    }

    [Fact]
    public void Level_Start_Unlocks_Saved_Weapons_Then_Agent_And_Stealth()
    {
        PlayerPrefs.SetInt("Weapon", 2);
        Scene.Build(0);
        // With Weapon 2 saved, the knife and pistol are expected unlocked and the rifle not. At
        // 0.4 s stealth mode and the agent are still off; by 0.6 s both are on.
        Type("Camera Next_", "wait 0.4");
        Player_BehaviourController P = Get<Player_BehaviourController>("Player");
        Assert.True(P.KnifeORROD_Check && P.Pistol_Check && !P.Rifle_Check);
        Assert.False(P.StealthMode_check || Get<NavMeshAgent>("Player").enabled);
        Type("wait 0.2");
        Assert.True(P.StealthMode_check && Get<NavMeshAgent>("Player").enabled);
        Engine.Unload();
        Assert.False(Level(1).StealthMode_check);
    }

    [Theory]
    [InlineData(1, true, false, false)]
    [InlineData(3, true, true, true)]
    [InlineData(4, false, false, false)]
    public void Saved_Weapon_Level_Unlocks_Cumulatively(int Weapon, bool Knife, bool Pistol, bool Rifle)
    {
        // Weapon 1 unlocks the knife and 3 all three, while 4 is expected to unlock none.
        PlayerPrefs.SetInt("Weapon", Weapon);
        Player_BehaviourController P = Level(1);
        Assert.Equal(new[] { Knife, Pistol, Rifle }, new[] { P.KnifeORROD_Check, P.Pistol_Check, P.Rifle_Check });
    }

    [Fact]
    public void Movement_Sets_Target_And_Blend_Trees_Ease_Toward_It()
    {
        Player_BehaviourController P = Level(1);
        Type("Player Player_Walk");
        Assert.Equal(0.75f, P.PlayerCurrentState_Var);
        Type("Player Player_Run", "wait 0.02");
        // One 0.02 s frame after Run, the "Rifle" float has moved only part way, to 0.575.
        Assert.Equal(0.575f, Get<Animator>("Player").GetFloat("Rifle"), 3);
        Type("Player Player_Crawl", "Player Player_Idle");
        Assert.True(Get<Animator>("Player").GetBool("Crawl"));
        Assert.Equal(0.5f, P.PlayerCurrentState_Var);
    }

    [Fact]
    public void Crouch_And_Prone_Buttons()
    {
        Player_BehaviourController P = Level(1);
        Animator A = Get<Animator>("Player");
        // Walking while crouched, then going prone, is expected to give target 0 with Crawl on and
        // Blend 1.
        Type("Player PlayerBehaviour_OnBtn Crouch", "Player Player_Walk", "Player PlayerBehaviour_OnBtn Prone_Down");
        Assert.Equal(0f, P.PlayerCurrentState_Var);
        Assert.True(P.Crawl_Check && A.GetBool("Crouch_Prone") && A.GetFloat("Blend") == 1f);
        // Prone_Up then Crouch reverses it: Crawl off, Blend 0 and target back at 0.5.
        Type("Player PlayerBehaviour_OnBtn Prone_Up", "Player PlayerBehaviour_OnBtn Crouch");
        Assert.True(!P.Crawl_Check && A.GetBool("Prone_Crouch") && A.GetFloat("Blend") == 0f);
        Assert.Equal(0.5f, P.PlayerCurrentState_Var);
    }

    [Fact]
    public void Weapons_Picked_By_Name_Join_The_Cycle()
    {
        Player_BehaviourController P = Level(1);
        // Weapons unlocked by name join the cycle: the first press reaches the knife, and the
        // second reaches the newly picked pistol, which hides the knife.
        Type("Player Weapon_Picked Knife_Rod", "Player WeaponChange_Btn", "Player Weapon_Picked Pistol", "Player WeaponChange_Btn");
        Assert.Equal(Player_BehaviourController.State.Pistol, P.PlayerState);
        Assert.Null(GameObject.Find("Knife"));
        Type("Player Weapon_Picked Rifle", "Player WeaponChange_Btn");
        Assert.Equal(Player_BehaviourController.State.Rifle, P.PlayerState);
        Assert.True(GameObject.Find("Rifle") && Get<Animator>("Player").GetFloat("Blend") == 0.75f);
        Type("Player WeaponChange_Btn");
        Assert.Equal(Player_BehaviourController.State.Unarmed, P.PlayerState);
    }

    [Theory]
    [InlineData(0, "Unarmed Unarmed")]
    [InlineData(1, "Knife_Or_Rod Unarmed")]
    [InlineData(2, "Knife_Or_Rod Pistol Unarmed")]
    public void Weapon_Cycle_Skips_Locked_Weapons(int Weapon, string Cycle)
    {
        PlayerPrefs.SetInt("Weapon", Weapon);
        Player_BehaviourController P = Level(1);
        // Presses once per word of Cycle and joins the states reached, so with Weapon 0 both
        // presses stay Unarmed, and with 2 the third press wraps to Unarmed.
        Assert.Equal(Cycle, string.Join(" ", Cycle.Split(' ').Select(S => { Type("Player WeaponChange_Btn"); return P.PlayerState; })));
    }

    [Fact]
    public void Attack_Alerts_Swings_And_Release_Locks_Briefly()
    {
        Level(1);
        Animator A = Get<Animator>("Player");
        // The Attack press alerts the enemy two units away and plays the punch; the Weapon_Active
        // event then enables both hand colliders.
        Type("Player PlayerBehaviour_OnBtn Attack", "Player Weapon_Active");
        Assert.True(A.GetBool("Punch") && A.GetBool("Attack") && Get<BoxCollider>("Hand1").enabled && Get<BoxCollider>("Hand2").enabled);
        Assert.True(Get<Enemy_Behaviour>("Enemy").Alert_Chk);
        Assert.Contains("Player: plays Punch", Output.ToString());
        // Right after the release a new Attack is refused; two frames later it works again.
        Type("Player Weapon_Disactive2", "Player PlayerBehaviour_OnBtnReleased", "Player PlayerBehaviour_OnBtn Attack");
        Assert.False(A.GetBool("Punch") || Get<BoxCollider>("Hand1").enabled);
        Type("wait 0.04", "Player PlayerBehaviour_OnBtn Attack");
        Assert.True(A.GetBool("Punch"));
    }

    [Theory]
    [InlineData(0, 6f)]
    [InlineData(1, 7f)]
    [InlineData(2, 8f)]
    [InlineData(3, 9f)]
    public void Attack_Noise_Radius_Grows_With_The_Weapon(int Presses, float Radius)
    {
        PlayerPrefs.SetInt("Weapon", 3);
        Level(1);
        // With Weapon 3 saved, the presses step through the unlocked weapons, and the expected
        // noise radius grows by 1 per step, from 6 to 9.
        Type(Enumerable.Repeat("Player WeaponChange_Btn", Presses).ToArray());
        // The player stands at the origin, so the enemy's z is its distance: 0.1 beyond the radius
        // must not alert, and 0.1 inside must.
        GameObject.Find("Enemy").transform.position = new Vector3(0f, 0f, Radius + 0.1f);
        Type("Player PlayerBehaviour_OnBtn Attack", "Player PlayerBehaviour_OnBtnReleased", "wait 0.04");
        Assert.False(Get<Enemy_Behaviour>("Enemy").Alert_Chk);
        GameObject.Find("Enemy").transform.position = new Vector3(0f, 0f, Radius - 0.1f);
        Type("Player PlayerBehaviour_OnBtn Attack");
        Assert.True(Get<Enemy_Behaviour>("Enemy").Alert_Chk);
    }

    [Theory]
    [InlineData(5f, true)]
    [InlineData(7f, false)]
    public void First_Attack_Alerts_A_Guard_Whose_Path_Is_Within_The_Radius(float Path, bool Alerted)
    {
        Level(1);
        // With the enemy at z 2, a destination at 2 + Path makes remainingDistance equal Path.
        // Against the unarmed radius of 6, a path of 5 alerts and 7 does not, although the
        // straight distance is only 2.
        Get<NavMeshAgent>("Enemy").SetDestination(new Vector3(0f, 0f, 2f + Path));
        Type("Player PlayerBehaviour_OnBtn Attack");
        Assert.Equal(Alerted, Get<Enemy_Behaviour>("Enemy").Alert_Chk);
    }

    [Fact]
    public void Shot_Flashes_Muzzle_And_Fires_A_Typed_Bullet()
    {
        PlayerPrefs.SetInt("Weapon", 2);
        Level(1);
        // Two presses reach the pistol; StartFlash is expected to play its muzzle, spawn a pistol
        // bullet and sound the shot.
        Type("Player WeaponChange_Btn", "Player WeaponChange_Btn", "Player StartFlash", "wait 0.1");
        Assert.True(Get<ParticleSystem>("Pistol_Muzzle").isPlaying);
        Assert.Equal(Bullet_Move.BulletType.PistolBullet, Get<Bullet_Move>("Bullet(Clone)").BT);
        // At 20 units per second a bullet moves 0.4 per frame, so five frames take it from z 0 to
        // about z 2.
        Assert.InRange(GameObject.Find("Bullet(Clone)").transform.position.z, 1.9f, 2.1f);
        Assert.Contains("Player: plays PistolShot", Output.ToString());
        Type("Player EndFlash");
        Assert.Null(GameObject.Find("Pistol_Muzzle"));
    }

    [Fact]
    public void Stealth_Mode_Swaps_Buttons_And_Blend()
    {
        PlayerPrefs.SetInt("Weapon", 2);
        Player_BehaviourController P = Level(0);
        Assert.Null(GameObject.Find("Attack_Btn"));
        Type("Player Turn_off_stealthMode");
        Assert.True(!P.StealthMode_check && GameObject.Find("Attack_Btn") && GameObject.Find("StealthMode_Btn"));
        Type("Player Player_StealthMode");
        Assert.True(P.StealthMode_check && GameObject.Find("StealthModeoff_Btn") && Get<Animator>("Player").GetFloat("Blend") == 1f);
        Assert.Null(GameObject.Find("Attack_Btn"));
        // Switching to the pistol, into stealth and back out, then attacking, is expected to leave
        // Blend at 0.
        Type("Player Turn_off_stealthMode", "Player WeaponChange_Btn", "Player WeaponChange_Btn", "Player Player_StealthMode", "Player Turn_off_stealthMode");
        Type("Player PlayerBehaviour_OnBtn Attack", "Player PlayerBehaviour_OnBtnReleased");
        Assert.Equal(0f, Get<Animator>("Player").GetFloat("Blend"));
    }

    [Fact]
    public void Takedown_Walks_Kills_Snaps_And_Undoes()
    {
        Player_BehaviourController P = Level(0);
        Assert.NotNull(GameObject.Find("Stealth_Btn"));
        // Two units from an unalerted enemy the takedown button shows. 0.6 s after the takedown
        // starts, the enemy's Death and the player's StealthKill are set and the enemy's agent is
        // off.
        Type("Player Stealth_Attack", "wait 0.6");
        Assert.True(Get<Animator>("Enemy").GetBool("Death") && Get<Animator>("Player").GetBool("StealthKill"));
        Assert.False(Get<NavMeshAgent>("Enemy").enabled);
        Type("Player ReachEnemy");
        Assert.Null(GameObject.Find("Joystick"));
        // Build left Stealth_Pos at z 1.5, which is where ReachEnemy is expected to put the
        // player, now a child of the enemy.
        Assert.Equal(1.5f, GameObject.Find("Player").transform.position.z, 3);
        Assert.Same(GameObject.Find("Enemy").transform, GameObject.Find("Player").transform.parent);
        Type("Player StopStealth_Attack");
        Assert.True(GameObject.Find("Joystick") && Get<CapsuleCollider>("Player").enabled && !P.Stealth_Chk);
        Assert.Null(GameObject.Find("Player").transform.parent);
    }

    [Fact]
    public void Alerted_Target_Stops_The_Takedown()
    {
        Player_BehaviourController P = Level(0);
        // An alert during the approach is expected to cancel the takedown before the kill and give
        // movement back to the player's agent.
        Type("Player Stealth_Attack", "wait 0.1", "Enemy Alert", "wait 0.04");
        Assert.False(P.Stealth_Chk || Get<Animator>("Enemy").GetBool("Death"));
        Assert.True(Get<NavMeshAgent>("Player").enabled);
    }

    [Theory]
    [InlineData("far")]
    [InlineData("alerted")]
    [InlineData("victim")]
    [InlineData("stealth off")]
    public void Takedown_Button_Needs_Near_Unalerted_Unmarked_Target_In_Stealth(string Broken)
    {
        Level(0);
        Enemy_Behaviour E = Get<Enemy_Behaviour>("Enemy");
        // Each case breaks one condition: distance 3.1 instead of 2.9 from the player at the
        // origin, an alert, a victim mark, or stealth off. "wait 0" runs no frames, so only the
        // two-frame wait follows.
        E.transform.position = new Vector3(0f, 0f, Broken == "far" ? 3.1f : 2.9f);
        E.Alert_Chk = Broken == "alerted";
        E.Victim = Broken == "victim";
        Type(Broken == "stealth off" ? "Player Turn_off_stealthMode" : "wait 0", "wait 0.04");
        Assert.Null(GameObject.Find("Stealth_Btn"));
    }

    [Fact]
    public void Night_Vision_Toggles_Overlay_Lasers_Switch_And_Arrow()
    {
        Level(4);
        // One press turns on the overlay, the laser, the switch's renderer and collider, and the
        // arrow; a second press turns all five off.
        Type("Player NightVisionActive_Btn");
        Assert.True(Get<ScreenOverlay>("PlayerCam").enabled && Get<LineRenderer>("Laser").enabled && Get<MeshRenderer>("LaserSwitch").enabled);
        Assert.True(Get<CapsuleCollider>("Switch_Collider").enabled && Get<MeshRenderer>("arrow1").enabled);
        Type("Player NightVisionActive_Btn");
        Assert.False(Get<ScreenOverlay>("PlayerCam").enabled || Get<LineRenderer>("Laser").enabled || Get<MeshRenderer>("LaserSwitch").enabled);
        Assert.False(Get<CapsuleCollider>("Switch_Collider").enabled || Get<MeshRenderer>("arrow1").enabled);
    }

    [Fact]
    public void Hits_Hurt_Until_The_Hit_After_Zero_Kills_And_Revive_Restores()
    {
        Player_BehaviourController P = Level(1);
        Type("Player OnCollisionEnter EnemyBullet");
        // A bullet hit is expected to cost 6.5 health, giving a fill of 0.935, to start the blood
        // effect, set the press flag and disable the bullet's collider.
        Assert.Equal(0.935f, Get<Image>("Game_Controller").fillAmount, 3);
        Assert.True(Get<ParticleSystem>("BloodEffect").isPlaying && P.Btn_PressedChk && !Get<SphereCollider>("EnemyBullet").enabled);
        Type("wait 1");
        Assert.True(!P.Btn_PressedChk && Get<Animator>("Player").GetBool("Go"));
        for (int i = 0; i < 19; i++)
        {
            // Re-enabling the collider before each event keeps Touch from refusing the contact if
            // a hit turned it off.
            Get<BoxCollider>("Bar").enabled = true;
            Type("Player OnCollisionEnter Bar");
        }
        // Nineteen Bar hits are expected to leave the fill at 0.035 with no game over; only the
        // next hit ends the game with the reason ENEMY.
        Assert.Equal(0.035f, Get<Image>("Game_Controller").fillAmount, 3);
        Assert.Null(GameObject.Find("GameOver"));
        Get<BoxCollider>("Bar").enabled = true;
        Type("Player OnCollisionEnter Bar");
        Assert.Equal("ENEMY", Get<Text>("GameOver").text);
        Assert.True(Output.ToString().Contains("Player: plays Death") && !Get<CapsuleCollider>("Player").enabled);
        Assert.Null(GameObject.Find("Controls"));
        Type("Player Return_Back_toLife");
        Assert.True(GameObject.Find("Controls") && Get<CapsuleCollider>("Player").enabled);
    }

    [Theory]
    [InlineData("mixamorig:RightHand", 3f)]
    [InlineData("mixamorig:LeftHand", 0f)]
    [InlineData("Bar", 5f)]
    [InlineData("STANDARD_WOLF_ Head", 4f)]
    public void Damage_Per_Source(string Source, float Damage)
    {
        Level(1);
        Type("Player OnCollisionEnter " + Source);
        // The fill is (100 - damage) / 100, for example 0.95 for the Bar's 5; a hand that deals 0
        // still starts the blood effect.
        Assert.Equal((100f - Damage) / 100f, Get<Image>("Game_Controller").fillAmount, 3);
        Assert.True(Get<ParticleSystem>("BloodEffect").isPlaying);
    }

    [Fact]
    public void Leaving_A_Hand_Stops_Melee_Hits_But_Not_Bullets()
    {
        Level(1);
        Type("Player OnCollisionExit Bar", "Player OnCollisionEnter Bar");
        Assert.Equal(1f, Get<Image>("Game_Controller").fillAmount);
        Type("Player OnCollisionEnter EnemyBullet");
        Assert.Equal(0.935f, Get<Image>("Game_Controller").fillAmount, 3);
    }

    [Fact]
    public void Pickups_Unlock_Pay_Heal_And_Complete()
    {
        Player_BehaviourController P = Level(1);
        Type("Player OnCollisionEnter Bar(Clone)");
        Assert.True(P.KnifeORROD_Check && PlayerPrefs.GetInt("Weapon") == 1 && GameObject.Find("Pk_Msg") && GameObject.Find("WeaponChange_Btn"));
        Assert.Null(GameObject.Find("Bar(Clone)"));
        // After 1.5 s the message is gone; the money is expected to show 100 cash, and the health
        // box to undo the bullet's 6.5.
        Type("wait 1.5", "Player OnCollisionEnter Money(Clone)", "Player OnCollisionEnter EnemyBullet", "Player OnCollisionEnter HealthBox(Clone)");
        Assert.Null(GameObject.Find("Pk_Msg"));
        Assert.Equal("100", Get<Text>("Game_Controller").text);
        Assert.Equal(1f, Get<Image>("Game_Controller").fillAmount);
        Type("Player OnCollisionEnter Key(Clone)");
        Assert.NotNull(GameObject.Find("LevelComplete"));
        // The Bar, money, health box and key each sound once; Split gives one more part than there
        // are matches.
        Assert.Equal(4, Output.ToString().Split("Player: plays Pickup").Length - 1);
    }

    [Theory]
    [InlineData(2, "Bar(Clone)", 2)]
    [InlineData(1, "Pistol(Clone)", 2)]
    [InlineData(3, "Pistol(Clone)", 3)]
    [InlineData(0, "Rifle(Clone)", 3)]
    public void Weapon_Pickups_Only_Raise_The_Saved_Level(int Saved, string Pickup, int Expected)
    {
        PlayerPrefs.SetInt("Weapon", Saved);
        Level(1);
        Type("Player OnCollisionEnter " + Pickup);
        // Bar gives 1, Pistol 2 and Rifle 3, and a lower value never replaces a higher saved one.
        Assert.Equal(Expected, PlayerPrefs.GetInt("Weapon"));
    }

    [Fact]
    public void No_Sound_Plays_While_Sound_Is_Off()
    {
        // Sound 0 makes Constants.isSoundOn false, so neither the pickup nor the weapon event may
        // print a "plays" line.
        PlayerPrefs.SetInt("Sound", 0);
        Level(1);
        Type("Player OnCollisionEnter Money(Clone)", "Player Weapon_Active");
        Assert.DoesNotContain("plays", Output.ToString());
    }
}
