/*
 * Controls one puck from spawn to removal. The player holds and sways it, GetForce launches it,
 * and its triggers and collisions then score it, earn perfects, build fever or let keepers stop
 * it. The GameObject tag serves as the puck's state: Puck or Fever while live, Untagged once
 * spent, so a spent puck no longer scores or gets caught. partCount is static, so the power level
 * earned by perfects carries over to every puck spawned afterwards until a fever ends or a game
 * over resets it. Perfect and fever events go to the PlayerController assigned by InstantiatePuck.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PuckObject : MonoBehaviour {

    public Transform right;
    public Transform left;
    public bool hitRight;
    public ParticleSystem[] goalEffects;
    public GameObject[] powerParticles;
    public GameObject destroyBody;

    private ParticleSystem particles;
    private GameManager GM;
    private SoundsManager soundManager;
    private TapticPlugin.SampleUI tapticEffect;
    /// <summary>
    /// Launch acceleration along the forward axis of the aim transform.
    /// </summary>
    private float force = 1200;
    /// <summary>
    /// True until the puck takes its first Perfect trigger or scores, so it earns at most one
    /// perfect.
    /// </summary>
    private bool perfect = true;
    private bool point;

    public PlayerController playerController;

    /// <summary>
    /// Shared by all pucks: it counts 0 to 3 perfects toward fever, and at 3 the puck is a fever
    /// puck.
    /// </summary>
    static int partCount=0;

    private int zooningValue;

    // Use this for initialization
    void Start () {
        // The aim transforms and the GM are looked up by name and tag when the puck starts, so the
        // scene must contain them.
        right = GameObject.Find("_right").transform;
        left = GameObject.Find("_left").transform;
        GM = GameObject.FindGameObjectWithTag("GM").GetComponent<GameManager>();
        soundManager = GM.soundManager;
        tapticEffect = GM.htpickEffect;
        zooningValue = GM.zooningValue;
        particles = goalEffects[zooningValue];

        // Lights particles 0 through partCount inclusive, so powerParticles needs at least four
        // entries; at partCount 2 the first three are lit.
        for (int i = 0; i <= partCount; i++)
        {
            powerParticles[i].SetActive(true);
        }

        // A puck spawned while the power level is at 3 starts as a fever puck.
        if(partCount == 3)
        {
            gameObject.tag = "Fever"; 
        }
    }

    public void FinishFever()
    {
        partCount = 0;
        foreach (GameObject particle in powerParticles)
        {
            particle.SetActive(false);
        }
        gameObject.tag = "Puck";
    }

    public void GetForce()
    {
        // Stops the sway tweens from AnimateObject before the physics launch.
        transform.DOKill();
        // HitPuck reverts to Puck so the live-puck checks in the triggers apply.
        if (gameObject.tag == "HitPuck")
            gameObject.tag = "Puck";
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(0).gameObject.SetActive(true);
        // Detached so it no longer moves with the player; it removes itself after 3 s whatever
        // happens.
        transform.parent = null;
        Invoke("DestroyNow", 3);

        if (hitRight)
        {
            transform.rotation = right.transform.rotation;
            GetComponent<Rigidbody>().AddForce(right.forward * force, ForceMode.Acceleration);
        }
        else
        {
            transform.rotation = left.transform.rotation;
            GetComponent<Rigidbody>().AddForce(left.forward * force, ForceMode.Acceleration);
        }
    }

    void DestroyNow()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        switch (other.tag)
        {
            case "GoalPoint":
                // Set on any GoalPoint contact, so CheckIfGoal keeps a scored puck.
                point = true;
                if (gameObject.tag == "Puck" || gameObject.tag == "Fever")
                {
                    perfect = false;
                    gameObject.tag = "Untagged";
                    particles.Play();
                    other.GetComponent<GoalPoint>().GoalProgress(soundManager);
                }          
                break;
            case "Perfect":
                // A puck that is already Untagged or has used its one chance gets nothing.
                if (!perfect || gameObject.tag == "Untagged")
                    return;
                perfect = false;
                other.GetComponent<Perfect>().HideNow(soundManager);
                playerController.GetPerfect();
                // Example: a perfect that moves partCount from 2 to 3 turns this puck Fever and
                // starts fever on the player; further perfects leave partCount at 3.
                if (partCount < 3)
                {
                    partCount++;
                    if (partCount == 3)
                    {
                        gameObject.tag = "Fever";
                        playerController.Fever();
                    }
                }

                break;
            case "Player":
                if (gameObject.tag == "Puck")
                {
                    transform.parent = other.transform;
                    other.GetComponent<GoalKeeper>().DoAction(gameObject);
                    // Drag 10 slows the caught puck down.
                    GetComponent<Rigidbody>().drag = 10;
                    gameObject.tag = "Untagged";
                    soundManager.FailSound();
                }
                else if (gameObject.tag == "Fever")
                {                    
                    StartCoroutine(DestroyBody(other.gameObject));
                }
                // Vibration fires on any contact with a Player-tagged collider, even by a spent
                // puck.
                tapticEffect.OnNotificationClick(2);
                break;
        }
    }

    /// <summary>
    /// Hides the hit object 0.15 s after contact, resets fever and spawns the destroy effect for 2
    /// s, then removes the puck 0.3 s later.
    /// </summary>
    IEnumerator DestroyBody(GameObject other)
    {
        yield return new WaitForSeconds(0.15f);
        SoundsManager.instance.DestroySound();
        other.gameObject.SetActive(false);
        partCount = 0;
        playerController.FinishFever();
        var newDestroyBody = Instantiate(destroyBody, other.transform.position, other.transform.rotation);
        Destroy(newDestroyBody, 2f);
        yield return new WaitForSeconds(0.3f);
        Destroy(this.gameObject);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The Fever branch runs first and sets Untagged, so the Puck branch below cannot also fire
        // for the same hit.
        if (collision.gameObject.tag == "GameOver" && gameObject.tag == "Fever")
        {
            partCount = 0;
            playerController.FinishFever();
            gameObject.tag = "Untagged";
            soundManager.FailSound();
            Destroy(gameObject, 0.2f);
        }

        if (collision.gameObject.tag == "GameOver" && gameObject.tag == "Puck")
        {
            tapticEffect.OnNotificationClick(1);
            // Waits 0.3 s so a goal trigger arriving just after the GameOver hit can still set
            // point.
            Invoke("CheckIfGoal",0.3f);
        }
    }

    /// <summary>
    /// The puck is spent either way but destroyed only if it never reached a goal point; a scored
    /// puck remains until the 3 s timer from GetForce.
    /// </summary>
    void CheckIfGoal()
    {
        gameObject.tag = "Untagged";
        if (point)
            return;
        Destroy(gameObject);
    }

    /// <summary>
    /// Ends the game only for a puck that never reached a goal point, clearing the shared power
    /// level first.
    /// </summary>
    void GameOver()
    {
        if (point)
            return;

        partCount = 0;
        perfect = false;
        FindObjectOfType<GameManager>().GameOver();
    }
}
