/*
 * Moves an AI car along its local forward axis at GameControl.aiSpeedLimit and blinks its
 * indicators. Once it has covered GameControl.distanceToCover in z from its start point, it yaws
 * the car step by step toward the fixed x of TrackRightPos or TrackLeftPos. setPosition re-arms
 * the car after it is placed, and the z and x it reads there are the baselines that the turn and
 * reward checks measure from. Each frame also compares the car with the player bike: once the bike
 * is far enough ahead the car is switched off, and a close pass pays dollars once per placement.
 */
using UnityEngine;

public class AccordAIScript : MonoBehaviour {

    private Transform mTransform;
    private float startPoint;
    private float distanceCovered;

    /// <summary>
    /// Set when a turn routine reaches its target x. From then on the car is held straight and its
    /// turn indicator is no longer lit, until setPosition clears the flag.
    /// </summary>
    private bool turned = false;
    private bool activated = false;
    public CarDirection carPosition = CarDirection.Right;

    private RaycastHit hit;
    private GameObject bike;

    //Extra parameters

    private float TrackRightPos;
    private float TrackLeftPos;
    private float TotalDistanceRight;
    private float TotalDistanceLeft;
    private int TyreRotationSpeed = 10;

    /// <summary>
    /// Yaw in degrees that the next NavigateToRight or NavigateToLeft call applies. Each call
    /// stores the angle for the following frame, and setPosition does not reset it.
    /// </summary>
    private float rotationValue = 0.5f;
    /// <summary>
    /// Ensures the pass reward is paid at most once between setPosition calls.
    /// </summary>
    private bool SpeedAdded = false;
    private Transform TmRightIndicator; private Transform TmLeftIndicator;
    private float LastNotedTime; private bool Indicators;
    private GameGUI GUIScript; public AudioClip coinsSound;
    // Use this for initialization
    public virtual void Awake()
    {
        mTransform = transform;
        // Target x coordinates that the turn routines steer toward; setPosition measures the car's
        // starting x offset from each.
        TrackRightPos = 259.23f; TrackLeftPos = 241.98f;
        // Indicator children are looked up only for objects tagged AICars, and every later
        // indicator access sits behind the same tag check, so objects with other tags need no such
        // children.
        if (transform.tag == "AICars") {
            TmRightIndicator = mTransform.Find("RightIndicator");
            TmLeftIndicator = mTransform.Find("LeftIndicator");
            TmRightIndicator.renderer.enabled = false;
            TmLeftIndicator.renderer.enabled = false;
        }
    }

    public virtual void Start()
    {
        startPoint = mTransform.position.z;
        bike = GameObject.Find(GameControl.PlayerBike);
        LastNotedTime = Time.time;
        GUIScript = (GameGUI)GameObject.Find("Canvas").GetComponent("GameGUI");
    }

    // Update is called once per frame
    public virtual void Update () {
        // Elapsed time is rounded to tenths, so the blink toggles on the first frame that lands
        // 0.45 s or more after the last toggle, e.g. 0.46 rounds to 0.5.
        float myTime = Time.time - LastNotedTime;
        myTime = Mathf.Round(myTime * 10) / 10;
        // LastNotedTime is restamped on every toggle, so the lights alternate on and off in
        // roughly half-second steps.
        if (myTime >= 0.5f && transform.tag == "AICars"){
            LastNotedTime = Time.time;
            // Switching off mirrors switching on: Static clears both lights, Right or Left clears
            // only its own side, and Normal clears neither.
            if (Indicators){ // Switch off indicator
                if (carPosition == CarDirection.Static){
                    TmRightIndicator.renderer.enabled = false;
                    TmLeftIndicator.renderer.enabled = false;
                }
                else if(carPosition == CarDirection.Right)
                    TmRightIndicator.renderer.enabled = false;
                else if (carPosition == CarDirection.Left)
                    TmLeftIndicator.renderer.enabled = false;
                Indicators = false;
            }else{ // switch the indicator
                // Static blinks both sides. Right and Left blink only their own side and stop
                // lighting once turned is set, although the Indicators flag keeps flipping.
                if (carPosition == CarDirection.Static) {
                    TmRightIndicator.renderer.enabled = true;
                    TmLeftIndicator.renderer.enabled = true;
                }
                else if (!turned && carPosition == CarDirection.Right)
                    TmRightIndicator.renderer.enabled = true;
                else if (!turned && carPosition == CarDirection.Left)
                    TmLeftIndicator.renderer.enabled = true;
                Indicators = true;
            }
        }

        // A Static car is not moved, so its gap to the bike changes only as the bike moves.
        if (carPosition == CarDirection.Static){
        }
        else{
            mTransform.Translate(Vector3.forward * Time.deltaTime * GameControl.aiSpeedLimit); // Move the car forward
            foreach (AnimationState state in mTransform.animation){
                state.speed = 1; // Rotate the tyres with time
            }

            distanceCovered = mTransform.position.z - startPoint;
            // The turn routine is called every frame from the moment the distance is reached until
            // it sets turned. Before that point and afterwards, the else branch zeroes the y
            // component of the rotation quaternion to keep the car straight.
            if (!turned && distanceCovered >= GameControl.distanceToCover){
                switch (carPosition) {
                    case CarDirection.Right: NavigateToRight(); break;
                    case CarDirection.Left: NavigateToLeft(); break;
                    case CarDirection.Normal: Quaternion straight = mTransform.rotation; straight.y = 0; mTransform.rotation = straight; break;
                }
            }else{
                Quaternion rotation = mTransform.rotation; rotation.y = 0; mTransform.rotation = rotation;
            }

        }

        // Positive when the bike is ahead in z. The cast truncates toward zero, so any gap between
        // -1 and 1 becomes 0, which is the only value the reward checks below accept as level.
        int distance = (int)(bike.transform.position.z - mTransform.position.z);
        if (distance >= GameControl.destroyAfterDistance)
        {
            Reset();
            mTransform.gameObject.SetActive(false);
        }

        // The side gap is also truncated to whole units. A gap of 1.9 counts as 1 and earns
        // nothing; 2 to 3 pays 15 dollars, 4 to 6 pays 10, and 7 to 10 pays 5, so a closer pass
        // pays more.
        int sideDistance = (int)Mathf.Abs(bike.transform.position.x - mTransform.position.x);
        if (!SpeedAdded && sideDistance > 1 && sideDistance <= 3 && distance < 1 && distance >= 0)
        {
            // Every tier also calls GameControl.SetSpeedLimits(5) and plays coinsSound before the
            // flag blocks further rewards for this placement.
            SpeedAdded = true;
            GUIScript.AddDollars(15);
            GameControl.SetSpeedLimits(5);
            audio.PlayOneShot(coinsSound);
        }
        else if (!SpeedAdded && sideDistance > 3 && sideDistance <= 6 && distance < 1 && distance >= 0)
        {
            SpeedAdded = true;
            GUIScript.AddDollars(10);
            GameControl.SetSpeedLimits(5);
            audio.PlayOneShot(coinsSound);
        }
        else if (!SpeedAdded && sideDistance > 6 && sideDistance <= 10 && distance < 1 && distance >= 0)
        {
            SpeedAdded = true;
            GUIScript.AddDollars(5);
            GameControl.SetSpeedLimits(5);
            audio.PlayOneShot(coinsSound);
        }
    }

    /// <summary>
    /// Call after placing the car: the start point and lane totals are taken from where it stands.
    /// </summary>
    public virtual void setPosition(CarDirection position)
    {
        // Reactivates a car that Update switched off after the bike passed it, so the car can be
        // placed again.
        if (!mTransform.gameObject.activeSelf) mTransform.gameObject.SetActive(true);
        turned = false; SpeedAdded = false;
        startPoint = mTransform.position.z;
        LastNotedTime = Time.time;
        if (transform.tag == "AICars"){
            Indicators = false;
            TmRightIndicator.renderer.enabled = false; TmLeftIndicator.renderer.enabled = false;
        }
        carPosition = position;
        // These are the 100 % baselines for the turn. With the car at x 249.23, TotalDistanceRight
        // is 10 and TotalDistanceLeft is 7.25.
        TotalDistanceRight = Mathf.Abs(TrackRightPos - mTransform.position.x);
        TotalDistanceLeft = Mathf.Abs(TrackLeftPos - mTransform.position.x);
    }

    public virtual void NavigateToRight()
    {
        float carPos = mTransform.position.x;
        float distance = TrackRightPos - carPos;
        // Remaining distance as a whole percent of TotalDistanceRight. With a baseline of 10 and
        // the car at x 251.23, distance is 8 and disInPer is 80, so the next yaw is (100 - 80) *
        // 0.1 = 2 degrees. At x 254.23 disInPer is 50 and the yaw peaks at 5 degrees, then it
        // shrinks again as the car nears the target.
        int disInPer = (int) Mathf.Abs((distance * 100)/TotalDistanceRight);
        Quaternion rotation = mTransform.rotation;
        Vector3 angles = rotation.eulerAngles;
        // The yaw applied here is the value stored by the previous call, because the new one is
        // computed only below, so the angle trails the ramp by one frame.
        angles.y = rotationValue;
        rotation.eulerAngles = angles;
        mTransform.rotation = rotation;
        // At 1 % or less remaining, turned is set and Update stops calling this method; Update's
        // else branch then straightens the car each frame.
        if (disInPer > 1){
            if (disInPer > 50)
                rotationValue = (100 - disInPer) * 0.1f;
            else if (disInPer <= 50)
                rotationValue = disInPer * 0.1f;
        }else{
            turned = true;
        }
    }

    public virtual void NavigateToLeft(){
        float carPos = mTransform.position.x;
        float distance = Mathf.Abs(TrackLeftPos - carPos);
        // Mirrors NavigateToRight with a negated yaw, turning toward TrackLeftPos. The distance is
        // taken as absolute before the percentage is computed.
        int disInPer = (int)Mathf.Abs((distance * 100) / TotalDistanceLeft);
        Quaternion rotation = mTransform.rotation;
        Vector3 angles = rotation.eulerAngles;
        angles.y = -rotationValue;
        rotation.eulerAngles = angles;
        mTransform.rotation = rotation;
        if (disInPer > 1){
            if (disInPer > 50)
                rotationValue = (100 - disInPer) * 0.1f;
            else if (disInPer <= 50)
                rotationValue = disInPer * 0.1f;
        }else{
            turned = true;
        }
    }

    public virtual void Reset()
    {
        // Only straightens the car. Update switches it off right after, and setPosition later
        // restores the flags and baselines.
        mTransform.rotation = Quaternion.identity;
    }
}
