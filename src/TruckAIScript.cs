/*
 * Moves an AI truck forward at GameControl.aiSpeedLimit with its tyre animation running, and
 * blinks its indicators. After GameControl.distanceToCover in z, it yaws the truck toward
 * TrackRightPos or TrackLeftPos, using a yaw that ramps with the percentage of distance left.
 * setPosition must be called after placement, since the start z and the x baselines are taken
 * there. Each frame the truck is switched off once the bike is destroyAfterDistance ahead, and a
 * level pass by the bike pays small rewards from a minimum side gap of 3 units.
 */
using UnityEngine;

public class TruckAIScript : MonoBehaviour {

    private Transform mTransform;
    private float startPoint;
    private float distanceCovered;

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
    /// Yaw in degrees applied on the next turn step. It carries over between frames and is not
    /// reset by setPosition.
    /// </summary>
    private float rotationValue = 0.5f;
    private bool SpeedAdded = false;
    private Transform TmRightIndicator; private Transform TmLeftIndicator;
    private float LastNotedTime; private bool Indicators;
    private GameGUI GUIScript; public AudioClip coinsSound;
    // Use this for initialization
    public virtual void Awake()
    {
        mTransform = transform;
        // Target x coordinates for the turn. Every truck object is expected to have RightIndicator
        // and LeftIndicator children, because they are used without a tag check.
        TrackRightPos = 258; TrackLeftPos = 241;
        TmRightIndicator = mTransform.Find("RightIndicator");
        TmLeftIndicator = mTransform.Find("LeftIndicator");
        TmRightIndicator.renderer.enabled = false;
        TmLeftIndicator.renderer.enabled = false;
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
        // Rounded to tenths: toggles on the first frame that lands 0.45 s or more after the last
        // toggle.
        float myTime = Time.time - LastNotedTime;
        myTime = Mathf.Round(myTime * 10) / 10;
        // The toggle runs for every truck. The off branch clears only the side being signalled,
        // the on branch stops lighting Right or Left once turned is set, and Static blinks both
        // sides.
        if (myTime >= 0.5f){
            LastNotedTime = Time.time;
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

        // A Static truck stays where it is and its tyre animation is not started.
        if (carPosition == CarDirection.Static){
        }
        else{
            mTransform.Translate(Vector3.forward * Time.deltaTime * GameControl.aiSpeedLimit); // Move the car forward
            // Playing the clip and setting every animation state's speed to 1 keeps the tyres
            // turning while the truck moves.
            mTransform.animation.Play("TyresRotation");
            foreach (AnimationState state in mTransform.animation){
                state.speed = 1; // Rotate the tyres with time
            }

            distanceCovered = mTransform.position.z - startPoint;
            // Turn steps run each frame from the moment the distance is reached until turned is
            // set. Otherwise the y component of the rotation quaternion is zeroed to keep the
            // truck straight.
            if (!turned && distanceCovered >= GameControl.distanceToCover)
            {
                switch (carPosition) {
                    case CarDirection.Right: NavigateToRight(); break;
                    case CarDirection.Left: NavigateToLeft(); break;
                    case CarDirection.Normal: Quaternion straight = mTransform.rotation; straight.y = 0; mTransform.rotation = straight; break;
                }
            }else{
                Quaternion rotation = mTransform.rotation; rotation.y = 0; mTransform.rotation = rotation;
            }

        }

        // Truncated z gap, positive when the bike is ahead. Gaps between -1 and 1 become 0, which
        // is the only value the reward checks accept.
        int distance = (int)(bike.transform.position.z - mTransform.position.z);
        if (distance >= GameControl.destroyAfterDistance)
        {
            Reset();
            mTransform.gameObject.SetActive(false);
        }

        // Side gap in whole units: 3 to 4 pays 5 dollars, 5 to 6 pays 3, and 7 to 8 pays 1, while
        // 2 or less and 9 or more pay nothing. Each tier also calls SetSpeedLimits(5) and plays
        // coinsSound, once per placement.
        int sideDistance = (int)Mathf.Abs(bike.transform.position.x - mTransform.position.x);
        if (!SpeedAdded && sideDistance > 2 && sideDistance <= 4 && distance < 1 && distance >= 0)
        {
            SpeedAdded = true;
            GUIScript.AddDollars(5);
            GameControl.SetSpeedLimits(5);
            audio.PlayOneShot(coinsSound);
        }
        else if (!SpeedAdded && sideDistance > 4 && sideDistance <= 6 && distance < 1 && distance >= 0)
        {
            SpeedAdded = true;
            GUIScript.AddDollars(3);
            GameControl.SetSpeedLimits(5);
            audio.PlayOneShot(coinsSound);
        }
        else if (!SpeedAdded && sideDistance > 6 && sideDistance <= 8 && distance < 1 && distance >= 0)
        {
            SpeedAdded = true;
            GUIScript.AddDollars(1);
            GameControl.SetSpeedLimits(5);
            audio.PlayOneShot(coinsSound);
        }
    }

    /// <summary>
    /// Call after placing the truck; the start point and lane totals come from where it stands.
    /// </summary>
    public virtual void setPosition(CarDirection position)
    {
        // Reactivates a truck that Update switched off, then clears turned, the reward flag and
        // both lights.
        if (!mTransform.gameObject.activeSelf) mTransform.gameObject.SetActive(true);
        turned = false; SpeedAdded = false;
        startPoint = mTransform.position.z;
        LastNotedTime = Time.time;
        Indicators = false;
        TmRightIndicator.renderer.enabled = false; TmLeftIndicator.renderer.enabled = false;
        carPosition = position;
        // Baselines for the turn percentage: at x 248, TotalDistanceRight is 10 and
        // TotalDistanceLeft is 7.
        TotalDistanceRight = Mathf.Abs(TrackRightPos - mTransform.position.x);
        TotalDistanceLeft = Mathf.Abs(TrackLeftPos - mTransform.position.x);
    }

    public virtual void NavigateToRight()
    {
        float carPos = mTransform.position.x;
        float distance = TrackRightPos - carPos;
        // At x 250 with a baseline of 10, distance is 8, so disInPer is 80 and the next yaw is
        // (100 - 80) * 0.1 = 2 degrees. The yaw peaks at 5 degrees halfway and shrinks again, and
        // at 1 % or less remaining turned is set.
        int disInPer = (int) Mathf.Abs((distance * 100)/TotalDistanceRight);
        Quaternion rotation = mTransform.rotation;
        Vector3 angles = rotation.eulerAngles;
        // The yaw set here is the one stored by the previous call, so the angle trails the
        // computed ramp by one frame.
        angles.y = rotationValue;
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

    public virtual void NavigateToLeft(){
        float carPos = mTransform.position.x;
        float distance = Mathf.Abs(TrackLeftPos - carPos);
        // Mirror of NavigateToRight, using the absolute distance to TrackLeftPos and a negated
        // yaw.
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
        // Straightens the truck just before Update switches it off; setPosition restores the flags
        // and baselines.
        mTransform.rotation = Quaternion.identity;
    }
}
