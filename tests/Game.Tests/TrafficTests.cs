/*
 * Drives the scene step by step to check how AI traffic behaves, in seven xunit facts that each
 * begin with Play.Stand(). Cars placed with a direction hold their lane, move to another x or
 * stand still, and blink their indicators. Cars left far behind are switched off and can be
 * reused, and close passes by the bike add coins by side gap. A rigidbody-driven car reaches a
 * speed range, brakes behind the truck and changes lane. Time advances through Scene.Run or
 * Play.Frame before transforms and fields are asserted.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class TrafficTests
{
    /// <summary>
    /// Shared by placement and assertions, so lane checks compare against exactly this x.
    /// </summary>
    const float LeftLane = 241.98f;

    [Fact]
    public void TrafficDrivesAheadThenChangesLaneHoldsStraightOrStands()
    {
        Play.Stand();
        AccordAIScript turning = Play.Place("CarInstanceScripts1", LeftLane, 200, CarDirection.Right);
        AccordAIScript straight = Play.Place("CarInstanceScripts2", LeftLane, 200, CarDirection.Normal);
        AccordAIScript parked = Play.Place("CarInstanceScripts3", 268, 200, CarDirection.Static);
        float start = straight.transform.position.z, truck = Scene.Truck.transform.position.z;
        Scene.Run(1.5f);
        // Straight car and truck should both advance by aiSpeedLimit times the elapsed time,
        // checked to zero decimals; a limit of 20 gives 30 units after 1.5 s.
        Assert.Equal(start + GameControl.aiSpeedLimit * 1.5f, straight.transform.position.z, 0);
        Assert.Equal(truck + GameControl.aiSpeedLimit * 1.5f, Scene.Truck.transform.position.z, 0);
        // At 1.5 s the right-turning car is still on LeftLane; by 5.5 s its yaw should sit between
        // 0.5 and 5 degrees.
        Assert.Equal(LeftLane, turning.transform.position.x);
        Scene.Run(4);
        Assert.InRange(turning.transform.eulerAngles.y, 0.5f, 5);
        Scene.Run(20);
        // By 25.5 s the turn is finished: x reaches 259.23 with yaw back to 0, the straight car
        // kept its x, and the parked car never left its starting z.
        Assert.Equal(259.23f, turning.transform.position.x, 0);
        Assert.Equal(0, turning.transform.eulerAngles.y, 3);
        Assert.Equal(LeftLane, straight.transform.position.x);
        Assert.Equal(start, parked.transform.position.z);
    }

    [Fact]
    public void IndicatorsBlinkOnTheTurningSideAndBothWhenStatic()
    {
        Play.Stand();
        AccordAIScript turning = Play.Place("CarInstanceScripts1", LeftLane, 200, CarDirection.Right);
        AccordAIScript parked = Play.Place("CarInstanceScripts2", 268, 100, CarDirection.Static);
        Scene.Truck.GetComponent<TruckAIScript>().setPosition(CarDirection.Static);
        // At 0.55 s only the right indicator is lit on the Right-turning car, while Static cars,
        // including the truck, show both; at 1.0 s all checked lamps are off again.
        Scene.Run(0.55f);
        Assert.True(Play.Lit(turning, "RightIndicator"));
        Assert.False(Play.Lit(turning, "LeftIndicator"));
        Assert.True(Play.Lit(parked, "RightIndicator") && Play.Lit(parked, "LeftIndicator"));
        Assert.True(Play.Lit(Scene.Truck.transform, "RightIndicator") && Play.Lit(Scene.Truck.transform, "LeftIndicator"));
        Scene.Run(0.45f);
        Assert.False(Play.Lit(turning, "RightIndicator"));
        Assert.False(Play.Lit(parked, "RightIndicator") || Play.Lit(parked, "LeftIndicator"));
    }

    [Fact]
    public void PassedTrafficSwitchesOffAndIsReusedWithANewDirection()
    {
        Play.Stand();
        // One unit past destroyAfterDistance behind, so a single frame should switch the car off.
        AccordAIScript car = Play.Place("CarInstanceScripts1", LeftLane, -GameControl.destroyAfterDistance - 1, CarDirection.Right);
        Play.Frame();
        Assert.False(car.gameObject.activeSelf);
        // Reuse: setPosition reactivates the car, stores Left, clears both indicators and sets
        // TotalDistanceLeft to the gap from LeftLane, here 258.6216 - 241.98 = 16.6416.
        car.transform.position = new Vector3(258.6216f, -39.9811f, 300);
        car.setPosition(CarDirection.Left);
        Assert.True(car.gameObject.activeSelf);
        Assert.Equal(CarDirection.Left, car.carPosition);
        Assert.False(Play.Lit(car, "RightIndicator") || Play.Lit(car, "LeftIndicator"));
        Assert.Equal(258.6216f - LeftLane, Play.Get<float>(car, "TotalDistanceLeft"), 3);
        Scene.Truck.transform.position += new Vector3(0, 0, 300);
        Scene.Truck.GetComponent<TruckAIScript>().setPosition(CarDirection.Right);
        Play.Frame();
        Assert.Equal(0, car.transform.eulerAngles.y);
        Assert.Equal(0, Scene.Truck.transform.eulerAngles.y);
    }

    [Fact]
    public void PassingTrafficCloselyPaysByTheSideGapOncePerPlacement()
    {
        Play.Stand();
        float bikeX = Scene.Bike.transform.position.x;
        // Each pair is the side gap from the bike and the coins expected for that pass; gaps of 12
        // or more are expected to pay nothing.
        foreach ((float gap, int pay) in new[] { (2.5f, 15), (4f, 10), (8f, 5), (12f, 0) })
        {
            int coins = GameControl.coins;
            AccordAIScript car = Play.Place("CarInstanceScripts1", bikeX + gap, -1.2f, CarDirection.Normal);
            Scene.Run(3 / 60f);
            Assert.Equal(pay, GameControl.coins - coins);
        }
        // Three of the four passes paid, and score is expected to be 3.
        Assert.Equal(3, GameControl.score);
        Assert.Equal(15f, GameControl.Speed);
        Assert.NotNull(Play.Get<AccordAIScript[]>(Play.Bike, "CarInstanceScripts1")[0].audio.lastPlayed);
    }

    [Fact]
    public void PassingTheTruckCloselyPays()
    {
        Play.Stand();
        // Truck sits 3 to the side and 1.2 behind the bike; within three frames it should pay 5
        // coins and play its coinsSound.
        Scene.Truck.transform.position = Scene.Bike.transform.position + new Vector3(3, 0, -1.2f);
        Scene.Run(3 / 60f);
        Assert.Equal(5, GameControl.coins);
        Assert.Same(Scene.Truck.GetComponent<TruckAIScript>().coinsSound, Scene.Truck.GetComponent<AudioSource>().lastPlayed);
    }

    [Fact]
    public void ThePhysicsCarDrivesToItsLimitAndBrakes()
    {
        Play.Stand();
        Scene.Run(8);
        AccordAI_Script car = Scene.Car.GetComponent<AccordAI_Script>();
        Assert.InRange(Scene.Car.GetComponent<Rigidbody>().velocity.magnitude, 78, 81);
        // With the truck 40 ahead, one frame should set front-left brake torque to 50;
        // setSpeed(true) then turns motor 50 into brake 30 and motor 20.
        Scene.Truck.transform.position = Scene.Car.transform.position + new Vector3(0, 0, 40);
        Play.Frame();
        Assert.Equal(50, car.FrontLeftWheel.brakeTorque);
        car.FrontLeftWheel.motorTorque = 50;
        car.setSpeed(true);
        Assert.Equal(30, car.FrontLeftWheel.brakeTorque);
        Assert.Equal(20, car.FrontLeftWheel.motorTorque);
        car.setSpeed(false);
        Assert.Equal(0, car.FrontRightWheel.brakeTorque);
        Assert.Equal(50, car.FrontRightWheel.motorTorque);
    }

    [Fact]
    public void ThePhysicsCarChangesLaneLocksOnTheBikeAndSwitchesOff()
    {
        Play.Stand();
        // Switching the truck off keeps it from sitting ahead and triggering the braking seen in
        // the previous fact.
        Scene.Truck.SetActive(false);
        AccordAI_Script car = Scene.Car.GetComponent<AccordAI_Script>();
        Scene.Run(2);
        car.setPosition(CarDirection.Right);
        Scene.Run(10);
        Assert.True(Scene.Car.transform.position.x > LeftLane + 8);
        Scene.Car.transform.position = Scene.Bike.transform.position;
        Play.Frame();
        // Reaching the bike's position should freeze Y position and X rotation on the rigidbody.
        Assert.Equal(RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX, Scene.Car.GetComponent<Rigidbody>().constraints);
        Scene.Car.transform.position = Scene.Bike.transform.position - new Vector3(0, 0, GameControl.destroyAfterDistance + 5);
        Play.Frame();
        Assert.False(Scene.Car.activeSelf);
        // After being switched off, the car is moved ahead and given Left, and within 10 s it
        // should be below x 251.
        Scene.Car.transform.position = new Vector3(259.23f, -39.98f, Scene.Bike.transform.position.z + 200);
        car.setPosition(CarDirection.Left);
        Scene.Run(10);
        Assert.True(Scene.Car.transform.position.x < 251);
    }
}
