/*
 * Builds cars, a tank, a helicopter and a mounted gun in the Jungle level, then drives each
 * through AI commands, held input axes or craft clips. Child makes a child transform with a local
 * offset, and every rig is built from these children. Ground places a large sphere whose top lies
 * at y = 0 under the level. AiTests.StartLevel must run before each build, and one physics step
 * usually follows so the new objects have started before commands are sent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>Vehicles and mounted guns in the Jungle level. They are not in the scene, so each test builds
/// the one it needs with the fields its scripts read, on ground (a huge sphere on the Ground layer).</summary>
public class VehicleTests : GameTest
{
	static Transform Child(string name, Transform parent, Vector3 local)
	{
		var t = new GameObject(name).transform;
		// worldPositionStays is false, so the offset given is a local one.
		t.SetParent(parent, false);
		t.localPosition = local;
		return t;
	}

	static void Ground()
	{
		Host.Build(() => {
			var g = new GameObject("Ground") { layer = JungleScene.GroundLayer };
			// A sphere of radius 1000 centred at y = −1000 has its top at y = 0, which is close to
			// flat ground near the origin.
			g.transform.position = new Vector3(0f, -1000f, 0f);
			g.AddComponent<SphereCollider>().radius = 1000f;
		});
	}

	/// <summary>
	/// The wheel centre at 0.5 m with a radius of 0.5 m puts the bottom of the tyre on the y = 0
	/// ground.
	/// </summary>
	static Car.Wheel CarWheel(Transform body, float x, float z) { return new Car.Wheel { root = Child("Wheel", body, new Vector3(x, 0.5f, z)), radius = 0.5f }; }

	/// <summary>A car at position facing +z, in the craft status given, with one sitting seat.</summary>
	static Car MakeCar(Vector3 position, Craft.Status status)
	{
		Car car = null;
		Host.Build(() => {
			var go = new GameObject("Car", typeof(AudioSource), typeof(Craft), typeof(Car));
			go.transform.position = position;
			go.GetComponent<Craft>().status = status;
			car = go.GetComponent<Car>();
			Transform body = Child("Body", go.transform, Vector3.zero);
			car.setup = new Car.SetupClass {
				actorHeadPoint = Child("Head", body, new Vector3(0f, 2f, 0f)), bodyBone = body,
				bl = CarWheel(body, -1f, -1.5f), br = CarWheel(body, 1f, -1.5f), fl = CarWheel(body, -1f, 1.5f), fr = CarWheel(body, 1f, 1.5f),
				bl2 = new Car.Wheel(), br2 = new Car.Wheel(), spring = new Car.SpringSetting(),
				camera = new Car.CameraSetting { cameraOffset = new Vector3(0f, 3f, -6f) },
				engine = new Car.EngineSetting { acceleration = 10f, breakPower = 40f } };
			// The single seat is what turns away the second soldier in the riding test.
			car.payload = new List<HumanPayload> { new HumanPayload { anim = HumanPayload.AnimationType.Sit, point = Child("Seat", go.transform, new Vector3(0.5f, 1f, 0f)) } };
		});
		return car;
	}

	[Fact]
	public void SoldierRidesTheCarItIsOrderedIntoToTheCommandedPoint()
	{
		AiTests.StartLevel();
		Ground();
		Car car = MakeCar(new Vector3(10f, 0f, 0f), Craft.Status.None);
		Human driver = JungleScene.MakeSoldier(new Vector3(12f, 0f, 0f), Vector3.zero, "Khareji", "Driver", "Nobody");
		Human other = JungleScene.MakeSoldier(new Vector3(8f, 0f, 0f), Vector3.zero, "Khareji", "Other", "Nobody");
		Host.Step(0.02f);
		GameObject carVar = AiTests.Var(car.gameObject);

		// Use passes at once when the car has a free seat.
		Assert.True(AiTests.Passed(AiTests.Send(driver, GameCommands.Use, n => n._objectValue = carVar)));
		AiTests.Send(other, GameCommands.Use, n => n._objectValue = carVar); // the only seat is taken: stays on foot
		Host.Step(0.02f);
		Assert.Same(driver, car.payload[0].human);
		Assert.True(Vector3.Distance(car.payload[0].point.position, driver.transform.position) < 0.01f);
		Assert.False(driver.GetComponent<NavMeshAgent>().enabled);
		Assert.True(driver.GetComponent<Animator>().GetBool("CarPos"));
		// The seated driver is pinned to the seat point, with his NavMeshAgent off and the CarPos
		// animator flag set. The refused soldier keeps his agent.
		Assert.True(other.GetComponent<NavMeshAgent>().enabled);

		var marker = new GameObject("Marker").transform;
		marker.position = new Vector3(10f, 0f, 40f);
		CommandNode drive = AiTests.Send(car, GameCommands.MoveToFast, n => n._transformValue = marker);
		// The marker is 40 m straight ahead. After 1 s the car is faster than 5 m/s (acceleration
		// 10) but has not yet arrived.
		Host.Run(1f);
		Assert.False(AiTests.Passed(drive));
		Assert.True(car.speed > 5f);
		Host.Run(4f);
		Assert.True(AiTests.Passed(drive)); // braked to a stop within 7 m of the point, then reported
		Assert.Equal(0f, car.speed);
		Assert.True(Vector3.Distance(marker.position, car.transform.position) < 20f, "stopped at " + car.transform.position);
		Assert.True(Vector3.Distance(car.payload[0].point.position, driver.transform.position) < 0.01f);
		// The body bone has to stay with the car root while it drives.
		Assert.True(Vector3.Distance(car.transform.position, car.setup.bodyBone.position) < 0.5f);

		AiTests.Send(driver, GameCommands.UnUse, n => n._objectValue = carVar);
		Assert.Null(car.payload[0].human);
		// UnUse frees the seat and gives the driver his agent back.
		Assert.True(driver.GetComponent<NavMeshAgent>().enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CarRecordsItsDriveIntoTheCraftAndACraftNodePlaysTheClip()
	{
		AiTests.StartLevel();
		Ground();
		Car car = MakeCar(new Vector3(10f, 0f, 0f), Craft.Status.RecordMode);
		Craft craft = car.GetComponent<Craft>();
		Input.SetAxis("Vertical", 1f); // the drive and steer keys held
		Input.SetAxis("Horizontal", 1f);
		Host.Run(1f);
		Assert.False(FPSPlayer.instance.gameObject.activeSelf); // recording takes over the camera
		Assert.Equal(10f, car.speed, 1); // acceleration 10 per second
		// Channel 0 records the car's world position and yaw while it drives.
		Assert.True(Vector3.Distance(car.transform.position, craft.GetChannel(0).localPosition) < 0.01f);
		Assert.Equal(car.transform.rotation.eulerAngles.y, craft.GetChannel(0).localRotation.eulerAngles.y, 2);
		Assert.True(car.steer > 0.5f);
		// Channel 2 stores steer in its local x.
		Assert.Equal(car.steer, craft.GetChannel(2).localPosition.x);
		Assert.True(car.transform.eulerAngles.y > 0.5f); // steering turns it while it drives

		Vector3 recorded = craft.GetChannel(0).localPosition;
		var play = AiTests.Node<CraftNode>("Play");
		play.variable = AiTests.Var(car.gameObject).GetComponent<VariableNode>();
		play.data = new AnimationClip { name = "Drive", length = 1f };
		// Calling the node switches the craft from recording to playback.
		play.Call();
		Assert.Equal(Craft.Status.PlayMode, craft.status);
		Host.Run(0.5f);
		Assert.True(craft.IsPlaying());
		// Halfway through the 1 s clip the node has not passed. It passes by 1.1 s, once the clip
		// has ended.
		Assert.False(AiTests.Passed(play));
		Assert.True(Vector3.Distance(recorded, car.transform.position) < 0.5f); // the clip, not the engine, places it
		Host.Run(0.6f);
		Assert.True(AiTests.Passed(play));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TankDrivesAndAimsItsTurretWithTheTubeWithinItsLimits()
	{
		AiTests.StartLevel();
		Ground();
		Tank tank = null;
		Host.Build(() => {
			var go = new GameObject("Tank", typeof(AudioSource), typeof(Craft), typeof(Tank));
			go.transform.position = new Vector3(0f, 0f, 20f);
			tank = go.GetComponent<Tank>();
			Transform body = Child("Body", go.transform, Vector3.zero);
			Transform head = Child("Turret", go.transform, new Vector3(0f, 2f, 0f));
			// Each track wheel sits under its own chain transform, which is a child of the body.
			Tank.Wheel W(float x, float z) { Transform chain = Child("Chain", body, new Vector3(x, 0.5f, z)); return new Tank.Wheel { chain = chain, root = Child("Wheel", chain, Vector3.zero), radius = 0.5f }; }
			var belt = body.gameObject.AddComponent<MeshRenderer>();
			// The belt renderer is given one material because the tank script reads the track
			// material from it.
			belt.materials = new[] { new Material() };
			tank.setup = new Tank.SetupClass {
				actorHeadPoint = head, head = head, tube = Child("Tube", head, new Vector3(0f, 0.3f, 1f)), tubeLimit = new Vector2(-10f, 5f), bodyBone = body,
				bl = W(-1.5f, -2f), br = W(1.5f, -2f), fl = W(-1.5f, 2f), fr = W(1.5f, 2f), otherLeftWheels = new Tank.Wheel[0], otherRightWheels = new[] { W(1.5f, 0f) },
				sandyBeltRenderer = belt, spring = new Tank.SpringSetting(), camera = new Tank.CameraSetting(), engine = new Tank.EngineSetting() };
			tank.target = new GameObject("TankTarget").transform;
			// Seen from the turret at (0, 2, 20), the target is 20 m right and 20 m ahead, a yaw
			// of 45°.
			tank.target.position = new Vector3(20f, 30f, 40f); // 45 degrees right, far above the tube's reach
			tank.fpsCamera = Child("GunnerCam", head, Vector3.zero).gameObject.AddComponent<CamLink>();
		});
		Host.Run(0.1f);
		Assert.Equal(45f, tank.setup.head.localEulerAngles.y, 0);
		// In local x, negative pitch tips the tube up, and the lower bound −10 of tubeLimit is the
		// most it can rise.
		Assert.Equal(-10f, Mathf.DeltaAngle(0f, tank.setup.tube.localEulerAngles.x), 1); // held at the upper limit
		Vector3 toTarget = (tank.target.position - tank.fpsCamera.transform.position).normalized;
		// The gunner camera points straight at the target even while the tube is clamped.
		Assert.True(Vector3.Dot(toTarget, tank.fpsCamera.transform.forward) > 0.999f);

		Input.SetAxis("Vertical", 1f); // the drive and steer keys held
		Input.SetAxis("Horizontal", 1f);
		Host.Run(1f);
		Assert.Equal(4f, tank.speed, 1); // acceleration 4 per second
		Assert.True(tank.steer > 0.5f && tank.transform.eulerAngles.y > 0.3f); // steer is degrees per second
		// Starting from rest with acceleration 4, it covers ½·4·1² = 2 m in one second.
		Assert.InRange(Vector3.Distance(new Vector3(0f, 0f, 20f), tank.transform.position), 1.9f, 2.1f);
		Assert.Equal(-10f, Mathf.DeltaAngle(0f, tank.setup.tube.localEulerAngles.x), 1);
		Object.Destroy(tank.gameObject);
		Host.Step(0.02f);
		// Chains and wheels are moved out of the tank's hierarchy, but destroying the tank must
		// still remove them.
		Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "Chain" || t.name == "Wheel"); // detached in Start, gone with it
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HelicopterFliesWhereTheControlsPoint()
	{
		AiTests.StartLevel();
		Helicpter heli = null;
		CamLink cam = null;
		Host.Build(() => {
			var go = new GameObject("Helicopter", typeof(Craft), typeof(Helicpter), typeof(HelicopterControler));
			go.transform.position = new Vector3(0f, 20f, 0f);
			heli = go.GetComponent<Helicpter>();
			cam = Child("CamLink", go.transform, new Vector3(0f, 2f, -8f)).gameObject.AddComponent<CamLink>();
		});
		Input.SetAxis("Vertical", 1f);
		Input.SetAxis("UpDown", 1f);
		// With no ground, the helicopter starts at y = 20. Forward plus UpDown, held for 4 s,
		// tilts the elevator and climbs.
		Host.Run(4f);
		Assert.False(cam.gameObject.activeSelf); // only a recording craft flies with its own camera
		Assert.True(heli.elevator < 0f);
		Assert.True(heli.transform.position.z > 1f, "forward " + heli.transform.position); // nose down flies forward
		Assert.True(heli.transform.position.y > 21f, "up " + heli.transform.position);
		Input.SetAxis("Vertical", 0f);
		// With Vertical released, Mouse X alone drives the rudder and yaw.
		Input.SetAxis("Mouse X", 1f);
		Host.Run(1f);
		Assert.True(heli.rudder > 5f);
		Assert.True(heli.transform.eulerAngles.y > 1f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PlayerAndSoldierManTheMountedGunInTurn()
	{
		AiTests.StartLevel();
		MilitaryObject post = null;
		MatchinGun gun = null;
		Host.Build(() => {
			post = new GameObject("GunPost", typeof(MilitaryObject)).GetComponent<MilitaryObject>();
			// Turned 180°, the post faces the player 45° off its forward direction.
			post.transform.SetPositionAndRotation(new Vector3(5f, 0f, 5f), Quaternion.Euler(0f, 180f, 0f));
			gun = Child("MountedGun", post.transform, Vector3.zero).gameObject.AddComponent<MatchinGun>();
			gun.yRange = new Vector2(-20f, 20f);
			gun.damage = 0.01f;
			gun.yBone = Child("Yaw", gun.transform, new Vector3(0f, 1.2f, 0f));
			gun.xBone = Child("Pitch", gun.yBone, Vector3.zero);
			gun.xBone.gameObject.AddComponent<MeshRenderer>();
			gun.target = new GameObject("GunTarget").transform;
			Transform muzzle = Child("Muzzle", gun.xBone, new Vector3(0f, 0f, 1f));
			muzzle.gameObject.AddComponent<Animator>();
			gun.muzzle = muzzle.gameObject.AddComponent<Muzzle>();
			Transform fpsPoint = Child("FpsPoint", post.transform, Vector3.zero);
			// The player's view point is placed where the player already stands, so mounting
			// parents him without moving him.
			fpsPoint.SetPositionAndRotation(JungleScene.player.transform.position, JungleScene.player.transform.rotation);
			post.payload = new List<HumanPayload> { new HumanPayload { anim = HumanPayload.AnimationType.Stand, interactiveObject = gun,
				point = Child("Stand", post.transform, new Vector3(0f, 0f, -1f)), fpsPoint = fpsPoint } };
		});
		GameObject postVar = AiTests.Var(post.gameObject);
		FPSPlayer player = JungleScene.player;
		int held = FPSPlayer.GetCurrentWeapon().weaponId;
		MeshRenderer model = gun.xBone.GetComponent<MeshRenderer>();

		// The player mounts first: he is stored as fps, the gun model is hidden and he is parented
		// to fpsPoint.
		Assert.True(AiTests.Passed(AiTests.Send(player, GameCommands.Use, n => n._objectValue = postVar)));
		Assert.Same(player, post.payload[0].fps);
		Assert.False(model.enabled); // he holds the gun in his own hands
		Assert.Same(post.payload[0].fpsPoint, player.transform.parent);
		Host.Run(1.5f);
		// After 1.5 s his weapon switches to id 5, and after UnUse and another 1.5 s his own
		// weapon comes back.
		Assert.Equal(5, FPSPlayer.GetCurrentWeapon().weaponId);
		AiTests.Send(player, GameCommands.UnUse, n => n._objectValue = postVar);
		Assert.Null(player.transform.parent);
		Host.Run(1.5f);
		Assert.True(model.enabled);
		Assert.False(gun.enabled);
		Assert.Equal(held, FPSPlayer.GetCurrentWeapon().weaponId);

		Human gunner = JungleScene.MakeSoldier(new Vector3(5f, 0f, 6f), Vector3.zero);
		Human late = JungleScene.MakeSoldier(new Vector3(7f, 0f, 6f), Vector3.zero, "Khareji", "Late", "Nobody");
		Host.Step(0.02f);
		AiTests.Send(gunner, GameCommands.Use, n => n._objectValue = postVar);
		// The seat is already held by a living soldier, so the second Use is refused.
		AiTests.Send(late, GameCommands.Use, n => n._objectValue = postVar); // taken by a living soldier
		Assert.Same(gunner, post.payload[0].human);
		Assert.True(gun.enabled && model.enabled);
		float before = player.health;
		Host.Run(2f);
		// With a soldier on the gun it fires at the player, lowering his health and setting the
		// muzzle's Shot flag.
		Assert.True(player.health < before);
		Assert.True(gun.muzzle.GetComponent<Animator>().GetBool("Shot"));
		Assert.True(Vector3.Distance(player.GetHeadPoint(), gun.target.position) < 0.01f); // aims at the player's head
		Assert.Equal(20f, gun.yBone.localEulerAngles.y, 1); // 45 degrees off, held at its yaw limit
		Assert.True(Vector3.Dot((gun.target.position - gun.xBone.position).normalized, gun.xBone.forward) > 0.999f);
		post.transform.rotation = Quaternion.Euler(0f, 236f, 0f); // now 11 degrees to its left, within its range
		Host.Run(0.1f);
		// Turning the post 56° further moves the player from 45° to 45 − 56 = −11°, inside the
		// ±20° yaw range, so the yaw bone follows exactly.
		Assert.Equal(-11f, Mathf.DeltaAngle(0f, gun.yBone.localEulerAngles.y), 0);

		AiTests.Send(gunner, GameCommands.UnUse, n => n._objectValue = postVar);
		// When the soldier leaves, the gun is disabled and the seat is cleared.
		Assert.False(gun.enabled);
		Assert.Null(post.payload[0].human);
		Assert.Empty(Host.Errors);
	}
}
