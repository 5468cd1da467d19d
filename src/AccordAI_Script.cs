/*
 * Drives an AI car through its Rigidbody and two front WheelColliders instead of moving the
 * transform directly. Update applies motor torque while the car is below SpeedLimit and brakes
 * above it. Once GameControl.distanceToCover has been covered in z, Update starts NavigateToRight
 * or NavigateToLeft each frame; these only set inputSteer, which Update turns into a wheel steer
 * angle in the same frame. A forward raycast brakes for objects named Collider1 or Collider2, and
 * the car is stopped and switched off once the player bike is far enough ahead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AccordAI_Script : MonoBehaviour {

    public WheelCollider FrontLeftWheel;
    public WheelCollider FrontRightWheel;

    /// <summary>
    /// Steering input written by the navigation coroutines. Update multiplies it by 5 to get the
    /// steer angle, so 0.1 steers 0.5 degrees.
    /// </summary>
    private float inputSteer;
    /// <summary>
    /// Motor torque used while the car is under SpeedLimit. Reset sets it to 0 and setPosition
    /// restores it to 50.
    /// </summary>
    private float inputTorque = 50f;
    private float startPoint;
    private float distanceCovered;

    private bool turned = false;
    private bool activated = false;
    private CarDirection carPosition = CarDirection.Normal;

    private RaycastHit hit;
    private GameObject bike;

    /// <summary>
    /// Compared with rigidbody.velocity.magnitude each frame, so it is in the same units as the
    /// velocity.
    /// </summary>
    private int SpeedLimit = 80; GameObject Track; Transform _transform;
    //Extra parameters

    private float TrackRightPos;
    private float TrackLeftPos;
    private float TotalDistanceRight;
    private float TotalDistanceLeft;

    // Use this for initialization
    public virtual void Awake()
    {
        _transform = transform;
        TrackRightPos = 259.23f; TrackLeftPos = 241.98f;
    }

    public virtual void Start ()
    {
        // Lowering the centre of mass to local y -1.5 makes the body harder to tip over when the
        // wheels steer or brake.
        Vector3 myCenter = rigidbody.centerOfMass;
        myCenter.y = -1.5f;
        rigidbody.centerOfMass = myCenter;

        startPoint = _transform.position.z;
        bike = GameObject.Find(GameControl.PlayerBike);

        TotalDistanceRight = Mathf.Abs(TrackRightPos - _transform.position.x);
        TotalDistanceLeft = Mathf.Abs(TrackLeftPos - _transform.position.x);
    }

	// Update is called once per frame
	public virtual void Update () {
        // Zeroes the z component of the rotation quaternion every frame to cancel roll.
        Quaternion bodyRotation = _transform.rotation; bodyRotation.z = 0; _transform.rotation = bodyRotation;

        if (carPosition == CarDirection.Static){
            // A Static car only has its z position frozen and gets no torque or steering from this
            // method.
            rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
        }
        else{
        // Applying forwarding torque for the body ..., torque has to be tording to its speed
            if (rigidbody.velocity.magnitude < SpeedLimit){
                FrontLeftWheel.motorTorque = inputTorque;
                FrontRightWheel.motorTorque = inputTorque;
            }else{
                FrontLeftWheel.motorTorque = 0;
                FrontRightWheel.motorTorque = 0;
                FrontLeftWheel.brakeTorque = 10;
                FrontRightWheel.brakeTorque = 10;
            }

            distanceCovered = _transform.position.z - startPoint;
            // StartCoroutine runs the navigation body at once, up to its yield, so the steering
            // change takes effect in this frame. A new coroutine is started every frame until
            // turned is set.
            if (!turned && distanceCovered >= GameControl.distanceToCover){
                switch (carPosition){
                    case CarDirection.Right: StartCoroutine(NavigateToRight()); break;
                    case CarDirection.Left: StartCoroutine(NavigateToLeft()); break;
                    case CarDirection.Normal: Quaternion straight = _transform.rotation; straight.y = 0; _transform.rotation = straight; FrontLeftWheel.steerAngle = 0; FrontRightWheel.steerAngle = 0; break;
                }
            }else{
                Quaternion rotation = _transform.rotation; rotation.y = 0; _transform.rotation = rotation; FrontLeftWheel.steerAngle = 0; FrontRightWheel.steerAngle = 0;
            }

            // These assignments overwrite the zero steer angles set in the branches above, so the
            // wheels always follow inputSteer.
            FrontLeftWheel.steerAngle = 5 * inputSteer;
            FrontRightWheel.steerAngle = 5 * inputSteer;

            // The ray starts 2 units up and 7 units ahead in world z and is cast 50 units along
            // the car's forward direction. The Ray object only feeds the debug line.
            Vector3 origen = new Vector3(_transform.position.x, _transform.position.y + 2, _transform.position.z + 7);
            Ray ray = new Ray(origen, _transform.TransformDirection(Vector3.forward));
            if (Physics.Raycast(origen, _transform.TransformDirection(Vector3.forward), out hit, 50 ))
            {
                Debug.DrawLine(ray.origin, hit.point);
                if (hit.collider.gameObject.name == "Collider1" || hit.collider.gameObject.name == "Collider2")
                {
                    // A hit on either of those names sets both brakes to 50, and this brake also
                    // stays until setSpeed(false).
                    FrontLeftWheel.brakeTorque = 50;
                    FrontRightWheel.brakeTorque = 50;
                }
            }

        }

        // Once the bike is destroyAfterDistance or more ahead in z, torque and velocity are zeroed
        // and the object is switched off.
        int distance = (int)(bike.transform.position.z - _transform.position.z);
        if (distance >= GameControl.destroyAfterDistance) {
            inputTorque = 0; rigidbody.velocity = new Vector3(0, 0, 0);
            this.gameObject.SetActive(false);
        }
	}

    public virtual void OnCollisionEnter(Collision collision){
        foreach (ContactPoint contact in collision.contacts){
            // Contact with a collider named BodyCollider freezes y position and x rotation. These
            // constraints stay until Reset sets them to None.
            if (contact.otherCollider.name.Equals("BodyCollider")){
                rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX;
            }
        }
    }

    public virtual void setPosition(CarDirection position)
    {
        // Reset zeroes inputTorque, velocity, rotation and constraints, so the torque must be set
        // again afterwards. The start z and the x baselines are then read from wherever the car
        // was placed.
        Reset();
        inputTorque = 50; carPosition = position;
        turned = false; inputSteer = 0; startPoint = _transform.position.z;
        TotalDistanceRight = Mathf.Abs(TrackRightPos - _transform.position.x);
        TotalDistanceLeft = Mathf.Abs(TrackLeftPos - _transform.position.x);
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        activated = false;
    }

    public virtual IEnumerator NavigateToRight()
    {
        float carPos = _transform.position.x;
        float distance = TrackRightPos - carPos;
        // With TotalDistanceRight 10 and the car at x 251.23, distance is 8 and disInPer is 80,
        // which is above 35, so the car steers right at 0.1. At 35 % or less it counter-steers at
        // -0.19 while the car is still yawed.
        int disInPer = (int)Mathf.Abs((distance * 100) / TotalDistanceRight);
        // A car already past TrackRightPos gets a negative distance and no steering change here.
        if (distance >= 0){
            if (disInPer <= 100 && disInPer > 35){
                inputSteer = 0.1f;
            }else if (disInPer <= 35 && disInPer >= 0){
                if (_transform.rotation.y != 0){
                    inputSteer = -0.19f;
                    if (disInPer <= 5){
                        // eulerAngles.y is reported between 0 and 360, so this pair passes only
                        // for a yaw of 0 to 2 degrees, and only within the last 5 % of the
                        // distance.
                        if (_transform.eulerAngles.y >= -2){
                            if (_transform.eulerAngles.y <= 2){
                                turned = true; //Freezing the cars steering..., so it goes straight
                                inputSteer = 0; Quaternion rotation = transform.rotation; rotation.y = 0; transform.rotation = rotation;
                            }
                        }
                    }
                }
            }
        }
        yield return null;
    }

    public virtual IEnumerator NavigateToLeft(){
        float carPos = _transform.position.x;
        float distance = Mathf.Abs(TrackLeftPos - carPos);
        // The distance is absolute here. Above 40 %, both upper bands steer left at -0.1; at 40 %
        // or less the car counter-steers at 0.1 while it is still yawed.
        int disInPer = (int)Mathf.Abs((distance * 100) / TotalDistanceLeft);
        if (distance >= 0){
            if (disInPer <= 100 && disInPer > 65){
                inputSteer = -0.1f;
            }else if (disInPer <= 65 && disInPer > 40){
                inputSteer = -0.1f;
            }else if (disInPer <= 40 && disInPer >= 0){
                if (_transform.rotation.y != 0){
                    inputSteer = 0.1f;
                    // Same settling test as NavigateToRight, but with a 1 degree band and no extra
                    // distance threshold inside the 40 % band.
                    if (_transform.eulerAngles.y >= -1){
                        if (_transform.eulerAngles.y <= 1){
                            turned = true; //Freezing the cars steering..., so it goes straight
                            inputSteer = 0; Quaternion rotation = transform.rotation; rotation.y = 0; transform.rotation = rotation;
                        }
                    }
                }
            }
        }
        yield return null;
    }

    public virtual void Reset(){
        // Clears the constraints set by Update's Static branch or by OnCollisionEnter, along with
        // motion and rotation.
        inputTorque = 0; rigidbody.velocity = new Vector3(0, 0, 0);
        _transform.rotation = Quaternion.identity;
        _transform.rigidbody.constraints = RigidbodyConstraints.None;
    }

    /// <summary>
    /// Passing true brakes at 30 and cuts both motor torques to 40 %, so 50 becomes 20 and a second
    /// call makes it 8. While the car is under SpeedLimit, Update sets motorTorque back to
    /// inputTorque on the next frame, but the brake stays until setSpeed(false).
    /// </summary>
    public virtual void setSpeed(bool steering) {
        if (steering){
            FrontLeftWheel.brakeTorque = 30;
            FrontRightWheel.brakeTorque = 30;
            FrontLeftWheel.motorTorque = FrontLeftWheel.motorTorque * 0.4f;
            FrontRightWheel.motorTorque = FrontRightWheel.motorTorque * 0.4f;
        } else{
            FrontLeftWheel.brakeTorque = 0;
            FrontRightWheel.brakeTorque = 0;
            FrontLeftWheel.motorTorque = inputTorque;
            FrontRightWheel.motorTorque = inputTorque;
        }
    }
}
