/*
 * Runs the player: it moves the player forward each frame, keeps a stick and a held puck swaying
 * in idle tweens, and on a hit swings the stick, launches the puck and spawns another. hitNow is
 * set by HitPuckObject and cleared at the end of the swing; while it is set, the idle stick tweens
 * do nothing. newPuckObject is the single held puck: InstantiatePuck spawns only when it is empty,
 * and MovePuckObject empties it on launch. PuckObject calls back into GetPerfect, Fever and
 * FinishFever, which keep the perfect multiplier, the fever state and their counters.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {

    [Header("Stick Controls Setting")]
    public float speed = 10;
    public float maxRotation = 60f;
    public float minRotation = 20f;
    public float preparToHitSpeed = 0.4f;
    public float hitSpeed = 0.2f;
    public float simpleMovementAmount = 0.25f;
    public int feverTime = 10;
    public bool instanitate = true;

    bool change = true;
    /// <summary>
    /// Multiplier shown in the next PERFECT popup; it starts at 2, and each fever start or end sets
    /// it back to 2.
    /// </summary>
    int txPerfectCount = 2;

    [Header("External References")]
    public GameManager GM;
    public EnvGenerator enviGenerator;
    public TapticPlugin.SampleUI tapticEffect;

    [Header("Game Objects")]
    public GameObject puckObject;
    public GameObject stick;
    public GameObject camFeverParticles;
    public GameObject txtPerfect;
    public GameObject wrongIcon;
    public Transform puckPosition;



    public bool rightHit;
    public bool fever;
    public bool perfect;
    bool hitNow;


    GameObject newPuckObject;


    int perfectCount;
    int feverCount;

    private void Start()
    {
        // The puck is spawned before AnimateObject so the first sway has a puck to move; 0.95 s is
        // one idle cycle for each of the three tweens.
        InstantiatePuck();
        SimpleMovement(0.95f);
        SimpleRotate(0.95f);
        AnimateObject(0.95f);
    }

    public void ShowWrongIcon()
    {
        wrongIcon.SetActive(true);
        // Grows to scale 1 over 0.7 s, then is hidden and snapped to 0.2, the scale the next call
        // grows from.
        wrongIcon.transform.DOScale(1f, 0.7f).OnComplete(() =>
        {
            wrongIcon.SetActive(false);
            wrongIcon.transform.DOScale(0.2f, 0f);
        });
    }

    private void Update()
    {
        // X and Y are pulled toward 0 and Z toward a point speed units ahead, by 20% of the gap
        // each frame; at speed 10 that advances Z by about 2 units per frame.
        transform.position = Vector3.Lerp(transform.position, new Vector3(0, 0, transform.position.z + speed), 0.2f);
    }

    void ActiveAgain()
    {
        change = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "GoalChanger")
        {
            enviGenerator.ChangeHitSide();
            other.GetComponentInParent<Goal>().ManageCharacter();
        }
    }


    public void SimpleMovement(float t)
    {
        if (hitNow)
            return;
        stick.transform.DOKill();
        // Each half lasts t/2 - 0.05 s, so with t = 0.95 the stick goes to -0.25 and then to +0.25
        // in 0.425 s each, leaving 0.1 s spare in the cycle.
        stick.transform.DOLocalMoveX(-simpleMovementAmount, t / 2f - 0.05f).SetId("SimpleMovement").OnComplete(() =>
        {
            stick.transform.DOLocalMoveX(simpleMovementAmount, t / 2f - 0.05f).SetEase(Ease.OutQuart).SetId("SimpleMovement").OnComplete(() =>
            {
                DOTween.Kill("SimpleMovement");
            });
        });
    }

    public void SimpleRotate(float t)
    {
        if (hitNow)
            return;
        DOTween.Kill("SimpleRotate");
        // Yaw swings to -20 and then to +20 degrees, each half taking t/2; the tweens are killed
        // by id first, so a new call restarts the cycle.
        stick.transform.DORotate(new Vector3(30, -20, 0), t / 2f, RotateMode.Fast).SetEase(Ease.Linear).SetId("SimpleRotate").OnComplete(() =>
        {
            stick.transform.DORotate(new Vector3(30, 20, 0), t / 2f, RotateMode.Fast).SetId("SimpleRotate");
        });

    }

    public void AnimateObject(float t)
    {
        if (newPuckObject)
        {
            newPuckObject.transform.DOKill();
            // The held puck slides to local X -12 and back to 12 in two halves of t; with no puck,
            // nothing happens.
            newPuckObject.transform.DOLocalMoveX(-12, t / 2f).OnComplete(() => {
                newPuckObject.transform.DOLocalMoveX(12, t / 2f);
            });
        }
    }

    public void HitPuckObject()
    {
        if (!newPuckObject)
            return;

        // Set before the swing so SimpleMovement and SimpleRotate do nothing until the swing
        // finishes.
        hitNow = true;

        if (rightHit)
        {
            HitToRightSide();
            // Stored on the puck because GetForce reads hitRight to pick the launch direction.
            newPuckObject.GetComponent<PuckObject>().hitRight = true;
        }
        else
        {
            HitToLeftSide();
            newPuckObject.GetComponent<PuckObject>().hitRight = false;
        }

        newPuckObject.transform.parent = gameObject.transform;

    }

    void HitToLeftSide()
    {
        tapticEffect.OnImpactClick(1);
        stick.transform.DOKill();
        // Wind-up: yaw goes to +maxRotation (60) over preparToHitSpeed (0.4 s). The strike then
        // swings to -minRotation (-20) over hitSpeed (0.2 s), and the puck launches halfway, 0.1 s
        // into it.
        stick.transform.DORotate(new Vector3(30, maxRotation, 0), preparToHitSpeed).SetEase(Ease.Linear).OnComplete(() =>
        {

            Invoke("MovePuckObject", hitSpeed / 2);
            stick.transform.DORotate(new Vector3(30, -minRotation, 0), hitSpeed).OnComplete(() =>
            {
                // The stick returns to yaw 0, and hitNow is cleared as the return starts.
                stick.transform.DORotate(new Vector3(30, 0, 0), hitSpeed);
                hitNow = false;
                // Respawn is delayed half a second after the swing; InstantiatePuck also refuses
                // while a puck is still held.
                Invoke("InstantiatePuck", 0.5f);
            });


        });
    }

    void HitToRightSide()
    {
        tapticEffect.OnImpactClick(1);
        stick.transform.DOKill();
        // Mirror of HitToLeftSide with the yaw signs swapped.
        stick.transform.DORotate(new Vector3(30, -maxRotation, 0), preparToHitSpeed).SetEase(Ease.Linear).OnComplete(() =>
        {
            Invoke("MovePuckObject", hitSpeed / 2);
            stick.transform.DORotate(new Vector3(30, minRotation, 0), hitSpeed).OnComplete(() =>
            {
                stick.transform.DORotate(new Vector3(30, 0, 0), hitSpeed);
                hitNow = false;
                Invoke("InstantiatePuck", 0.5f);
            });
        });
    }

    void MovePuckObject()
    {
        if (newPuckObject)
        {
            newPuckObject.GetComponent<PuckObject>().GetForce();
            // Dropping the reference lets InstantiatePuck spawn again and makes HitPuckObject
            // ignore input until then.
            newPuckObject = null;
            SoundsManager.instance.PlayHitSound();
        }
    }

    public void InstantiatePuck()
    {
        // Spawning is refused while instanitate is off or a puck is still held, so repeated calls
        // cannot stack pucks.
        if (!instanitate || newPuckObject)
            return;
        newPuckObject = Instantiate(puckObject, puckPosition.transform.position, Quaternion.identity);
        // Parented so the puck travels with the player until GetForce detaches it.
        newPuckObject.transform.parent = gameObject.transform;
        newPuckObject.GetComponent<PuckObject>().playerController = GetComponent<PlayerController>();
        AnimateObject(0.95f);
    }

    public void GetPerfect()
    {
        perfect = true;
        txtPerfect.SetActive(true);
        // The multiplier is shown before it is incremented, so the first perfect after a reset
        // reads X2 and the next X3.
        txtPerfect.GetComponent<Text>().text = "PERFECT X" + txPerfectCount;
        // perfect stays true for the 0.8 s the popup grows to 1.5; the popup is then hidden and
        // snapped back to scale 1.
        txtPerfect.transform.DOScale(1.5f, 0.8f).OnComplete(() =>
        {
            txtPerfect.transform.DOScale(1f, 0f);
            txtPerfect.SetActive(false);
            perfect = false;
        });
        perfectCount++;
        txPerfectCount++;
        txtPerfectCount.text = perfectCount.ToString();
        // The stored lifetime count stops at 30.
        if (Preferences.Instance.PerfectCount < 30)
            Preferences.Instance.PerfectCount++;
    }

    public Text txtPerfectCount;
    public Text txtFeverCount;

    public void Fever()
    {
        fever = true;
        feverCount++;
        txtFeverCount.text = feverCount.ToString();
        txPerfectCount = 2;
        camFeverParticles.SetActive(true);
    }

    public void FinishFever()
    {
        camFeverParticles.SetActive(false);
        fever = false;
        txPerfectCount = 2;
        // Every PuckObject in the scene is returned to normal, which also resets the static power
        // level they share.
        foreach (PuckObject puck in FindObjectsOfType<PuckObject>())
            puck.FinishFever();
        feverTime = 10;
    }
}
