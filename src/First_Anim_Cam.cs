/*
 * Drives a scripted sequence: its public methods play clips through this object's AudioSource,
 * enable the player, the gun, the night-vision Animator and the enemy's MoveBack, start a fade,
 * and finally swap the Parent object for Next.
 */
using UnityEngine;

public class First_Anim_Cam : MonoBehaviour 
{
    public GameObject Fader;
    public GameObject Parent;
    public GameObject Next;
    public GameObject Player;
    public GameObject Enemy;
    public GameObject NightVision;
    public GameObject Gun;
    public GameObject Obj;

    public AudioClip boneBreak, Attack_1, attack_2, DontKill, DontMove, policeRadio;

    
	void Update () 
    {
	
	}
    public void Hide_Object() 
    {
        Obj.SetActive(false);
    }
    public void StartPLayer(int n)
    {
        GetComponent<AudioSource>().PlayOneShot(DontMove);
        Player.SetActive(true);
    }
    void _playDontKilme() {
        GetComponent<AudioSource>().PlayOneShot(DontKill);
    }
    public void AttackHappen()
    {
        GetComponent<AudioSource>().PlayOneShot(Attack_1);
        GetComponent<AudioSource>().PlayOneShot(attack_2);
        // BoneBreakage is looked up by name after 1.5 seconds, so renaming it silently drops the
        // sound; both attack clips start together because PlayOneShot layers them.
        Invoke("BoneBreakage", 1.5f);
    }
    public void BoneBreakage()
    {
        GetComponent<AudioSource>().PlayOneShot(boneBreak);

    }
    public void _PlayRadio()
    {
        GetComponent<AudioSource>().PlayOneShot(policeRadio);
    }
    public void NV_Active(int n)
    {
        NightVision.GetComponent<Animator>().enabled = true;
    }
    public void Enemy_Back(int n)
    {
        Enemy.GetComponent<Animator>().SetTrigger("Back");
        Enemy.GetComponent<MoveBack>().enabled = true;
        Gun.SetActive(true);
        // Reuses AttackHappen, so the bone-break sound follows 1.5 seconds later.
        AttackHappen();
    }
    public void Fade(int n)
    {
        // Fader needs a gameplay_Fade component, or GetComponent returns null and this call
        // throws.
        Fader.gameObject.GetComponent<gameplay_Fade>().FadeIn();
    }
    public void Next_()
    {
        Next.SetActive(true);
        Parent.SetActive(false);
        
    }

}
