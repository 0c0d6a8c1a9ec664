/*
 * Controls a Unity player character: UI button callbacks become Animator parameters, shown or
 * hidden weapon objects, hit colliders and enemy alerts. Movement buttons set a target value that
 * FixedUpdate eases toward each physics step and copies into five blend-tree floats, while the
 * "Blend" float picks the weapon layer (0 unarmed, 0.25 knife or rod, 0.5 pistol, 0.75 rifle, 1.0
 * stealth or crawl). Attack presses set shoot or punch bools and alert nearby enemies; StartFlash,
 * EndFlash, Weapon_Active and Weapon_Disactive2 spawn bullets, play muzzle particles and toggle
 * melee colliders. For stealth, FixedUpdate shows a takedown button near an unalerted target,
 * Stealth_Attack arms the approach, FixedUpdate walks in and triggers the kill, and
 * StopStealth_Attack restores control. Collisions apply damage and collect pickups, and health
 * changes go to Game_Controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player_BehaviourController : MonoBehaviour
{
    [HideInInspector]
    public enum Behaviour
    {
        /// <summary>
        /// Only Idle and Crouch are ever assigned within this class, so the movement switches below
        /// handle just those two stances.
        /// </summary>
        Idle, Crouch, Walk, Run, CrouchRun
    }
    [HideInInspector]
    public enum State
    {
        /// <summary>
        /// The order matches the cycle in WeaponChange_Btn, and each state has its own "Blend"
        /// value: 0, 0.25, 0.5 and 0.75.
        /// </summary>
        Unarmed, Knife_Or_Rod, Pistol, Rifle
    }
    /// <summary>
    /// Singleton reference, set by the first instance whose Start runs; later instances leave it
    /// unchanged.
    /// </summary>
    public static Player_BehaviourController Instance = null;
    public State PlayerState = State.Unarmed;
    [HideInInspector]
    public Behaviour PlayerBehaviour = Behaviour.Idle;
    public bool KnifeORROD_Check;
    public bool Pistol_Check;
    public bool Rifle_Check;
    public bool Crawl_Check;
    public bool Crouch_Check;
    /// <summary>
    /// Set by every non-Crouch button press and by Hit; cleared after an attack, on button release
    /// and when hit effects end.
    /// </summary>
    public bool Btn_PressedChk;
    /// <summary>
    /// Gates attacks and the release reset. PlayerBehaviour_OnBtnReleased clears it and
    /// AllowBtn_Press sets it again 0.025 s later.
    /// </summary>
    public bool Allow_BtnPress;
    /// <summary>
    /// Gates melee and wolf hits. OnCollisionExit from an enemy hand or bar clears it, and
    /// Kill_Colliders sets it again after a hit lands.
    /// </summary>
    public bool Col_Check;
    public bool Stealth_Chk;
    /// <summary>
    /// Makes the stealth-kill trigger fire only once per Stealth_Attack, because FixedUpdate keeps
    /// running while the player stays within kill range.
    /// </summary>
    public bool Once;
    /// <summary>
    /// Makes StopStealth_Attack run only once if the target becomes alerted during the approach.
    /// </summary>
    public bool Alert_StealthChk;
    public bool StealthMode_check;
    public bool Canvas_Btn_chk;

    public Animator Player_Anim;
    /// <summary>
    /// Last weapon "Blend" value chosen by WeaponChange_Btn. Prone-up and button release restore
    /// it, so a temporary 1.0 set for crawling returns to the weapon layer.
    /// </summary>
    float BlendValue;
    /// <summary>
    /// Smoothed copy of PlayerCurrentState_Var that FixedUpdate moves a step closer each physics
    /// tick.
    /// </summary>
    float PlayerLastState_Var;
    [HideInInspector]
    public float PlayerCurrentState_Var;
    float HealthValue;

    /// <summary>
    /// Indexes both Weapons and Muzzles. Values 0, 1 and 2 also pick the rifle bullet type and the
    /// animation speed for rifle fire.
    /// </summary>
    public int WeaponNo;
    public GameObject PlayerCam, Hand1, Hand2, Knife, Pistol, Rifle, Pistol_Muzzle, Bullet;
    public GameObject BloodEffect, Controller_UI, Aim, Bullet_FirePos;
    public GameObject Stealth_Btn, Stealth_Aim;
    public GameObject StealthMode_Btn, StealthModeoff_Btn;

    public GameObject[] Weapons;
    public GameObject[] Muzzles, CCTVS,Stealth_Btns;
    /// <summary>
    /// Filled in ReachEnemy so StopStealth_Attack can show the same buttons again;
    /// FindGameObjectsWithTag returns only active objects, so they could not be found by tag once
    /// hidden.
    /// </summary>
    GameObject[] Cam_Btns;

    GameObject B;
    GameObject Laser_switch, A;

    public AudioClip[] PlayerSounds;
    [HideInInspector]
    public Collider[] Cols;
    /// <summary>
    /// Night vision toggle: 0 off, 1 on.
    /// </summary>
    int NVA_chk;
    [HideInInspector]
    public float Move_val;
    /// <summary>
    /// Radius of the last Alert_Enemy call, which Alerting_Enemy uses to filter enemies by their
    /// agent's remaining distance.
    /// </summary>
    int Dis_PVE;
    /// <summary>
    /// Kept so a new hit can stop the pending Remove_HitEffects and restart its one-second timer.
    /// </summary>
    Coroutine HitEffects_Routine;
    void Start()
    {

        if (Instance == null)
        {
            Instance = this;
        }
        Allow_BtnPress = true;
        Player_Anim = gameObject.GetComponent<Animator>();
        PlayerState = State.Unarmed;
        PlayerCurrentState_Var = 0.5f;
        HealthValue = 100.0f;
        // The saved weapon level is cumulative: 1 unlocks knife or rod, 2 adds the pistol, 3 adds
        // the rifle. Any other value, including the default 0, leaves all three flags false.
        switch (PlayerPrefs.GetInt("Weapon"))
        {
            case 1:
                KnifeORROD_Check = true;
                break;
            case 2:
                KnifeORROD_Check = true;
                Pistol_Check = true;
                break;
            case 3:
                KnifeORROD_Check = true;
                Pistol_Check = true;
                Rifle_Check = true;
                break;
        }
        Col_Check = true;
        Stealth_Chk = false;
        // The NavMeshAgent is switched on only after a 0.5 s delay.
        StartCoroutine(Active_NAgent());
    }
    IEnumerator Active_NAgent()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.GetComponent<NavMeshAgent>().enabled = true;

        // Level 0 starts the player in stealth mode.
        if(Game_Controller.Instance.LevelNo == 0)
        {
           
            Player_StealthMode();
          
        }
        
    }

    void FixedUpdate()
    {
        //All blendtrees value looks like and functioning anim blendtrees
        PlayerLastState_Var = Mathf.Lerp(PlayerLastState_Var, PlayerCurrentState_Var, 7.5f * Time.fixedDeltaTime);
        AllBlendTrees_ValueChanger(PlayerLastState_Var);
        // While an Indicator exists, its Target replaces Stealth_Aim on every physics step.
        if (Indicator.Instance!= null)
        {
        Stealth_Aim = Indicator.Instance.Target;
            }
        if (Stealth_Aim != null)
        {
            float Dist = Vector3.Distance(gameObject.transform.position, Stealth_Aim.transform.position);
            // The takedown button shows only within 3 units of a target that is not alerted and
            // not already a victim, and only in stealth mode.
            if (Dist < 3.0f && !Stealth_Aim.GetComponent<Enemy_Behaviour>().Alert_Chk && StealthMode_check && ! Stealth_Aim.GetComponent<Enemy_Behaviour>().Victim)
            {
                Stealth_Btn.SetActive(true);
            }
            else
            {
                 Stealth_Btn.SetActive(false);
            
            }
            
            // Approach phase: it runs only after Stealth_Attack has set Stealth_Chk, and only
            // while the target stays unalerted.
            if(Stealth_Chk && !Stealth_Aim.GetComponent<Enemy_Behaviour>().Alert_Chk )
            {
                if ( Dist > 0.75f)
                {
                    gameObject.transform.LookAt(Stealth_Aim.transform.position);
                    // After LookAt, local forward points at the target, so this moves the player
                    // straight toward it at 2.5 units per second.
                    gameObject.transform.Translate(Vector3.forward * 1f * 2.5f * Time.deltaTime);
                    Player_Walk();
                    // Marking the target as a victim also hides the takedown button for it,
                    // through the check above.
                    Stealth_Aim.GetComponent<Enemy_Behaviour>().Victim = true;
                }
                else if(Once)
                {
                    // Within 0.75 units the kill starts: the player's animation trigger, the
                    // enemy's assassination routine and a halt to the enemy's coroutines, with the
                    // agent kept off.
                    Player_Anim.SetTrigger("StealthKill");
                    Stealth_Aim.GetComponent<EnemyCommonBehaviour>().Stealth_Assasinaiton();
                    Stealth_Aim.GetComponent<EnemyCommonBehaviour>().StopAllCoroutines();
                    gameObject.GetComponent<NavMeshAgent>().enabled = false;
                    Once = false;
                }
            }
            else if(!Alert_StealthChk && Stealth_Chk)
            {
                Alert_StealthChk = true;
                StopStealth_Attack();
            }
        }
    }

    /// <summary>
    /// Hides every "Buttons"-tagged object and the target's own canvas and marker, then parents the
    /// player to the parent of the enemy's Stealth_Pos and snaps to its position and rotation, so
    /// the player moves with the enemy during the kill.
    /// </summary>
    public void ReachEnemy()
    {
        Play_Sound(PlayerSounds[7]);
        Cam_Btns = GameObject.FindGameObjectsWithTag("Buttons");
        for (int i = 0; i<= Cam_Btns.Length-1; i++)
        {
            Cam_Btns[i].SetActive(false);
        }
        Stealth_Aim.GetComponent<Enemy_Behaviour>().Canvas.SetActive(false);
        Stealth_Aim.GetComponent<Enemy_Behaviour>().Enemy_E.SetActive(false);

        gameObject.transform.parent = Stealth_Aim.GetComponent<EnemyCommonBehaviour>().Stealth_Pos.transform.parent;
        gameObject.transform.position = Stealth_Aim.GetComponent<EnemyCommonBehaviour>().Stealth_Pos.transform.position;
        gameObject.transform.rotation = Stealth_Aim.GetComponent<EnemyCommonBehaviour>().Stealth_Pos.transform.rotation;
        // The player's collider stays off while parented. StopStealth_Attack unparents the player
        // and switches the collider back on.
        gameObject.GetComponent<CapsuleCollider>().enabled = false;
       
    }

    /// <summary>
    /// Cycles Unarmed → Knife_Or_Rod → Pistol → Rifle → Unarmed, dropping to Unarmed when the next
    /// weapon is locked. For example, with knife and pistol but no rifle, a press while holding the
    /// pistol returns to Unarmed. From Unarmed with no knife the state stays Unarmed.
    /// </summary>
    public void WeaponChange_Btn()
    {
            // Hides every weapon model first so that at most one is visible after the switch.
            TurnOff_Weapon();
            switch (PlayerState)
            {
                case State.Unarmed:
                    if (KnifeORROD_Check == true)
                    {
                        PlayerState = State.Knife_Or_Rod;
                        Player_Anim.SetFloat("Blend", 0.25f);
                        Knife.SetActive(true);
                    }
                    break;
                case State.Knife_Or_Rod:
                    if (Pistol_Check == true)
                    {
                        PlayerState = State.Pistol;
                        Player_Anim.SetFloat("Blend", 0.5f);
                        Pistol.SetActive(true);
                    }
                    else
                    {
                        PlayerState = State.Unarmed;
                        Player_Anim.SetFloat("Blend", 0.0f);
                    }
                    break;
                case State.Pistol:
                    if (Rifle_Check == true)
                    {
                        PlayerState = State.Rifle;
                        Player_Anim.SetFloat("Blend", 0.75f);
                        Weapons[WeaponNo].SetActive(true);
                    }
                    else
                    {
                        PlayerState = State.Unarmed;
                        Player_Anim.SetFloat("Blend", 0.0f);
                    }
                    break;
                case State.Rifle:
                    PlayerState = State.Unarmed;
                    Player_Anim.SetFloat("Blend", 0.0f);
                    break;
            }
            // Stores the chosen layer so later resets return to it.
            BlendValue = Player_Anim.GetFloat("Blend");
    }

    void TurnOff_Weapon()
    {
        Knife.SetActive(false);
        Pistol.SetActive(false);
        Weapons[WeaponNo].SetActive(false);
    }

    /// <summary>
    /// Shows the exit button, sets Blend to the stealth layer and hides the other Stealth_Btns and
    /// weapons. PlayerState and BlendValue are left as they are.
    /// </summary>
    public void Player_StealthMode()
    {
        StealthMode_Btn.SetActive(false);
        StealthModeoff_Btn.SetActive(true);
        StealthMode_check = true;
        Player_Anim.SetFloat("Blend", 1.0f);

        foreach(GameObject B in Stealth_Btns)
        {
            B.SetActive(false);
        }
        TurnOff_Weapon();

    }

    /// <summary>
    /// Leaves stealth by resetting to Unarmed. BlendValue is also set to 0, so later restores land
    /// on the unarmed layer.
    /// </summary>
    public void Turn_off_stealthMode()
    {
        StealthMode_Btn.SetActive(true);
        StealthModeoff_Btn.SetActive(false);
        StealthMode_check = false;
        PlayerState = State.Unarmed;
        Player_Anim.SetFloat("Blend", 0.0f);
        BlendValue = 0.0f;
        foreach (GameObject B in Stealth_Btns)
        {
            B.SetActive(true);
        }
    }

    /// <summary>
    /// String-keyed dispatcher for UI buttons: "Crouch" toggles stance, "Prone_Down" and "Prone_Up"
    /// switch crawling, "Attack" depends on PlayerState, and "Kick" does nothing.
    /// </summary>
    public void PlayerBehaviour_OnBtn(string Btn)
    {
        switch (Btn)
        {
            case "Crouch":
                // Toggle: a first press goes to Crouch with target 0.25, and a second press
                // returns to Idle with target 0.5.
                if (!Crouch_Check)
                {
                    PlayerBehaviour = Behaviour.Crouch;
                    PlayerCurrentState_Var = 0.25f;
                    Crouch_Check = true;
                }
                else
                {
                    PlayerBehaviour = Behaviour.Idle;
                    PlayerCurrentState_Var = 0.5f;
                    Crouch_Check = false;
                }
                break;
            case "Prone_Down":
                Crawl_Check = true;
                // The two bools are swapped to pick the direction of the crouch/prone transition.
                // Blend 1.0 selects the crawl layer while prone.
                Player_Anim.SetBool("Prone_Crouch", false);
                Player_Anim.SetBool("Crouch_Prone", true);
                Player_Anim.SetFloat("Blend", 1.0f);
                break;
            case "Prone_Up":
                Crawl_Check = false;
                Player_Anim.SetBool("Crouch_Prone", false);
                Player_Anim.SetBool("Prone_Crouch",true);
                Player_Anim.SetFloat("Blend", BlendValue);
                break;
            case "Attack":
                // Attacks are ignored during the 0.025 s lock after a release and until hit
                // effects end.
                if (Allow_BtnPress == true)
                {
                        switch (PlayerState)
                        {
                            case State.Unarmed:
                                Hand1.GetComponent<BoxCollider>().enabled = true;
                                Player_Anim.SetBool("Punch", true);
                                // The alert radius rises with weapon noise: 6 for a punch, 7 for
                                // knife or rod, 8 for the pistol, 9 for a rifle.
                                Alert_Enemy(6);
                                break;
                            case State.Knife_Or_Rod:
                                Knife.GetComponent<BoxCollider>().enabled = true;
                                Player_Anim.SetBool("Rod_Knife_Attack", true);
                                Alert_Enemy(7);
                                break;
                            case State.Pistol:
                                Player_Anim.SetBool("PistolShoot", true);        
                                Aim_Target();
                                Alert_Enemy(8);
                                break;
                            case State.Rifle:
                                Aim_Target();
                                    // The animation speed sets the rifle's firing pace per weapon
                                    // (2, 6 or 7). The release handler resets it to 1.
                                    switch (WeaponNo)
                                    {
                                        case 0:
                                            Player_Anim.speed = 2f;
                                            break;
                                        case 1:
                                            Player_Anim.speed = 6f;
                                            break;
                                        case 2:
                                            Player_Anim.speed = 7f;
                                            break;
                                    }
                                    Player_Anim.SetBool("RifleShoot", true);
                                    Alert_Enemy(9);
                                break;
                        }
                        Player_Anim.SetTrigger("Attack");
                        Btn_PressedChk = false;
                }
                break;
            case "Kick":
                break;
        }
        // Every button except Crouch marks a press, so an Attack ends with the flag true despite
        // the reset above.
        if (Btn != "Crouch")
        {
            Btn_PressedChk = true;
        }
    }

    /// <summary>
    /// Toggles the camera's ScreenOverlay effect as night vision. The laser switch is looked up by
    /// tag on each call, and lasers are toggled only when one is found.
    /// </summary>
    public void NightVisionActive_Btn()
    {
        Laser_switch = GameObject.FindGameObjectWithTag("LaserSwitch");
        if (NVA_chk == 0)
        {
            NVA_chk = 1;
            PlayerCam.GetComponent<UnityStandardAssets.ImageEffects.ScreenOverlay>().enabled = true;
        }
        else
        {
            NVA_chk = 0;
            PlayerCam.GetComponent<UnityStandardAssets.ImageEffects.ScreenOverlay>().enabled = false;
        }
        if (Laser_switch)
        {
            ActiveLasers();
        }
    }

    /// <summary>
    /// Shows or hides the laser switch's child renderers and collider and the LineRenderer of every
    /// "Laser"-tagged object, following NVA_chk. On level 4 an "arrow1" object is also toggled.
    /// </summary>
    void ActiveLasers()
    {
        CapsuleCollider L;
        MeshRenderer[] L_mat;
        L_mat = Laser_switch.GetComponentsInChildren<MeshRenderer>();
        L = Laser_switch.GetComponentInChildren<CapsuleCollider>();
        // Only the LineRenderer components are toggled, so the laser objects stay active and tag
        // lookup keeps finding them.
        GameObject[] Lasers = GameObject.FindGameObjectsWithTag("Laser");        
        if (NVA_chk == 1)
        {
            L.enabled = true;
            foreach (MeshRenderer m in L_mat)
            {
                m.enabled = true;
            }
           
            foreach (GameObject Laser in Lasers)
            {
                Laser.GetComponent<LineRenderer>().enabled = true;
            }
            if (Game_Controller.Instance.LevelNo == 4)
            {
                // The arrow is stored in A when shown, so hiding it later uses the same object
                // without a second lookup.
                A = GameObject.Find("arrow1");
                A.GetComponent<MeshRenderer>().enabled = true;
            }
        }
        else
        {
            L.GetComponent<CapsuleCollider>().enabled = false;
            L.enabled = false;
            foreach (MeshRenderer m in L_mat)
            {
                m.enabled = false;
            }

            foreach (GameObject Laser in Lasers)
            {
                Laser.GetComponent<LineRenderer>().enabled = false;
            }
            if (Game_Controller.Instance.LevelNo == 4)
            {
                A.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Looks for colliders tagged Enemy or Dog within 5 units and keeps the one whose transform is
    /// nearest, starting from a threshold of 10. The player faces the current best after each
    /// candidate, so for enemies at 4 and 2 units Aim ends on the 2-unit one.
    /// </summary>
    void Aim_Target()
    {
        Aim = null;
        Collider[] S = Physics.OverlapSphere(gameObject.transform.position, 5.0f);
        float D = 10.0f;
        GameObject T = null;
        // First Loop determines C(Collider Array) to find out Enemy
        foreach (Collider c in S)
        {
            if (c.gameObject.tag == "Enemy" || (c.gameObject.tag == "Dog"))
            {
                T = c.gameObject;
                if (Vector3.Distance(gameObject.transform.position, T.transform.position) < D)
                {
                    D = Vector3.Distance(gameObject.transform.position, T.transform.position);
                    Aim = T;
                }
                gameObject.transform.LookAt(Aim.transform.position);
            }
        }
    }

    /// <summary>
    /// Same nearest-target search as Aim_Target, but it accepts only the "Enemy" tag, so dogs are
    /// ignored.
    /// </summary>
    void Aim_AssinationTarget()
    {
        Aim = null;
        Collider[] S = Physics.OverlapSphere(gameObject.transform.position, 5.0f);
        float D = 10.0f;
        GameObject T = null;
        // First Loop determines C(Collider Array) to find out Enemy
        foreach (Collider c in S)
        {
            if (c.gameObject.tag == "Enemy")
            {
                T = c.gameObject;
                if (Vector3.Distance(gameObject.transform.position, T.transform.position) < D)
                {
                    D = Vector3.Distance(gameObject.transform.position, T.transform.position);
                    Aim = T;
                }               
                gameObject.transform.LookAt(Aim.transform.position);
            }
        }
    }

    /// <summary>
    /// Collects every collider within R units and stores R for the distance filter in
    /// Alerting_Enemy.
    /// </summary>
    public void Alert_Enemy(int R)
    {
        Cols = Physics.OverlapSphere(gameObject.transform.position, R);
        Dis_PVE = R;
        Alerting_Enemy();
        
    }

    void Alerting_Enemy()
    {
        foreach (Collider c in Cols)
        {
            // An enemy is alerted only if it has Enemy_Behaviour, is not already alerted, and its
            // NavMeshAgent remainingDistance is at most the alert radius.
            if ((c.gameObject.GetComponent<Enemy_Behaviour>() != null) && (!c.gameObject.GetComponent<Enemy_Behaviour>().Alert_Chk) && (c.gameObject.GetComponent<NavMeshAgent>().remainingDistance <= Dis_PVE))
            {
                c.gameObject.GetComponent<Enemy_Behaviour>().Alert();
            }
        }
    }

    /// <summary>
    /// Sets the target back to standing (0.5) or crouched (0.25) idle. While crawling, it only
    /// clears the Crawl bool.
    /// </summary>
    public void Player_Idle()
    {
        if (Crawl_Check == false)
        {
            switch (PlayerBehaviour)
            {
                case Behaviour.Idle:
                    PlayerCurrentState_Var = 0.5f;
                    break;
                case Behaviour.Crouch:
                    PlayerCurrentState_Var = 0.25f;
                    break;
            }
        }
        else
        {
            Player_Anim.SetBool("Crawl", false);
        }
    }

    /// <summary>
    /// Standing walk targets 0.75. Crouched movement targets 0.0, the same value crouched running
    /// uses.
    /// </summary>
    public void Player_Walk()
    {
        switch (PlayerBehaviour)
        {
            case Behaviour.Idle:
                PlayerCurrentState_Var = 0.75f;
                break;
            case Behaviour.Crouch:
                PlayerCurrentState_Var = 0.0f;
                break;
        }
    }

    /// <summary>
    /// Blend 1.0 selects the crawl layer, and the Crawl bool starts the movement.
    /// </summary>
    public void Player_Crawl()
    {
        Player_Anim.SetBool("Crawl", true);
        Player_Anim.SetFloat("Blend", 1.0f);
    }

    /// <summary>
    /// Standing run targets 1.0. A crouched run shares 0.0 with the crouched walk.
    /// </summary>
    public void Player_Run()
    {
        switch (PlayerBehaviour)
        {
            case Behaviour.Idle:
                PlayerCurrentState_Var = 1.0f;
                break;
            case Behaviour.Crouch:
                PlayerCurrentState_Var =0.0f;
                break;
        }
    }

    /// <summary>
    /// Unlocks a weapon by name. Unlike the collision pickups, it does not write the PlayerPrefs
    /// weapon level.
    /// </summary>
    public void Weapon_Picked(string Weapon)
    {
        switch(Weapon)
        {
            case "Knife_Rod":
                KnifeORROD_Check = true;
                break;
            case "Pistol":
                Pistol_Check = true;
                break;
            case "Rifle":
                Rifle_Check = true;
                break;
        }
    }


    /// <summary>
    /// Resets the attack bools, the weapon blend, the animation speed and both hand colliders, and
    /// returns the target to the resting value for the current stance. The 0.025 s lock is applied
    /// even when the gate was already closed.
    /// </summary>
    public void PlayerBehaviour_OnBtnReleased()
    {
        if (Allow_BtnPress == true)
        {
            switch (PlayerBehaviour)
            {
                case Behaviour.Idle:
                    PlayerBehaviour = Behaviour.Idle;
                    PlayerCurrentState_Var = 0.5f;
                    break;
                case Behaviour.Crouch:
                    PlayerBehaviour = Behaviour.Crouch;
                    PlayerCurrentState_Var = 0.25f;
                    break;
            }
            Player_Anim.SetBool("Crawl", false);
            Player_Anim.SetBool("Punch", false);
            Player_Anim.SetBool("Rod_Knife_Attack", false);
            Player_Anim.SetBool("PistolShoot", false);
            Player_Anim.SetBool("RifleShoot", false);
            Player_Anim.SetFloat("Blend", BlendValue);
            Player_Anim.speed = 1.0f;
            Hand1.GetComponent<BoxCollider>().enabled = false;
            Hand2.GetComponent<BoxCollider>().enabled = false;
        }
        Btn_PressedChk = false;
        Allow_BtnPress = false;
        StartCoroutine(AllowBtn_Press());
    }

    /// <summary>
    /// A short lock, so a press in the same moment as a release is ignored.
    /// </summary>
    IEnumerator AllowBtn_Press()
    {
        yield return new WaitForSeconds(0.025f);
        Allow_BtnPress = true;
    }

    //All blendtrees value looks like and functioning anim blendtrees
    void AllBlendTrees_ValueChanger(float Val)
    {
        Player_Anim.SetFloat("Unarmed", Val);
        Player_Anim.SetFloat("Knife", Val);
        Player_Anim.SetFloat("Pistol", Val);
        Player_Anim.SetFloat("Rifle", Val);
        Player_Anim.SetFloat("Stealth", Val);
    }

    /// <summary>
    /// Fires the equipped gun: starts the muzzle particles and spawns Bullet at Bullet_FirePos with
    /// the player's rotation. It then tags the bullet type, plays a sound and turns toward the
    /// nearest target.
    /// </summary>
    public void StartFlash()
    {
        switch (PlayerState)
        {
            case State.Pistol:
                Pistol_Muzzle.SetActive(true);
                Pistol_Muzzle.GetComponent<ParticleSystem>().Play();
                B = Instantiate(Bullet, Bullet_FirePos.transform.position, gameObject.transform.rotation) as GameObject;
                B.GetComponent<Bullet_Move>().BT = Bullet_Move.BulletType.PistolBullet;
                Play_Sound(PlayerSounds[4]);
                Aim_Target();
                break;
            case State.Rifle:
                Muzzles[WeaponNo].SetActive(true);
                Muzzles[WeaponNo].GetComponent<ParticleSystem>().Play();
                B = Instantiate(Bullet, Bullet_FirePos.transform.position, gameObject.transform.rotation) as GameObject;
                Aim_Target();
                // Weapon 0 fires rifle bullets with a sound, 1 fires SMG bullets, and 2 fires
                // machine-gun bullets. The last two play no sound here.
                switch(WeaponNo)
                {
                    case 0:
                        B.GetComponent<Bullet_Move>().BT = Bullet_Move.BulletType.RifleBullet;
                        Play_Sound(PlayerSounds[5]);
                        break;
                    case 1:
                        B.GetComponent<Bullet_Move>().BT = Bullet_Move.BulletType.SMGBullet;
                        break;
                    case 2:
                        B.GetComponent<Bullet_Move>().BT = Bullet_Move.BulletType.MachineGunBullet;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Stops and hides the muzzle particles of the equipped gun. Melee states do nothing here.
    /// </summary>
    public void EndFlash()
    {
        switch (PlayerState)
        {
            case State.Pistol:
                Pistol_Muzzle.GetComponent<ParticleSystem>().Stop();
                Pistol_Muzzle.SetActive(false);
                break;
            case State.Rifle:
                Muzzles[WeaponNo].GetComponent<ParticleSystem>().Stop();
                Muzzles[WeaponNo].SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Plays blood, marks a press and schedules Remove_HitEffects after one second.
    /// OnCollisionEnter first stops any earlier schedule.
    /// </summary>
    public void Hit()
    {
        BloodEffect.GetComponent<ParticleSystem>().Play();
        Btn_PressedChk = true;
        HitEffects_Routine = StartCoroutine(Remove_HitEffects());
    }

    /// <summary>
    /// Two separate checks. By C# precedence, damage comes from an enemy hand or bar (root tagged
    /// Enemy) or a wolf head (root tagged Dog) only while Col_Check is true, but from an
    /// EnemyBullet regardless of Col_Check. Objects tagged "DO" are pickups.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (((collision.gameObject.name == "mixamorig:RightHand") || (collision.gameObject.name == "mixamorig:LeftHand") || (collision.gameObject.name == "Bar")) && (collision.gameObject.transform.root.tag == "Enemy") && Col_Check == true || (collision.gameObject.name == "STANDARD_WOLF_ Head" && collision.gameObject.transform.root.tag == "Dog" && (Col_Check == true) || collision.gameObject.name == "EnemyBullet"))
        {
            // The attacker's own collider is switched off at once so a single contact cannot count
            // twice.
            if(collision.gameObject.name == "EnemyBullet")
            {
                collision.gameObject.GetComponent<SphereCollider>().enabled = false;
            }
            else
            {            
                collision.gameObject.GetComponent<BoxCollider>().enabled = false;
            }
            if (HitEffects_Routine != null)
            {
                StopCoroutine(HitEffects_Routine);
            }
            Hit();
            // Damage by source: right hand 3, bar 5, wolf head 4, enemy bullet 6.5. A left-hand
            // contact plays hit effects but matches no case, so health is unchanged.
            switch (collision.gameObject.name)
            {
                case "mixamorig:RightHand":
                    Damage(3.0f);
                    Kill_Colliders(collision);
                    break;
                case "Bar":
                    Damage(5.0f);
                    Kill_Colliders(collision);
                    break;
                case "STANDARD_WOLF_ Head":
                    Damage(4.0f);
                    Kill_Colliders(collision);
                    break;
                case "EnemyBullet":
                    Damage(6.5f);
                    Kill_Colliders(collision);
                    break;
            }

            // During a takedown, a hit from anything other than the target or its children cancels
            // the stealth attack.
            if(Stealth_Chk)
            {
                if (collision.gameObject.transform.root.gameObject != Stealth_Aim && collision.gameObject != Stealth_Aim)
                {
                    StopStealth_Attack();
                }
            }
        }
        // Pickups are matched by clone name. The saved weapon level only rises: a bar sets 1 when
        // below 2, a pistol sets 2 when below 3, and a rifle always sets 3.
        if (collision.gameObject.tag == "DO")
        {
            switch (collision.gameObject.name)
            {
                case "Bar(Clone)":
                    if (PlayerPrefs.GetInt("Weapon") < 2)
                    {
                        if (PlayerPrefs.GetInt("Weapon") < 2)
                        {
                            Game_Controller.Instance.Pk_Msg.SetActive(true);
                            StartCoroutine(Hide_Msg());
                        }
                        PlayerPrefs.SetInt("WeaponPicked", 1);
                        Game_Controller.Instance.WC_Btn.SetActive(true);
                        PlayerPrefs.SetInt("Weapon", 1);
                        KnifeORROD_Check = true;
                    }
                    break;
                case "Pistol(Clone)":
                    if (PlayerPrefs.GetInt("Weapon") < 3)
                    {
                        PlayerPrefs.SetInt("Weapon", 2);
                        Pistol_Check = true;
                    }
                    break;
                case "Rifle(Clone)":
                    PlayerPrefs.SetInt("Weapon", 3);
                    Rifle_Check = true;
                    break;
                case "Key(Clone)":
                    Game_Controller.Instance.Level_Complete();
                    break;
                case "Money(Clone)":
                    // Adds 100 to the saved cash before telling Game_Controller.
                    PlayerPrefs.SetInt("Cash", PlayerPrefs.GetInt("Cash") + 100);
                    Game_Controller.Instance.Cash_Picked();
                    break;
                case "HealthBox(Clone)":
                    // A health box refills health to 100 and reports it.
                    HealthValue = 100.0f;
                    if (HealthValue > 0.0f)
                    {
                        Game_Controller.Instance.Count_Health(HealthValue);
                    }
                    break;
            }
            // Every "DO" object plays the pickup sound and is destroyed, including names that
            // match no case.
            Play_Sound(PlayerSounds[6]);
            Destroy(collision.gameObject);
        }
    }

    /// <summary>
    /// Turns off the other object's collider from the contact and sets Col_Check again for the next
    /// hit.
    /// </summary>
    void Kill_Colliders(Collision collision)
    {
        collision.collider.enabled = false;
        Col_Check = true;
    }

    IEnumerator Hide_Msg()
    {
        yield return new WaitForSeconds(1.5f);
        Game_Controller.Instance.Pk_Msg.SetActive(false);
    }

    /// <summary>
    /// Leaving contact with an enemy hand or bar clears Col_Check. The wolf head is in the name
    /// test, but its root must also be tagged Enemy.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.name == "mixamorig:RightHand" || collision.gameObject.name == "STANDARD_WOLF_ Head" || (collision.gameObject.name == "mixamorig:LeftHand") || (collision.gameObject.name == "Bar"))
        {
            if (collision.gameObject.transform.root.tag == "Enemy")
            {
                Col_Check = false;
            }
        }
    }

    /// <summary>
    /// Health is checked before the subtraction, so death comes on the hit after health reaches
    /// zero. Example: at 2 health a 3-damage hit leaves −1 and only plays the hit animation; the
    /// next hit starts the death sequence.
    /// </summary>
    public void Damage(float D)
    {
        if (HealthValue <= 0.0f)
        {
            Controller_UI.SetActive(false);
            // Cancels pending coroutines such as hit recovery and the button lock, so neither runs
            // after death.
            StopAllCoroutines();
            gameObject.GetComponent<CapsuleCollider>().enabled = false;
            Play_Sound(PlayerSounds[0]);
            Player_Anim.SetTrigger("Death");
            Game_Controller.Instance.Level_GameOver("ENEMY");
        }
        else
        {
            if (HealthValue > 0.0f)
            {
                Play_Sound(PlayerSounds[1]);
                Player_Anim.SetTrigger("Hit");
                HealthValue = HealthValue - D;
                if(HealthValue > 0.0f)
                {
                    Game_Controller.Instance.Count_Health(HealthValue);
                }
            }
        }
    }

    /// <summary>
    /// After the one-second hit reaction, the "Go" trigger resumes animation and attack input is
    /// allowed again.
    /// </summary>
    IEnumerator Remove_HitEffects()
    {
        yield return new WaitForSeconds(1.0f);
        Player_Anim.SetTrigger("Go");
        Allow_BtnPress = true;
        Btn_PressedChk = false;
    }

    /// <summary>
    /// Enables the second hand's or the knife's collider for the active swing and plays its sound,
    /// then turns toward the nearest target.
    /// </summary>
    public void Weapon_Active()
    {
        switch (PlayerState)
        {
            case State.Unarmed:
                Hand2.GetComponent<BoxCollider>().enabled = true;
                Play_Sound(PlayerSounds[3]);
                break;
            case State.Knife_Or_Rod:
                Knife.GetComponent<BoxCollider>().enabled = true;
                Play_Sound(PlayerSounds[2]);
                break;
        }
        Aim_Target();
    }

    public void Weapon_Disactive()
    {
        switch (PlayerState)
        {
            case State.Unarmed:
                break;
            case State.Knife_Or_Rod:
                break;
        }
    }

    /// <summary>
    /// Turns off melee hit colliders: both hands when unarmed, the knife otherwise. Gun states do
    /// nothing.
    /// </summary>
    public void Weapon_Disactive2()
    {
        switch (PlayerState)
        {
            case State.Unarmed:
                Hand1.GetComponent<BoxCollider>().enabled = false;
                Hand2.GetComponent<BoxCollider>().enabled = false;
                break;            
            case State.Knife_Or_Rod:
                Knife.GetComponent<BoxCollider>().enabled = false;
                break;
        }
    }

    /// <summary>
    /// PlayOneShot lets sounds overlap on the same AudioSource. Nothing plays when Constants
    /// reports sound off.
    /// </summary>
    public void Play_Sound(AudioClip S)
    {
        if (Constants.isSoundOn())
        {
            gameObject.GetComponent<AudioSource>().PlayOneShot(S);
        }
    }

    /// <summary>
    /// Revives the player with 50 health, showing the controls again and re-enabling the collider.
    /// </summary>
    public void Return_Back_toLife()
    {
        Controller_UI.SetActive(true);
        HealthValue = 50.0f;
        gameObject.GetComponent<CapsuleCollider>().enabled = true;
        Player_Anim.SetTrigger("Return");
    }

    /// <summary>
    /// Arms the takedown only for a present, unalerted target, switching off the agent so
    /// FixedUpdate can move the transform directly. Once and Alert_StealthChk are reset even when
    /// no target qualifies.
    /// </summary>
    public void Stealth_Attack()
    {
        if (Stealth_Chk == false)
        {
            if ((Stealth_Aim != null) && !Stealth_Aim.GetComponent<Enemy_Behaviour>().Alert_Chk)
            {               
                Stealth_Chk = true;
                gameObject.GetComponent<NavMeshAgent>().enabled = false;
                Weapon_Disactive2();
            }
            Alert_StealthChk = false;
            Once = true;
        }
    }

    /// <summary>
    /// Ends a takedown: turns the agent back on, unparents the player, restores the collider and
    /// the idle target value, and shows the buttons cached in ReachEnemy.
    /// </summary>
    public void StopStealth_Attack()
    {
        gameObject.GetComponent<NavMeshAgent>().enabled = true;
        gameObject.transform.parent = null;
        gameObject.GetComponent<CapsuleCollider>().enabled = true;
        Player_Idle();
        Stealth_Chk = false;
        Canvas_Btn_chk = false;
        if (Cam_Btns != null)
        {
            for (int i = 0; i <= Cam_Btns.Length - 1; i++)
            {
                Cam_Btns[i].SetActive(true);
            }
        }
    }

}
