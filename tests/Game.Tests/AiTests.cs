/*
 * Drives AI soldiers through the Jungle level with the Host driver and checks what they do by
 * advancing time and reading their state. StartLevel loads the level at Expert difficulty. Node,
 * Var and Send build mission nodes under the level's mission object and fire commands at soldiers.
 * Passed tells whether a node has finished by checking whether the plain node after it is working.
 * Every test builds its actors, advances time with Host.Run or Host.Step, asserts on health,
 * animator flags, agent destinations and node progress, and ends by requiring that no errors were
 * logged.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>AI soldiers (Human) in the Jungle level, ordered by CommandNodes, finding enemies and cover,
/// shooting, reloading and dying. Also holds the level and node helpers VehicleTests uses.</summary>
public class AiTests : GameTest
{
	/// <summary>Starts the level as the menu does; at Expert the difficulty reaches 1 within 0.3 s, so a
	/// Khareji shooter's hits do 0.8 and an Irani shooter's 0.4 of the weapon's damage.</summary>
	internal static void StartLevel()
	{
		GameClass.StartGame();
		GameClass.current.difficulty = GameClass.Difficulty.Expert;
		JungleScene.Loadout();
		Host.LoadFirstScene("Jungle");
		// Half a second covers the 0.3 s that the difficulty needs to reach 1, so every test
		// starts at full difficulty and the damage factors of 0.8 and 0.4 apply.
		Host.Run(0.5f);
	}

	/// <summary>A node under the mission, with a plain node after it that shows when the chain goes on.</summary>
	internal static T Node<T>(string name) where T : NodeBase
	{
		T node = null;
		Host.Build(() => {
			node = new GameObject(name, typeof(T)).GetComponent<T>();
			node.transform.SetParent(JungleScene.mission.transform);
			// Passed reads nextLines[0], so this must stay the first next line of any node built
			// here.
			node.nextLines.Add(new NextLineNode { node = new GameObject(name + "Next", typeof(NodeBase)).GetComponent<NodeBase>() });
		});
		return node;
	}

	/// <summary>
	/// This reads only the first next line, the one Node adds. A node built some other way without
	/// a next line would throw here.
	/// </summary>
	internal static bool Passed(NodeBase node) { return node.nextLines[0].node.isWorking; }

	/// <summary>A VariableNode holding o, as a command's object value names its target.</summary>
	internal static GameObject Var(GameObject o)
	{
		// Var returns the VariableNode's GameObject rather than the component. Callers either pass
		// it as an object value or fetch the VariableNode back from it.
		var v = Node<VariableNode>("Var");
		v._object = o;
		return v.gameObject;
	}

	/// <summary>Runs a CommandNode that sends command to target (waiting for its callback).</summary>
	internal static CommandNode Send(Component target, GameCommands command, Action<CommandNode> set = null)
	{
		var node = Node<CommandNode>(command.ToString());
		node.command = command;
		node.targets.Add(target.gameObject);
		// set runs before Call, so the value fields it fills are in place when the command goes
		// out.
		set?.Invoke(node);
		node.Call();
		// The node comes back at once. A command that takes time passes only after later frames,
		// so callers check Passed after Host.Run.
		return node;
	}

	static GameObject Wall(Vector3 position)
	{
		GameObject wall = null;
		Host.Build(() => {
			// The ground layer and a 1 m sphere make the wall an obstacle that blocks the
			// soldier's sight in the first test.
			wall = new GameObject("Wall") { layer = JungleScene.GroundLayer };
			wall.transform.position = position;
			wall.AddComponent<SphereCollider>().radius = 1f;
		});
		return wall;
	}

	[Fact]
	public void SoldierShootsThePlayerOnlyInSightAndReloadsAnEmptyMagazine()
	{
		StartLevel();
		// The prefab is changed before MakeSoldier, so the soldier's weapon carries a two-round
		// magazine that he empties while shooting.
		JungleScene.soldierWeaponPrefab.GetComponent<Weapon>().magazine = 2;
		// The wall stands at z 5, halfway along the line from the soldier at z 10 to the origin he
		// is made facing. For the first 2 s the player takes no damage.
		GameObject wall = Wall(new Vector3(0f, 1.4f, 5f));
		Human soldier = JungleScene.MakeSoldier(new Vector3(0f, 0f, 10f), Vector3.zero);
		Host.Run(2f);
		Assert.Equal(1f, JungleScene.player.health);

		// With the wall gone, 2.5 s is enough for him to hit the player, empty both rounds and set
		// Reload, while the player stays alive.
		Object.Destroy(wall);
		Host.Run(2.5f);
		Assert.True(JungleScene.player.health < 1f);
		Assert.True(soldier.GetComponent<Animator>().GetBool("Reload"));
		Assert.False(JungleScene.player.isDeath);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoldiersFightTheTagsTheyAreGivenWithDamageScaledByTheShootersSide()
	{
		StartLevel();
		Vector3 a = new Vector3(0f, 0f, 10f), b = new Vector3(0f, 0f, 20f);
		Human khareji = JungleScene.MakeSoldier(a, b, "Khareji", "K", "Nobody");
		Human irani = JungleScene.MakeSoldier(b, a, "Irani", "I", "Khareji");
		// The Khareji soldier's enemy list is only Nobody, so in these 2.5 s only the Irani
		// soldier fights and only khareji loses health.
		Host.Run(2.5f);
		// The loss must be a whole number of hits, at least one. For example, two hits leave 0.92,
		// which gives 2.0.
		float hits = (1f - khareji.health) / 0.04f; // AK 0.1 x 0.4 from an Irani shooter at full difficulty
		Assert.True(hits >= 1f && Mathf.Abs(hits - Mathf.Round(hits)) < 0.01f, "khareji lost " + (1f - khareji.health));
		Assert.Equal(1f, irani.health);

		// Value_Text makes the command read _stringValue, which here holds two comma-separated
		// tags, Fps and Irani. The node passes at once.
		CommandNode tags = Send(khareji, GameCommands.SetEnamyTags, n => { n.valueCommand = GameCommands.Value_Text; n._stringValue = "Fps,Irani"; });
		Assert.True(Passed(tags));
		Host.Run(2.5f);
		// For example, 0.84 left gives 2.0 hits.
		hits = (1f - irani.health) / 0.08f; // 0.1 x 0.8 from a Khareji shooter
		Assert.True(hits >= 1f && Mathf.Abs(hits - Mathf.Round(hits)) < 0.01f, "irani lost " + (1f - irani.health));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ASoldiersShotsDoNotHurtTheComradeInHisLineOfFire()
	{
		StartLevel();
		// The comrade stands at z 15, straight between the Irani shooter at z 20 and its Khareji
		// target at z 10. He has no enemies himself, so his health must stay at 1 after 2.5 s of
		// fire across him.
		Human comrade = JungleScene.MakeSoldier(new Vector3(0f, 0f, 15f), Vector3.zero, "Irani", "Comrade", "Nobody");
		JungleScene.MakeSoldier(new Vector3(0f, 0f, 20f), new Vector3(0f, 0f, 10f), "Irani", "I", "Khareji");
		JungleScene.MakeSoldier(new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 20f), "Khareji", "K", "Nobody");
		Host.Run(2.5f);
		Assert.Equal(1f, comrade.health);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoldierClaimsTheCoverFacingItsEnemyAndLeavesTheClaimOnArrival()
	{
		StartLevel();
		Cover facing = null, away = null;
		Host.Build(() => {
			facing = new GameObject("CoverFacing", typeof(Cover)).GetComponent<Cover>();
			// Both covers lie 3 m to either side of the soldier at (0, 0, 10), so distance cannot
			// decide between them; only their facing differs, toward -z or +z.
			facing.transform.SetPositionAndRotation(new Vector3(3f, 0f, 8f), Quaternion.LookRotation(Vector3.back));
			away = new GameObject("CoverAway", typeof(Cover)).GetComponent<Cover>();
			away.transform.SetPositionAndRotation(new Vector3(-3f, 0f, 8f), Quaternion.LookRotation(Vector3.forward));
		});
		Human soldier = JungleScene.MakeSoldier(new Vector3(0f, 0f, 10f), Vector3.zero);
		Host.Run(0.3f);
		// Within 0.3 s the soldier claims the -z-facing cover and makes it his agent's
		// destination.
		Assert.Same(soldier, facing.useFrom);
		Assert.Null(away.useFrom);
		Assert.True(Vector3.Distance(facing.transform.position, soldier.GetComponent<NavMeshAgent>().destination) < 0.01f);
		// GetCover from the soldier's spot toward the player picks the same cover.
		Assert.Same(facing, Cover.GetCover(soldier.transform.position, JungleScene.player.transform.position));

		soldier.SetPosition(facing.transform.position); // the stand-in's animator has no root motion to walk him there
		// Once he has arrived, the claim is released and he crouches.
		Host.Run(1.5f);
		Assert.Null(facing.useFrom);
		Assert.True(soldier.GetComponent<Animator>().GetBool("ToCrouch"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CommandNodesOrderTheSoldierAndGoOnWhenEachIsDone()
	{
		StartLevel();
		Human s = JungleScene.MakeSoldier(new Vector3(0f, 0f, 10f), Vector3.zero, "Khareji", "Soldier", "Nobody");
		// One step lets the soldier start before any command reaches him.
		Host.Step(0.02f);
		Animator anim = s.GetComponent<Animator>();

		// With no valueCommand set, _numberValue is the value used, and SetHealth passes at once.
		Assert.True(Passed(Send(s, GameCommands.SetHealth, n => n._numberValue = 0.5f)));
		Assert.Equal(0.5f, s.health);
		Send(s, GameCommands.SetHealth, n => n.valueCommand = GameCommands.Value_Infinity);
		Assert.True(s.infinityHealth);
		Send(s, GameCommands.SetActorName, n => { n.valueCommand = GameCommands.Value_Text; n._stringValue = "Sarbaz"; });
		Assert.Equal("Sarbaz", s.actorName);

		// Crouch sets ToCrouch at once but passes only later; 0.6 s is enough.
		CommandNode crouch = Send(s, GameCommands.State_Crouch);
		Assert.True(anim.GetBool("ToCrouch"));
		Assert.False(Passed(crouch));
		Host.Run(0.6f);
		Assert.True(Passed(crouch));

		Weapon ak = Object.FindObjectOfType<Weapon>();
		CommandNode hide = Send(s, GameCommands.HolsterHideWeapon);
		Host.Run(1f);
		Assert.True(Passed(hide));
		Assert.False(ak.gameObject.activeSelf);
		Assert.Equal(Human.HumanSetup.Style.Holster, s.setup.style);
		CommandNode equip = Send(s, GameCommands.EquipWeapon, n => n._stringValue = "AK");
		Host.Run(1f);
		Assert.True(Passed(equip));
		Assert.False(ak); // swapped for a new AK from the prefab list
		Assert.True(Object.FindObjectOfType<Weapon>().gameObject.activeSelf);
		Assert.Equal(Human.HumanSetup.Style.Fight, s.setup.style);

		var marker = new GameObject("Marker").transform;
		marker.position = new Vector3(10f, 0f, 10f);
		// MoveToFast sets the agent's destination to the marker and sets move, but passes only
		// once the soldier is close to it.
		CommandNode move = Send(s, GameCommands.MoveToFast, n => n._transformValue = marker);
		Host.Run(0.5f);
		Assert.True(Vector3.Distance(marker.position, s.GetComponent<NavMeshAgent>().destination) < 0.01f);
		Assert.True(anim.GetBool("move"));
		Assert.False(Passed(move));
		// Placing him 1 m short at x 9 is near enough for the node to pass within 0.1 s.
		s.SetPosition(new Vector3(9f, 0f, 10f));
		Host.Run(0.1f);
		Assert.True(Passed(move));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RocketOnCommandKillsItsTargetAndDeathsReachTheNodeGraph()
	{
		StartLevel();
		// These prefab changes give the shooter a one-round rocket weapon doing 0.5 damage.
		Weapon rpg = JungleScene.soldierWeaponPrefab.GetComponent<Weapon>();
		rpg.type = Weapon.WeaponType.Rocket;
		rpg.damage = 0.5f;
		rpg.magazine = 1;
		Human shooter = JungleScene.MakeSoldier(new Vector3(0f, 0f, 10f), Vector3.zero, "Khareji", "Shooter", "Nobody");
		Human target = JungleScene.MakeSoldier(new Vector3(3f, 0f, 6f), Vector3.zero, "Irani", "Target", "Nobody");
		// At 0.3 health, one rocket at 0.5 x 0.8 = 0.4 kills the target.
		target.health = 0.3f;
		// The OnDeath node below watches the target through a VariableNode and is armed with Call
		// before any shot.
		Host.Step(0.02f); // both have started (and have head points) before the chain runs
		var died = Node<DynamicEventNode>("TargetDied");
		died.type = DynamicEventNode.Type.OnDeath;
		died.varObject = Var(target.gameObject).GetComponent<VariableNode>();
		died.Call();

		// FireTo takes its target as an object value, the VariableNode GameObject from Var, not
		// the soldier itself.
		CommandNode fire = Send(shooter, GameCommands.FireTo, n => n._objectValue = Var(target.gameObject));
		Host.Run(1.5f);
		Assert.False(target.isDeath); // aims 2 to 4 s before the rocket leaves
		Host.Run(3f);
		Assert.True(target.isDeath); // 0.5 x 0.8 takes the 0.3 left
		// A death from a hit picks a deathId from 0 to 5.
		Assert.InRange(target.GetComponent<Animator>().GetInteger("deathId"), 0, 5);
		Assert.True(Passed(died));
		Assert.True(Passed(fire));

		// The Death command kills at once with deathId 20, and its node passes after 0.6 s.
		CommandNode death = Send(shooter, GameCommands.Death);
		Assert.True(shooter.isDeath);
		Assert.Equal(20, shooter.GetComponent<Animator>().GetInteger("deathId"));
		Host.Run(0.6f);
		Assert.True(Passed(death));
		// Dead, the shooter refuses the order: the node does not pass and health stays at 0.
		Assert.False(Passed(Send(shooter, GameCommands.SetHealth, n => n._numberValue = 1f))); // the dead take no orders
		Assert.Equal(0f, shooter.health);
		// Ten seconds on, the shooter's object is gone and no Weapon is left in the scene, the
		// dead target's included.
		Host.Run(10f);
		Assert.False(shooter);
		Assert.Null(Object.FindObjectOfType<Weapon>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SoldierWithAVisualizeItemOfNoMaterialsStartsAndDropsHisWeaponMidFight()
	{
		StartLevel();
		Human soldier = JungleScene.MakeSoldier(new Vector3(0f, 0f, 10f), Vector3.zero);
		var helmet = soldier.gameObject.AddComponent<MeshRenderer>();
		// The item has a renderer but an empty materials array and existPersent 0. The soldier
		// must still start, and the helmet renderer ends up disabled.
		soldier.setup.visualize.items.Add(new Human.VisualizeSetup.Item { renderers = new Renderer[] { helmet }, materials = new Material[0], existPersent = 0 });
		Host.Run(2f);
		Assert.False(helmet.enabled);
		Assert.True(JungleScene.player.health < 1f); // his AI started: he shoots the player
		Assert.True(Passed(Send(soldier, GameCommands.DropWeapon)));
		Host.Run(2f);
		Assert.Empty(Host.Errors);
	}
}
