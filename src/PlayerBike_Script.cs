/*
 * Drives the player's motorcycle on an endless highway and spawns the traffic and scenery around
 * it. Awake keeps only the bike named in GameControl.PlayerBike active, and Start configures that
 * bike, builds a hidden ragdoll and pre-creates pools of AI bikes and cars. Each Update turns
 * wheel rpm into engine sound and drive torque, steers and leans the bike from tilt or keyboard
 * input, leapfrogs three highway tiles ahead of the rider and, after set distances, moves pooled
 * vehicles in front of it. Collisions with traffic drain a health value that OnGUI draws; an empty
 * health bar, a side barrier or a long fall calls crashBike, which swaps the rider for the ragdoll
 * and removes this script.
 */
using UnityEngine;

[System.Serializable]
public class PlayerBike_Script : MonoBehaviour{
	public WheelCollider FrontWheel;
	public WheelCollider RearWheel;
	/// <summary>
	/// Gear ratios indexed by CurrentGear; EngineRPM and the rear wheel's motor torque both read
	/// the entry for the current gear, so the array needs at least one element.
	/// </summary>
	public float[] GearRatio;
	/// <summary>
	/// Index into GearRatio, changed only by ShiftGears; starts at 0.
	/// </summary>
	private int CurrentGear;
	public float EngineTorque = 1000f;
	public float MaxEngineRPM = 6000f;
	public float MinEngineRPM = 3000f;
	/// <summary>
	/// Derived each Update as half the rear wheel rpm times the current gear ratio; it sets the
	/// audio pitch and decides gear shifts.
	/// </summary>
	private float EngineRPM;
	private Transform _transform;
	[System.NonSerialized]
	public static int CurrentSpeed;
	private int PrevSpeed;
	public AudioClip au_crashSound;
	private int count = 1;
	public PlayerBikes PlayerBike;
	private CharacterState state = CharacterState.Idle;
	/// <summary>
	/// Lane x positions used by placeVehicles: left-lane traffic goes to CarPosLeft, right-lane
	/// traffic to CarPosRight.
	/// </summary>
	private float CarPosRight = 258.6216f;
	private float CarPosLeft = 241.9849f;
	/// <summary>
	/// Outer x positions used by placeVehicleOnSides for parked vehicles beside the road.
	/// </summary>
	private float CarPosRightEdge = 268;
	private float CarPosLeftEdge = 229;
	/// <summary>
	/// Height at which every pooled vehicle is placed.
	/// </summary>
	private float CarPosY = -39.9811f;
	/// <summary>
	/// Velocities captured in FixedUpdate so crashBike can launch the ragdoll at half of them.
	/// </summary>
	private Vector3 lastVel;
	private Vector3 lastAngVel;
	private GameObject Ragdoll;
	private GameObject mainCamera;
	private CameraSmoothFollow cameraScript;
	private PlayerBike_Script PlayerScript;
	public Component wheelColliders;
	private float CenterOfMassValue;
	/// <summary>
	/// Added to 1.2 to scale tilt or axis input into a front wheel steer angle in SteerBike.
	/// </summary>
	private int steerSensitivity = 1;
	/// <summary>
	/// Multiplier from the front wheel steer angle to the lean angle the bike rolls toward in
	/// SteerBike.
	/// </summary>
	private int TiltRatio = 9;
	private float AccelerometerUpdateInterval = 1.0f / 60.0f;
	private float LowPassKernelWidthInSeconds = 1.0f;
	/// <summary>
	/// Lerp weight LowPassFilterAccelerometer applies on each call; it works out to 1/60.
	/// </summary>
	private float LowPassFilterFactor = (1.0f / 60.0f) / 1.0f;
	/// <summary>
	/// Running accelerometer average kept by LowPassFilterAccelerometer; Start seeds it with the
	/// current reading.
	/// </summary>
	private Vector3 lowPassValue = Vector3.zero;
	private GameObject HighwayTrack1;
	private GameObject HighwayTrack2;
	private GameObject HighwayTrack3;
	/// <summary>
	/// Each flag marks the tile that last triggered a move in SetTrack; setting one clears the
	/// other two, so each tile can trigger again on its next pass.
	/// </summary>
	private bool Track1Placed;
	private bool Track2Placed;
	private bool Track3Placed;
	public Transform BikeModel1;
	public Transform BikeModel2;
	public Transform BikeModel3;
	public Transform BikeModel4;
	public Transform CarModel1;
	public Transform CarModel2;
	public Transform CarModel3;
	/// <summary>
	/// Start fills these pools with numOfObjects hidden copies of each of the four AI bike models
	/// and three AI car models; the matching script arrays hold each copy's AccordAIScript at the
	/// same index.
	/// </summary>
	private Transform[] BikeInstances1;
	private Transform[] BikeInstances2;
	private Transform[] BikeInstances3;
	private Transform[] BikeInstances4;
	private Transform[] CarInstances1;
	private Transform[] CarInstances2;
	private Transform[] CarInstances3;
	private AccordAIScript[] BikeInstanceScripts1;
	private AccordAIScript[] BikeInstanceScripts2;
	private AccordAIScript[] BikeInstanceScripts3;
	private AccordAIScript[] BikeInstanceScripts4;
	private AccordAIScript[] CarInstanceScripts1;
	private AccordAIScript[] CarInstanceScripts2;
	private AccordAIScript[] CarInstanceScripts3;
	/// <summary>
	/// Size of each vehicle pool.
	/// </summary>
	private int numOfObjects = 50;
	/// <summary>
	/// Slot index shared by every pool. placeVehicles and placeVehicleOnSides wrap it to 0 when it
	/// reaches numOfObjects, and they do so before using it, so the index stays within 0 to 49.
	/// </summary>
	private int carCount;
	private int truckCount;
	/// <summary>
	/// Z from which the distance to the next traffic placement is measured; reset after each
	/// placement.
	/// </summary>
	private int startPosition;
	/// <summary>
	/// Z from which the distance to the next roadside placement is measured; reset every 300 units.
	/// </summary>
	private int startPosForSideCars;
	private int disForCars;
	private int disForSideCars;
	/// <summary>
	/// Z offset ahead of the bike at which placeVehicles puts the next vehicle; Update recomputes
	/// it from speed.
	/// </summary>
	private int GapBetweenCars = 100;
	private float IncreaseInGap;
	public Transform TmBridge;
	public Transform TmBanner;
	public Transform TmSpeedLimit;
	public Transform TmSpeedLimitRight;
	public Transform TmMooseWarning;
	public Transform TmMooseWarningRight;
	public Transform TmWoodFences;
	public Transform TmWoodFencesRight;
	public Texture texAnchorLogo;
	private Transform TmCharacter;
	private Transform TmFrontWheel;
	private Transform TmRearWheel;
	private WheelAlignment_Script scriptFrontWheel;
	private WheelAlignment_Script scriptRearWheel;
	private bool FirstStart = true;
	/// <summary>
	/// Seconds since start or since the last damaging hit, counted up until it reaches 4; a traffic
	/// hit only counts once it is above 3.
	/// </summary>
	private float time;
	private float collisionTime;
	/// <summary>
	/// Seconds the bike may spend below the fall height before crashing; counts down and is never
	/// refilled.
	/// </summary>
	private float DamageTime;
	/// <summary>
	/// Screen width and height captured in Start and used to size the health bar.
	/// </summary>
	private float w;
	private float h;
	/// <summary>
	/// Starts at 80 and loses 10 per counted hit, so the eighth hit empties it; OnGUI draws one dot
	/// per 10 points.
	/// </summary>
	private int HealthValue;
	private Texture2D HealthBarTex;
	private Texture2D HealthBarDotTex;
	private bool init = true;
	
	/// <summary>
	/// Runs on every bike in the scene. Each one whose GameObject name differs from the selected
	/// bike name deactivates itself, so only the chosen bike goes on to Start and Update. The sound
	/// preference applies to all audio: only a stored value of 1 unpauses the AudioListener, and a
	/// missing key, read as 0, leaves audio paused.
	/// </summary>
	public virtual void Awake(){
		_transform = transform;
		if(gameObject.name != GameControl.PlayerBike)
			gameObject.SetActive(false);
		if(PlayerPrefs.GetInt("sound") == 1)
			AudioListener.pause = false;
		else
			AudioListener.pause = true;
	}
	
	/// <summary>
	/// Resets shared game data and then configures the selected model. This covers the steering and
	/// lean factors, a ragdoll created from Resources and kept hidden until a crash, and the rider
	/// transform. For both Hayabusa variants it also finds the visible wheel transforms and their
	/// alignment scripts. After that it caches the camera and highway tiles and builds the vehicle
	/// pools.
	/// </summary>
	public virtual void Start(){
		GameControl.ResetGameData();
		print(GameControl.PlayerBike);
		//Screen Resolution calculated
		w = Screen.width; h = Screen.height;
		HealthBarTex = Resources.Load("HealtBarBG") as Texture2D;
		HealthBarDotTex = Resources.Load("DotGreen") as Texture2D;
		HealthValue = 80;
		collisionTime = 1.5f;
		DamageTime = 2.5f;
		// Only the four names below are recognised; for each, the ragdoll prefab is instantiated
		// at the origin and deactivated.
		if(GameControl.PlayerBike == "HarleyVRodDef")
		{
			PlayerBike = PlayerBikes.HARLEYVROD_DEF;		
			steerSensitivity = 1;
			TiltRatio = 5;
			Ragdoll = ((GameObject)Instantiate(Resources.Load("OutlawBikerRagdoll"), Vector3.zero, Quaternion.identity));
			print("rigdoll >>>" + Ragdoll);
			Ragdoll.SetActive(false);
			TmCharacter = _transform.Find("character");
		}
		else if(GameControl.PlayerBike == "HarleyVRodRed")
		{
			PlayerBike = PlayerBikes.HARLEYVROD_RED;		
			CenterOfMassValue = 0;
			steerSensitivity = 1;
			TiltRatio = 5;
			Ragdoll = ((GameObject)Instantiate(Resources.Load("OutlawHelmetRagdoll"), Vector3.zero, Quaternion.identity));
			Ragdoll.SetActive(false);
			TmCharacter = _transform.Find("character");
		}
		else if(GameControl.PlayerBike == "HayabusaBike")
		{
			PlayerBike = PlayerBikes.HAYABUSA;
			steerSensitivity = (int)1.2f;
			TiltRatio = 15;
			Ragdoll = ((GameObject)Instantiate(Resources.Load("HayabusaRagdoll"), Vector3.zero, Quaternion.identity));
			Ragdoll.SetActive(false);
			TmCharacter = _transform.Find("character");
			// The tyres are nested under the wheel and handle objects, so this path must match the
			// model hierarchy exactly; otherwise Find returns null.
			TmFrontWheel = _transform.Find("hayabusa_frontwheel").transform.Find("hayabusa_backwheel").transform.Find("handle").transform.Find("tyre_f");
			TmRearWheel = _transform.Find("hayabusa_frontwheel").transform.Find("hayabusa_backwheel").transform.Find("tyre_b");
			scriptFrontWheel = (WheelAlignment_Script)TmFrontWheel.GetComponent("WheelAlignment_Script");
			scriptRearWheel = (WheelAlignment_Script)TmRearWheel.GetComponent("WheelAlignment_Script");
		}
		else if(GameControl.PlayerBike == "HayabusaBikeBlue")
		{
			PlayerBike = PlayerBikes.HAYABUSA_BLUE;
			steerSensitivity = (int)1.2f;
			TiltRatio = 15;
			Ragdoll = ((GameObject)Instantiate(Resources.Load("HayabusaFemaleRagdoll"), Vector3.zero, Quaternion.identity));
			Ragdoll.SetActive(false);
			TmCharacter = _transform.Find("character");
			TmFrontWheel = _transform.Find("hayabusa_frontwheel").transform.Find("hayabusa_backwheel").transform.Find("handle").transform.Find("tyre_f");
			TmRearWheel = _transform.Find("hayabusa_frontwheel").transform.Find("hayabusa_backwheel").transform.Find("tyre_b");
			scriptFrontWheel = (WheelAlignment_Script)TmFrontWheel.GetComponent("WheelAlignment_Script");
			scriptRearWheel = (WheelAlignment_Script)TmRearWheel.GetComponent("WheelAlignment_Script");
		}
		// The camera and these component references are cached for crashBike, which redirects the
		// camera and destroys this script.
		mainCamera = GameObject.Find("Camera");
		cameraScript = (CameraSmoothFollow)mainCamera.transform.GetComponent("CameraSmoothFollow");
		PlayerScript = (PlayerBike_Script)transform.GetComponent("PlayerBike_Script");
		wheelColliders = transform.GetComponent("WheelColliders");
		// The centre of mass comes from CenterOfMassValue, which stays 0 unless a branch above
		// sets it.
		rigidbody.centerOfMass = new Vector3(0, CenterOfMassValue, 0);
		HighwayTrack1 = GameObject.Find("HighwayTile1");
		HighwayTrack2 = GameObject.Find("HighwayTile2");
		HighwayTrack3 = GameObject.Find("HighwayTile3");
		// Both distance counters start at the bike's spawn z, so the first traffic and roadside
		// placements happen only after the bike covers the thresholds checked in Update.
		startPosition = (int)transform.position.z;
		startPosForSideCars = (int)transform.position.z;
		GameControl.GetInstance().isCrashed = false;
		// Seeding the filter with the current reading keeps the first filtered values from ramping
		// up from zero.
		lowPassValue = Input.acceleration;
		BikeInstances1 = new Transform[numOfObjects];
		BikeInstances2 = new Transform[numOfObjects];
		BikeInstances3 = new Transform[numOfObjects];
		BikeInstances4 = new Transform[numOfObjects];
		CarInstances1 = new Transform[numOfObjects];
		CarInstances2 = new Transform[numOfObjects];
		CarInstances3 = new Transform[numOfObjects];
		BikeInstanceScripts1 = new AccordAIScript[numOfObjects];
		BikeInstanceScripts2 = new AccordAIScript[numOfObjects];
		BikeInstanceScripts3 = new AccordAIScript[numOfObjects];
		BikeInstanceScripts4 = new AccordAIScript[numOfObjects];
		CarInstanceScripts1 = new AccordAIScript[numOfObjects];
		CarInstanceScripts2 = new AccordAIScript[numOfObjects];
		CarInstanceScripts3 = new AccordAIScript[numOfObjects];
		// Builds seven pools of numOfObjects instances, 350 objects in all. Each object is created
		// at the origin and deactivated, and its AccordAIScript is cached so placement can call
		// setPosition without a lookup.
		for(int i = 0; i < numOfObjects; i++)
		{
			BikeInstances1[i] = ((Transform)Instantiate(BikeModel1, Vector3.zero, Quaternion.identity));
			BikeInstances2[i] = ((Transform)Instantiate(BikeModel2, Vector3.zero, Quaternion.identity));
			BikeInstances3[i] = ((Transform)Instantiate(BikeModel3, Vector3.zero, Quaternion.identity));
			BikeInstances4[i] = ((Transform)Instantiate(BikeModel4, Vector3.zero, Quaternion.identity));
			CarInstances1[i] = ((Transform)Instantiate(CarModel1, Vector3.zero, Quaternion.identity));
			CarInstances2[i] = ((Transform)Instantiate(CarModel2, Vector3.zero, Quaternion.identity));
			CarInstances3[i] = ((Transform)Instantiate(CarModel3, Vector3.zero, Quaternion.identity));
			BikeInstanceScripts1[i] = (AccordAIScript)BikeInstances1[i].GetComponent("AccordAIScript");
			BikeInstanceScripts2[i] = (AccordAIScript)BikeInstances2[i].GetComponent("AccordAIScript");
			BikeInstanceScripts3[i] = (AccordAIScript)BikeInstances3[i].GetComponent("AccordAIScript");
			BikeInstanceScripts4[i] = (AccordAIScript)BikeInstances4[i].GetComponent("AccordAIScript");
			CarInstanceScripts1[i] = (AccordAIScript)CarInstances1[i].GetComponent("AccordAIScript");
			CarInstanceScripts2[i] = (AccordAIScript)CarInstances2[i].GetComponent("AccordAIScript");
			CarInstanceScripts3[i] = (AccordAIScript)CarInstances3[i].GetComponent("AccordAIScript");
			BikeInstances1[i].gameObject.SetActive(false);
			BikeInstances2[i].gameObject.SetActive(false);
			BikeInstances3[i].gameObject.SetActive(false);
			BikeInstances4[i].gameObject.SetActive(false);
			CarInstances1[i].gameObject.SetActive(false);
			CarInstances2[i].gameObject.SetActive(false);
			CarInstances3[i].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Moves the stored average 1/60 of the way toward the current accelerometer reading on each
	/// call; for example, a stored 0 and a reading of 0.6 give 0.01.
	/// </summary>
	public virtual Vector3 LowPassFilterAccelerometer(){
		lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration, LowPassFilterFactor);
		return lowPassValue;
	}
	
	/// <summary>
	/// Returns the per-axis blend targetValue*factor + intermediateValueBuf*(1-factor). With init
	/// true the buffer is replaced by the target first, so the result equals the target. Example:
	/// target x 1, buffer x 0 and factor 0.25 give 0.25.
	/// </summary>
	public virtual Vector3 lowPassFilter(Vector3 targetValue, Vector3 intermediateValueBuf, float factor, bool init){
		Vector3 newValue = new Vector3();
		if(init)
		{
			intermediateValueBuf = targetValue;
		}
		newValue.x = targetValue.x*factor + intermediateValueBuf.x*(1.0f - factor);
		newValue.y = targetValue.y*factor + intermediateValueBuf.y*(1.0f - factor);
		newValue.z = targetValue.z*factor + intermediateValueBuf.z*(1.0f - factor);
		intermediateValueBuf = newValue;
		return(newValue);
	}
	
	/// <summary>
	/// Runs the per-frame loop in a fixed order: timers and the fall check, stunt animations,
	/// engine sound and drive torque, then SteerBike (which scales the torque just set), then
	/// SetTrack, and finally traffic and roadside spawning based on distance travelled.
	/// </summary>
	public virtual void Update(){
		//'*************************************Time************************************************
		if(time < 4)
			time += Time.deltaTime;
		//'***************Bike Crashing condition*************************'
		if(transform.position.y < -41)
		{
			// Below -41 in height the bike counts as off the road. Once 2.5 seconds below that
			// height have built up, the bike crashes, and crashBike destroys this script, which
			// ends further updates.
			DamageTime = DamageTime - Time.deltaTime;
			if(DamageTime <= 0)
			{
				crashBike();
				GameControl.GetInstance().isCrashed = true;
			}
		}
		// An accelerometer y reading below -0.95 triggers the selected model's stunt: a wheelie on
		// the Hayabusa variants, or the rider's Stunt clip on the Harleys.
		if(Input.acceleration.y < -0.95f)
		{
			switch (PlayerBike)
			{
			case PlayerBikes.HAYABUSA:
				_transform.animation.Play("RearWheeling");
				TmCharacter.animation.Play("RearWheelingUp");
				break;
				
			case PlayerBikes.HAYABUSA_BLUE:
				_transform.animation.Play("RearWheeling");
				TmCharacter.animation.Play("RearWheelingUp");
				break;
				
			case PlayerBikes.HARLEYVROD_DEF:
				TmCharacter.animation.Play("Stunt");
				break;
				
			case PlayerBikes.HARLEYVROD_RED:
				TmCharacter.animation.Play("Stunt");
				break;
			}
		}
		// Runs only on the first Update. For a Hayabusa already playing RearWheeling, all bike and
		// rider clips slow to 0.2 speed, the front tyre's alignment script is turned off and the
		// tyre is tipped 10 degrees; otherwise alignment stays on. The default Harley plays Stunt
		// at 0.3 speed.
		if(FirstStart)
		{
			FirstStart = false;
			switch (PlayerBike)
			{
			case PlayerBikes.HAYABUSA:
				if(_transform.animation.IsPlaying("RearWheeling"))
				{
					TmCharacter.animation.Play("RearWheelingUp");
					foreach (AnimationState state in TmCharacter.animation){
						state.speed = 0.2f;
					}
					foreach (AnimationState state in _transform.animation){
						state.speed = 0.2f;
					}
					scriptFrontWheel.enabled = false;
					TmFrontWheel.Rotate(Vector3.left, 10);
				}
				else
				{
					scriptFrontWheel.enabled = true;
				}
				break;
				
			case PlayerBikes.HAYABUSA_BLUE:
				if(_transform.animation.IsPlaying("RearWheeling"))
				{
					TmCharacter.animation.Play("RearWheelingUp");
					foreach (AnimationState state in TmCharacter.animation){
						state.speed = 0.2f;
					}
					foreach (AnimationState state in _transform.animation){
						state.speed = 0.2f;
					}
					scriptFrontWheel.enabled = false;
					TmFrontWheel.Rotate(Vector3.left, 10);
				}
				else
				{
					scriptFrontWheel.enabled = true;
				}
				break;
				
			case PlayerBikes.HARLEYVROD_DEF:
				TmCharacter.animation.Play("Stunt");
				foreach (AnimationState state in TmCharacter.animation){
					state.speed = 0.3f;
				}
				break;
				
			case PlayerBikes.HARLEYVROD_RED:
				break;
			}
		}
		//'************************************************************Main***************************************
		EngineRPM = (RearWheel.rpm / 2) * GearRatio[CurrentGear];
		ShiftGears();
		// Pitch rises linearly from 1 at zero rpm to 2 at MaxEngineRPM and is capped at 2; for
		// example, 3000 of 6000 rpm gives 1.5.
		audio.pitch = Mathf.Abs(EngineRPM / MaxEngineRPM) + 1;
		if(audio.pitch > 2.0)
			audio.pitch = 2.0f;
		CurrentSpeed = (int)rigidbody.velocity.magnitude;
		// Throttle is fixed at 0.9, so the first branch below runs whenever the speed is under
		// GameControl.Speed; at or above that cap, no new torque is set that frame.
		float Input_Axis_Value = 0.9f;
		// The front brake is cleared every frame and reapplied only by the branches below.
		FrontWheel.brakeTorque = 0;
		if(Input_Axis_Value > 0 && CurrentSpeed < GameControl.Speed)
		{
			FrontWheel.brakeTorque = 20;
			RearWheel.brakeTorque = 20;
			// Drive torque is EngineTorque divided by the gear ratio, times the throttle; for
			// example, 1000 / 2.0 * 0.9 = 450, which SteerBike then scales to 135. The light brake
			// torque of 20 is set on both wheels at the same time.
			RearWheel.motorTorque = (EngineTorque / GearRatio[CurrentGear]) * Input_Axis_Value;
		}
		else if(Input_Axis_Value < 0)
		{
			RearWheel.motorTorque = 0;
			FrontWheel.brakeTorque = 200;
		}
		else if(Input_Axis_Value == 0)
		{
			rigidbody.drag = rigidbody.velocity.magnitude/1050;
		}
		else
		{
			rigidbody.drag = 0;
		}
		SteerBike();
		SetTrack();
		// Distance since the last traffic placement. The current speed band sets how far that must
		// be: 500 for speeds 100 to 159, 200 for 160 to 239, and 250 for 240 to 299, since speeds
		// 230 to 239 fall into the earlier band first. Below 100, no traffic is placed.
		disForCars = (int)(transform.position.z - startPosition);
		int distForCars;
		float gap;     
		if(CurrentSpeed >= 100 && CurrentSpeed < 160)
		{
			distForCars = 500;
			if(disForCars > distForCars)
			{
				gap = 200;
				IncreaseInGap = gap / 60;
				GapBetweenCars = 500;
				// The gap grows from 500 at speed 100 to 700 at 160; for example, speed 130 gives
				// 500 + 30 * 200/60 = 600.
				GapBetweenCars = (int)(GapBetweenCars + (60-(160-CurrentSpeed)) * IncreaseInGap);
				disForCars = 0;
				placeVehicles();
				startPosition = (int)transform.position.z;
			}
			PrevSpeed = CurrentSpeed;
		}	
		else if(CurrentSpeed >= 160 && CurrentSpeed < 240)
		{
			distForCars = 200;
			if(disForCars > distForCars)
			{		
				gap = 400;
				IncreaseInGap = gap / 80;
				GapBetweenCars = 700;
				// The gap grows from 700 at speed 160 to 1100 at 240; for example, speed 200 gives
				// 700 + 40 * 5 = 900.
				GapBetweenCars = (int)(GapBetweenCars + (80-(240-CurrentSpeed)) * IncreaseInGap);
				disForCars = 0;
				placeVehicles();
				startPosition = (int)transform.position.z;
			}
			PrevSpeed = CurrentSpeed;
		}			
		else if(CurrentSpeed >= 230 && CurrentSpeed < 300)
		{
			distForCars = 250;		
			if(disForCars > distForCars)
			{					
				// This band keeps the last computed gap.
				disForCars = 0;
				placeVehicles();
				startPosition = (int)transform.position.z;
			}
		}
		// Regardless of speed, each 300 units travelled places one roadside vehicle 300 units
		// ahead.
		disForSideCars = (int)(transform.position.z - startPosForSideCars);
		if(disForSideCars > 300)
		{
			disForSideCars = 0;
			placeVehicleOnSides();
			startPosForSideCars = (int)transform.position.z;
		}
	}
	
	/// <summary>
	/// Runs on the physics step, so lastVel and lastAngVel hold the last simulated motion before a
	/// crash changes it.
	/// </summary>
	public virtual void FixedUpdate(){
		lastVel = rigidbody.velocity; //We store the velocity for calculating the speed of the Ragdoll
		lastAngVel = rigidbody.angularVelocity;
	}
	
	/// <summary>
	/// Checks each contact point. Hitting either side collider crashes the bike at once. Traffic
	/// tagged AIBikes or AICars costs 10 health only after more than 3 seconds have passed since
	/// the last counted hit, and resetting time to 0 restarts that grace period; at 0 health the
	/// bike crashes.
	/// </summary>
	public virtual void OnCollisionEnter(Collision collision){
		foreach (ContactPoint contact in collision.contacts)
		{
			if(contact.otherCollider.name.Equals("SideCollider1") || contact.otherCollider.name.Equals("SideCollider2"))
			{
				crashBike();
				GameControl.GetInstance().isCrashed = true;
			}
			
			if(time > 3)
			{
				if(contact.otherCollider.tag.Equals("AIBikes") || contact.otherCollider.tag.Equals("AICars"))
				{
					if(HealthValue > 0)
					{
						HealthValue = HealthValue - 10;
						time = 0;
					}
					if(HealthValue <= 0)
					{
						crashBike();
						GameControl.GetInstance().isCrashed = true;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Draws the health bar in a group anchored at the top of the screen, 67% of the way across,
	/// 20% of the screen width wide and 2.2% of it tall, using the sizes captured in Start. Nothing
	/// is drawn while the stored isPaused preference is nonzero.
	/// </summary>
	public virtual void OnGUI(){
		Rect rect = new Rect(w*0.67f, h*0, w*0.2f, w*0.022f);
		GUI.BeginGroup(rect);
		float barWidth = rect.width;
		float barHeight = rect.height;
		int isPaused = PlayerPrefs.GetInt("isPaused");
		if(isPaused == 0)
			GUI.DrawTexture(new Rect(0, 0, barWidth*0.96f, barHeight), HealthBarTex);
		if(isPaused == 0)
		{
			// Up to eight dots fill from the right. Dot k appears once health exceeds 10*(k-1), so
			// 80 shows all eight dots and 35 shows four (above 0, 10, 20 and 30).
			if(HealthValue > 0)
				GUI.DrawTexture(new Rect(barWidth*0.71f, barHeight*0.36f, barWidth*0.07f, barWidth*0.03f), HealthBarDotTex);
			if(HealthValue > 10)
				GUI.DrawTexture(new Rect(barWidth*0.62f, barHeight*0.36f, barWidth*0.07f, barWidth*0.03f), HealthBarDotTex);
			if(HealthValue > 20)
				GUI.DrawTexture(new Rect(barWidth*0.53f, barHeight*0.36f, barWidth*0.07f, barWidth*0.03f), HealthBarDotTex);
			if(HealthValue > 30)
				GUI.DrawTexture(new Rect(barWidth*0.44f, barHeight*0.36f, barWidth*0.07f, barWidth*0.03f), HealthBarDotTex);
			if(HealthValue > 40)
				GUI.DrawTexture(new Rect(barWidth*0.35f, barHeight*0.36f, barWidth*0.07f, barWidth*0.03f), HealthBarDotTex);
			if(HealthValue > 50)
				GUI.DrawTexture(new Rect(barWidth*0.26f, barHeight*0.36f, barWidth*0.07f, barWidth*0.03f), HealthBarDotTex);
			if(HealthValue > 60)
				GUI.DrawTexture(new Rect(barWidth*0.17f, barHeight*0.36f, barWidth*0.07f, barWidth*0.03f), HealthBarDotTex);
			if(HealthValue > 70)
				GUI.DrawTexture(new Rect(barWidth*0.08f, barHeight*0.36f, barWidth*0.07f, barWidth*0.03f), HealthBarDotTex);
		}
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Turns the crash into a ragdoll scene. The hidden ragdoll takes the rider's pose and half the
	/// bike's last velocities, the crash sound plays, and the camera is unparented to follow the
	/// ragdoll from height 5 and distance 10. The bike is then made very heavy and given a set
	/// velocity, a raised centre of mass and an upward push. Finally its wheel collider component
	/// and this script are destroyed, and the rider model is hidden.
	/// </summary>
	public virtual void crashBike(){
		print("Crash Bike called");
		Ragdoll.SetActive(true);
		Transform TmTempCharacter = transform.Find("character");
		Ragdoll.transform.position = TmTempCharacter.transform.position;
		Ragdoll.transform.rotation = TmTempCharacter.transform.rotation;
		Component[] Rigidbodies = Ragdoll.GetComponentsInChildren(typeof(Rigidbody));
		foreach (Rigidbody ragdollBody in Rigidbodies){
			ragdollBody.collisionDetectionMode = CollisionDetectionMode.Continuous;  //Slows down the computations but fixes glitches of the Ragdoll going into the floor.
			ragdollBody.velocity = lastVel * 0.5f; //Make the Ragdoll move with the approximately same speed as the Car
			ragdollBody.angularVelocity = lastAngVel * 0.5f; 
			ragdollBody.interpolation = RigidbodyInterpolation.Interpolate;  //Makes the animation of the ragdoll more smooth.
		}
		
		audio.clip = au_crashSound;
		audio.PlayOneShot(au_crashSound);
		// Unparenting keeps the camera from being carried along by the tumbling bike.
		mainCamera.transform.parent = null;
		cameraScript.target = Ragdoll.transform;  
		cameraScript.height = 5;
		cameraScript.distance = 10;
		rigidbody.velocity = new Vector3(10, 2, CurrentSpeed * 0.3f); //This is used to make the bike swings to left and right
		rigidbody.centerOfMass = new Vector3(0, 2, 0);
		//Creating a "heavy" car for forcing the crash
		rigidbody.mass = 10000;
		rigidbody.AddForce(new Vector3(90, 2000, 2)); 
		
		//We get rid of all the wheel colliders because we want the wheels to keep spinning
		Destroy(wheelColliders);
		// PlayerScript is the PlayerBike_Script found on this object in Start; destroying it stops
		// Update, OnGUI and collision handling, so the health bar disappears too.
		Destroy(PlayerScript);
		TmTempCharacter.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Keeps three highway tiles leapfrogging. When the bike is 100 to 150 units past a tile's
	/// start z, the next tile in the cycle (tile 1 moves tile 3, tile 2 moves tile 1, tile 3 moves
	/// tile 2) is placed 1097.2 units beyond that tile. The moved tile's name becomes
	/// GameControl.ActiveTrack, and a random roadside prop is put on it. The placed flags stop the
	/// same tile from triggering again on later frames within that window. Example: tile 1 at z 0
	/// and the bike at 120 puts tile 3 at 1097.2.
	/// </summary>
	public virtual void SetTrack(){
		int BikePosZ = ((int)_transform.position.z);
		int Track1Start = ((int)HighwayTrack1.transform.position.z);
		int Track2Start = ((int)HighwayTrack2.transform.position.z);
		int Track3Start = ((int)HighwayTrack3.transform.position.z);
		if(!Track1Placed && BikePosZ >= Track1Start + 100 && BikePosZ <= Track1Start + 150)
		{
			Track1Placed = true;
			Track2Placed = false;
			Track3Placed = false;
			GameControl.ActiveTrack = "HighwayTile3";
			HighwayTrack3.transform.position = HighwayTrack1.transform.position;
			float Temp_Z = HighwayTrack3.transform.position.z + 1097.2f;
			Vector3 Temp_v = HighwayTrack3.transform.position;
			Temp_v.z = Temp_Z;
			HighwayTrack3.transform.position = Temp_v;
			SetTrackElements((int)HighwayTrack3.transform.position.z);
		}
		else if(!Track2Placed && BikePosZ >= Track2Start + 100 && BikePosZ <= Track2Start + 150)
		{
			Track1Placed = false;
			Track2Placed = true;
			Track3Placed = false;
			GameControl.ActiveTrack = "HighwayTile1";
			HighwayTrack1.transform.position = HighwayTrack2.transform.position;
			float Temp_Z = HighwayTrack1.transform.position.z + 1097.2f;
			Vector3 Temp_v = HighwayTrack1.transform.position;
			Temp_v.z = Temp_Z;
			HighwayTrack1.transform.position = Temp_v;
			SetTrackElements((int)HighwayTrack1.transform.position.z);
		}
		else if(!Track3Placed && BikePosZ >= Track3Start + 100 && BikePosZ <= Track3Start + 150)
		{
			Track1Placed = false;
			Track2Placed = false;
			Track3Placed = true;
			GameControl.ActiveTrack = "HighwayTile2";
			HighwayTrack2.transform.position = HighwayTrack3.transform.position;
			float Temp_Z = HighwayTrack2.transform.position.z + 1097.2f;
			Vector3 Temp_v = HighwayTrack2.transform.position;
			Temp_v.z = Temp_Z;
			HighwayTrack2.transform.position = Temp_v;
			SetTrackElements((int)HighwayTrack2.transform.position.z);
		}
	}
	
	/// <summary>
	/// Random.Range with integers excludes its upper bound, so TrackElement is 1 to 9, and exactly
	/// one prop moves to 10 units past the given z, keeping its x and y. Values 4 and 6 both move
	/// the left moose warning, so that sign is picked two times in nine and every other prop one
	/// time in nine.
	/// </summary>
	public virtual void SetTrackElements(int PositionZ){
		int TrackElement = Random.Range(1, 10);
		int rNum = 0;
		if(TrackElement == 1)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmBridge.position;
			Temp_v.z = Temp_Z;
			TmBridge.position = Temp_v;
		}
		else if(TrackElement == 2)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmBanner.position;
			Temp_v.z = Temp_Z;
			TmBanner.position = Temp_v;
			rNum = Random.Range(1, 4);
		}
		else if(TrackElement == 3)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmSpeedLimit.position;
			Temp_v.z = Temp_Z;
			TmSpeedLimit.position = Temp_v;
		}
		else if(TrackElement == 4)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmMooseWarning.position;
			Temp_v.z = Temp_Z;
			TmMooseWarning.position = Temp_v;
		}
		else if(TrackElement == 5)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmWoodFences.position;
			Temp_v.z = Temp_Z;
			TmWoodFences.position = Temp_v;
		}
		else if(TrackElement == 6)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmMooseWarning.position;
			Temp_v.z = Temp_Z;
			TmMooseWarning.position = Temp_v;
		}
		else if(TrackElement == 7)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmWoodFencesRight.position;
			Temp_v.z = Temp_Z;
			TmWoodFencesRight.position = Temp_v;
		}
		else if(TrackElement == 8)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmMooseWarningRight.position;
			Temp_v.z = Temp_Z;
			TmMooseWarningRight.position = Temp_v;
		}
		else if(TrackElement == 9)
		{
			int Temp_Z = PositionZ + 10;
			Vector3 Temp_v = TmSpeedLimitRight.position;
			Temp_v.z = Temp_Z;
			TmSpeedLimitRight.position = Temp_v;
		}
	}
	
	/// <summary>
	/// Takes the next slot in one of the seven pools, chosen by a roll of 1 to 7 (four bike pools,
	/// then three car pools), and places it GapBetweenCars ahead of the bike. A second roll of 1 to
	/// 3 puts the vehicle in the left lane with direction Normal or Right, or in the right lane
	/// with direction Left, and setPosition passes that direction to the vehicle's AI. Every branch
	/// advances the shared carCount.
	/// </summary>
	public virtual void placeVehicles(){
		long BikePosZ;
		BikePosZ = (long)_transform.position.z;
		int randomNum;
		randomNum = 0;
		int vehicleType = Random.Range(1, 8);
		switch (vehicleType)
		{
		case 1:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 4);
			if(randomNum == 1)
			{
				BikeInstances1[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts1[carCount].setPosition(CarDirection.Normal);
			}
			else if(randomNum == 2)
			{
				BikeInstances1[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts1[carCount].setPosition(CarDirection.Right);
			}
			else if(randomNum == 3)
			{
				BikeInstances1[carCount].transform.position = new Vector3(CarPosRight, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts1[carCount].setPosition(CarDirection.Left);
			}
			carCount++;
			break;
			
		case 2:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 4);
			if(randomNum == 1)
			{
				BikeInstances2[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts2[carCount].setPosition(CarDirection.Normal);
			}
			else if(randomNum == 2)
			{
				BikeInstances2[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts2[carCount].setPosition(CarDirection.Right);
			}
			else if(randomNum == 3)
			{
				BikeInstances2[carCount].transform.position = new Vector3(CarPosRight, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts2[carCount].setPosition(CarDirection.Left);
			}
			carCount++;
			break;
			
		case 3:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 4);
			if(randomNum == 1)
			{
				BikeInstances3[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts3[carCount].setPosition(CarDirection.Normal);
			}
			else if(randomNum == 2)
			{
				BikeInstances3[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts3[carCount].setPosition(CarDirection.Right);
			}
			else if(randomNum == 3)
			{
				BikeInstances3[carCount].transform.position = new Vector3(CarPosRight, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts3[carCount].setPosition(CarDirection.Left);
			}
			carCount++;
			break;
			
		case 4:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 4);
			if(randomNum == 1)
			{
				BikeInstances4[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts4[carCount].setPosition(CarDirection.Normal);
			}
			else if(randomNum == 2)
			{
				BikeInstances4[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts4[carCount].setPosition(CarDirection.Right);
			}
			else if(randomNum == 3)
			{
				BikeInstances4[carCount].transform.position = new Vector3(CarPosRight, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				BikeInstanceScripts4[carCount].setPosition(CarDirection.Left);
			}
			carCount++;
			break;
		}
		// The car pools are handled in a second switch on the same roll; each roll value matches
		// only one case across both switches.
		switch (vehicleType)
		{
		case 5:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 4);
			if(randomNum == 1)
			{
				CarInstances1[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts1[carCount].setPosition(CarDirection.Normal);
			}
			else if(randomNum == 2)
			{
				CarInstances1[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts1[carCount].setPosition(CarDirection.Right);
			}
			else if(randomNum == 3)
			{
				CarInstances1[carCount].transform.position = new Vector3(CarPosRight, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts1[carCount].setPosition(CarDirection.Left);
			}
			carCount++;
			break;
			
		case 6:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 4);
			if(randomNum == 1)
			{
				CarInstances2[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts2[carCount].setPosition(CarDirection.Normal);
			}
			else if(randomNum == 2)
			{
				CarInstances2[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts2[carCount].setPosition(CarDirection.Right);
			}
			else if(randomNum == 3)
			{
				CarInstances2[carCount].transform.position = new Vector3(CarPosRight, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts2[carCount].setPosition(CarDirection.Left);
			}
			carCount++;
			break;
			
		case 7:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 4);
			if(randomNum == 1)
			{
				CarInstances3[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts3[carCount].setPosition(CarDirection.Normal);
			}
			else if(randomNum == 2)
			{
				CarInstances3[carCount].transform.position = new Vector3(CarPosLeft, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts3[carCount].setPosition(CarDirection.Right);
			}
			else if(randomNum == 3)
			{
				CarInstances3[carCount].transform.position = new Vector3(CarPosRight, CarPosY, (int)(BikePosZ + 0 + GapBetweenCars));
				CarInstanceScripts3[carCount].setPosition(CarDirection.Left);
			}
			carCount++;
			break;
		}
	}
	
	/// <summary>
	/// Places one parked vehicle 300 units ahead, taken from one of the four bike pools and set on
	/// the right or left road edge by a roll of 1 or 2, with the Static direction. It shares
	/// carCount with placeVehicles, so both advance the same slot index.
	/// </summary>
	public virtual void placeVehicleOnSides(){
		long BikePosZ;
		BikePosZ = (long)_transform.position.z;
		int randomNum;
		randomNum = 0;
		switch (Random.Range(1, 5))
		{
		case 1:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 3);
			if(randomNum == 1)
			{
				BikeInstances1[carCount].transform.position = new Vector3(CarPosRightEdge, CarPosY, (int)(BikePosZ + 300));
				BikeInstanceScripts1[carCount].setPosition(CarDirection.Static);
			}
			else if(randomNum == 2)
			{
				BikeInstances1[carCount].transform.position = new Vector3(CarPosLeftEdge, CarPosY, (int)(BikePosZ + 300));
				BikeInstanceScripts1[carCount].setPosition(CarDirection.Static);
			}
			carCount++;
			break;
			
		case 2:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 3);
			if(randomNum == 1)
			{
				BikeInstances2[carCount].transform.position = new Vector3(CarPosRightEdge, CarPosY, (int)(BikePosZ + 300));
				BikeInstanceScripts2[carCount].setPosition(CarDirection.Static);
			}
			else if(randomNum == 2)
			{
				BikeInstances2[carCount].transform.position = new Vector3(CarPosLeftEdge, CarPosY, (int)(BikePosZ + 300));
				BikeInstanceScripts2[carCount].setPosition(CarDirection.Static);
			}
			carCount++;
			break;
			
		case 3:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 3);
			if(randomNum == 1)
			{
				BikeInstances3[carCount].transform.position = new Vector3(CarPosRightEdge, CarPosY, (int)(BikePosZ + 300));
				BikeInstanceScripts3[carCount].setPosition(CarDirection.Static);
			}
			else if(randomNum == 2)
			{
				BikeInstances3[carCount].transform.position = new Vector3(CarPosLeftEdge, CarPosY, (int)(BikePosZ + 300));
				BikeInstanceScripts3[carCount].setPosition(CarDirection.Static);
			}
			carCount++;
			break;
			
		case 4:
			if(carCount == numOfObjects)
				carCount = 0;
			randomNum = Random.Range(1, 3);
			if(randomNum == 1)
			{
				BikeInstances4[carCount].transform.position = new Vector3(CarPosRightEdge, CarPosY, (int)(BikePosZ + 300));
				BikeInstanceScripts4[carCount].setPosition(CarDirection.Static);
			}
			else if(randomNum == 2)
			{
				BikeInstances4[carCount].transform.position = new Vector3(CarPosLeftEdge, CarPosY, (int)(BikePosZ + 300));
				BikeInstanceScripts4[carCount].setPosition(CarDirection.Static);
			}
			carCount++;
			break;
		}
	}
	
	/// <summary>
	/// First rolls the bike toward a lean of minus the previous frame's steer angle times
	/// TiltRatio, covering 5*deltaTime of the way each frame; for example, a steer of 2.2 with
	/// TiltRatio 5 leans toward -11 degrees. It then sets the new steer angle from the
	/// accelerometer x reading, or from the Horizontal axis when that reading is exactly zero,
	/// scaled by steerSensitivity + 1.2; full input with sensitivity 1 gives 2.2 degrees.
	/// </summary>
	public virtual void SteerBike(){
		float newSteer;
		// make the front wheels drift amount accoriding to the steering angle  
		float steerAngle = -FrontWheel.steerAngle * TiltRatio;//Steer angle * multiplier  = the amount wheel is turned
		//Helps rider feel turn is occuring   
		float newZ = Mathf.LerpAngle(transform.rotation.eulerAngles.z, steerAngle, 5 * Time.deltaTime); 
		//Quaternion find current Angle of the players falling over L - R = Z 
		Quaternion newRot = transform.rotation;
		Vector3 rotationVector = newRot.eulerAngles;
		rotationVector.z = newZ;
		newRot.eulerAngles = rotationVector;  //assigns euler angle to rotation
		transform.rotation = newRot;//assign it to this objects rotation
		if(Input.GetAxis("Horizontal") < 0 || Input.GetAxis("Horizontal") > 0 || Input.acceleration.x < 0 || Input.acceleration.x > 0)
		{
			if(Input.acceleration.x != 0)
			{
				newSteer = Input.acceleration.x;
			}
			else
			{
				newSteer = Input.GetAxis("Horizontal");
			}    
			FrontWheel.steerAngle = (steerSensitivity + 1.2f) * newSteer; //Turns the wheel only when any movement is on X - Axis
		}
		else
		{
			FrontWheel.steerAngle = 0;  // if there is no turning the wheel is kept straight.
		}
		// Scales this frame's drive torque to 30%. When the speed is at or above the cap, Update
		// sets no new torque, so repeated calls shrink the last value toward zero frame by frame.
		RearWheel.motorTorque = RearWheel.motorTorque * 0.3f;
		animate();
	}
	
	public virtual void animate(){
	}
	
	/// <summary>
	/// When engine rpm reaches the maximum, picks the first gear index whose rear rpm times ratio
	/// is below the maximum; when it falls to the minimum, picks the last index whose product is
	/// above the minimum. If no gear qualifies, the current gear stays. Example with ratios {4, 1},
	/// max 6000 and rear rpm 3200 in gear 0: EngineRPM is 6400, 3200*4 is too high and 3200*1
	/// passes, so gear 1 is chosen.
	/// </summary>
	public virtual void ShiftGears(){
		int AppropriateGear;
		if(EngineRPM >= MaxEngineRPM)
		{
			AppropriateGear = CurrentGear;     
			for (int i = 0; i < GearRatio.Length; i ++){
				if(RearWheel.rpm * GearRatio[i] < MaxEngineRPM)
				{
					AppropriateGear = i;
					break;
				}
			}
			
			CurrentGear = AppropriateGear;  
		}
		if(EngineRPM <= MinEngineRPM)
		{
			AppropriateGear = CurrentGear;
			for (int j = (GearRatio.Length-1); j >= 0; j --){
				if(RearWheel.rpm * GearRatio[j] > MinEngineRPM)
				{
					AppropriateGear = j;
					break;
				}
			}
			CurrentGear = AppropriateGear;
		}
	}
}
