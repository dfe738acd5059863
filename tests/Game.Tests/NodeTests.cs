/*
 * Tests that build node chains under the Jungle mission, run frames through Host and check that
 * each node type does its step and passes on. Play starts the game and loads Jungle. It then
 * attaches the chain returned by a builder to the mission's Start node inside Host.Build and runs
 * one frame. The builder makes its nodes through Node, Hub, Event, Var and Command, which all end
 * in Nodes.Add under the mission. Builders create the last node of a chain first, because each
 * node needs its next nodes when it is made. Recorders at the ends count the calls that reach
 * them, and the assertions read those counts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

/// <summary>The end of a chain under test: counts the calls that reach it and passes on.</summary>
public class Recorder : NodeBase
{
	/// <summary>
	/// The number of Process calls that reached this node; tests compare it against how many times
	/// a chain should have got here.
	/// </summary>
	public int calls;
	/// <summary>
	/// Counts before ending, so a Recorder that has next lines (such as the one leading to the
	/// "open" command) still passes on.
	/// </summary>
	public override void Process() { calls++; EndProcess(false); }
}

/// <summary>Builds node chains as a scene holds them.</summary>
public static class Nodes
{
	/// <summary>A node of type T under parent with lines to next (inside Host.Build or a scene builder).</summary>
	public static T Add<T>(Transform parent, params NodeBase[] next) where T : NodeBase
	{
		// Creating the GameObject with typeof(T) adds the component, and GetComponent fetches that
		// instance; the object is named after the node type.
		var node = new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();
		// worldPositionStays is false, so the node keeps its local transform under the parent
		// instead of being moved to keep its world place.
		node.transform.SetParent(parent, false);
		// One NextLineNode per argument, in the order given; with no arguments the node has no
		// lines and the chain ends at it.
		foreach (NodeBase n in next) node.nextLines.Add(new NextLineNode { node = n });
		return node;
	}
}

/// <summary>Each node type does its step and passes on, in chains under the Jungle mission.</summary>
public class NodeTests : GameTest
{
	/// <summary>Loads the Jungle level as the menu does, builds the chain that the mission's Start node lines to, and runs the first frame.</summary>
	static void Play(Func<NodeBase> chain)
	{
		// StartGame comes first so the loadout and the scene load work on a fresh
		// GameClass.current.
		GameClass.StartGame();
		JungleScene.Loadout();
		Host.LoadFirstScene("Jungle");
		// The builder runs inside Host.Build once the scene is loaded, so JungleScene.mission and
		// startNode exist by then; tests capture the nodes they assert on into locals assigned
		// inside the lambda.
		Host.Build(() => JungleScene.startNode.nextLines.Add(new NextLineNode { node = chain() }));
		// One 0.02 s frame lets the Start node pass on, so the chain's first steps have run before
		// the test's first assertion.
		Host.Step(0.02f);
	}

	/// <summary>
	/// Only valid after the Jungle scene is loaded, because the node goes under
	/// JungleScene.mission; that is why all chains are built inside Play's builder.
	/// </summary>
	static T Node<T>(params NodeBase[] next) where T : NodeBase { return Nodes.Add<T>(JungleScene.mission.transform, next); }

	/// <summary>
	/// The type decides how the hub hands a call to its lines; the hub test below shows All, Step,
	/// Rnd and SRnd.
	/// </summary>
	static HubNode Hub(HubNode.Type type, params NodeBase[] next)
	{
		HubNode hub = Node<HubNode>(next);
		hub.type = type;
		return hub;
	}

	/// <summary>An EventNode, oneWork as the editor makes it unless told otherwise.</summary>
	static EventNode Event(EventNode_Events type, NodeBase next, bool oneWork = true)
	{
		// oneWork defaults to true; tests that need an event to fire again and again pass false.
		EventNode e = Node<EventNode>(next);
		e.eventType = type;
		e.oneWork = oneWork;
		return e;
	}

	/// <summary>
	/// A null object is allowed: the variable is then either filled later by an event's output or
	/// left unset on purpose.
	/// </summary>
	static VariableNode Var(GameObject o)
	{
		VariableNode v = Node<VariableNode>();
		v._object = o;
		return v;
	}

	static CommandNode Command(GameCommands command, GameObject target, params NodeBase[] next)
	{
		CommandNode c = Node<CommandNode>(next);
		c.command = command;
		c.targets.Add(target);
		return c;
	}

	/// <summary>
	/// Separate Recorders with no next lines, in an array whose order matches the order of the
	/// hub's lines.
	/// </summary>
	static Recorder[] Recorders(int n) { return Enumerable.Range(0, n).Select(i => Node<Recorder>()).ToArray(); }

	/// <summary>A custom event, as a CommandNode's CustomEvent sends it down the objects.</summary>
	static void Tell(string name) { JungleScene.nodeSystem.BroadcastMessage("Command_CustomEvent", name, SendMessageOptions.DontRequireReceiver); }

	/// <summary>A touch dragged dx pixels sideways within a frame.</summary>
	static void Swipe(float dx)
	{
		// A press at a fixed screen point is held for one frame, then moved by dx and released in
		// the next frame; a negative dx reads as a left swipe, a positive one as a right swipe.
		Input.mousePosition = new Vector3(900f, 500f, 0f);
		Input.SetKey(KeyCode.Mouse0, true);
		Host.Step(0.02f);
		Input.mousePosition += new Vector3(dx, 0f, 0f);
		Input.SetKey(KeyCode.Mouse0, false);
		Host.Step(0.02f);
	}

	[Fact]
	public void EventsPassOnByTriggerTagCustomEventBroadcastAndLoadLevelAndCommandsAnswerBack()
	{
		Recorder entered = null, exited = null, opened = null, crouched = null, stood = null, loaded = null;
		GameObject zone = null;
		Human soldier = null;
		VariableNode who = null;
		Play(() =>
		{
			// isTrigger is never set here; the assertion after Play checks that the trigger event
			// setup turned it on.
			zone = new GameObject("Zone", typeof(SphereCollider));
			soldier = JungleScene.MakeSoldier(new Vector3(0f, 0f, 30f), new Vector3(0f, 0f, 60f), "Khareji", "Soldier", "Nobody");
			soldier.gameObject.AddComponent<Rigidbody>();
			JungleScene.player.gameObject.AddComponent<Rigidbody>();
			// The player entering the zone sends "open"; that crouches the player, whose crouch (broadcast)
			// stands him up again through the variable that holds him.
			CommandNode open = Command(GameCommands.CustomEvent, JungleScene.mission.gameObject);
			open.valueCommand = GameCommands.Value_Text;
			open._stringValue = "open";
			open.callBack = false;
			// The enter event lets through only bodies tagged "Fps" entering this zone, and its
			// Recorder leads on to the "open" command.
			EventNode enter = Event(EventNode_Events.OnTriggerEnter, entered = Node<Recorder>(open));
			enter._tag = "Fps";
			enter._triggerObject = zone;
			EventNode exit = Event(EventNode_Events.OnTriggerExit, exited = Node<Recorder>());
			exit._triggerObject = zone;
			// The filter reads the body's tag, not the node's; each event hands its body on.
			enter.tag = "Fps";
			// Both trigger events write their body into one shared variable, so it holds whoever
			// triggered last: the player after the entry, the soldier after the exit.
			enter._outputObject = exit._outputObject = who = Var(null);
			EventNode custom = Event(EventNode_Events.CustomEvent, opened = Node<Recorder>(Command(GameCommands.State_Crouch, JungleScene.player.gameObject, crouched = Node<Recorder>())));
			custom.customEventName = "open";
			EventNode crouch = Event(EventNode_Events.OnFpsCrouch, Command(GameCommands.State_Stand, Var(JungleScene.player.gameObject).gameObject, stood = Node<Recorder>()));
			// The All hub passes the Start call to all five events at once, so each one is armed
			// from the first frame.
			return Hub(HubNode.Type.All, enter, exit, custom, crouch, Event(EventNode_Events.OnLoadLevel, loaded = Node<Recorder>()));
		});
		Collider soldierBody = soldier.GetComponentInChildren<SphereCollider>();
		Collider playerBody = JungleScene.player.damageCollider.GetComponent<Collider>();
		Assert.True(zone.GetComponent<Collider>().isTrigger);

		// The physics engine reports who enters and leaves the zone.
		zone.SendMessage("OnTriggerEnter", soldierBody);
		// The soldier's body fails the "Fps" tag filter, so nothing passes on.
		Assert.Equal(0, entered.calls);
		zone.SendMessage("OnTriggerEnter", playerBody);
		// A second entry by the player does not fire again, because the event is oneWork.
		zone.SendMessage("OnTriggerEnter", playerBody);
		Assert.Equal(1, entered.calls);
		Assert.Same(JungleScene.player.gameObject, who._object);
		// The single entry runs the whole cascade within the SendMessage call: open, the custom
		// event, crouch, the crouch event and stand, so the player ends up standing.
		Assert.Equal(1, opened.calls);
		Assert.Equal(1, crouched.calls);
		Assert.Equal(1, stood.calls);
		Assert.False(FPSPlayer.IsCrouch());
		// The exit event has no tag filter, so the soldier leaving fires it and overwrites the
		// shared variable.
		zone.SendMessage("OnTriggerExit", soldierBody);
		Assert.Equal(1, exited.calls);
		Assert.Same(soldier.gameObject, who._object);

		Assert.Equal(0, loaded.calls);
		// The load-level event fires only after about a second of play, not in the first frame;
		// the level itself does not end.
		Host.Run(1.1f);
		Assert.Equal(1, loaded.calls);
		Assert.False(JungleScene.inGameMenu.FinalResult.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EachShotOfThePlayerSendsOneFireEvent()
	{
		Recorder fired = null;
		// oneWork is false so the event can fire for every shot, not just the first.
		Play(() => Event(EventNode_Events.OnFpsFire, fired = Node<Recorder>(), oneWork: false));
		Host.Run(0.5f);
		JungleLevel.Fire(true);
		Host.Step(0.02f);
		JungleLevel.Fire(false);
		Host.Step(0.02f);
		// One press and release fires exactly one bullet, and that shot raises exactly one fire
		// event.
		Assert.Equal(1, GameClass.current.useBullet);
		Assert.Equal(1, fired.calls);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BulletTimeNodesArmAndDisarmTheKillingShot()
	{
		Play(() =>
		{
			FPSNode off = Node<FPSNode>();
			off.type = FPSNode.Type.BulletTime_DeActive;
			// The chain arms bullet time and then disarms it right away, before any shot is fired.
			FPSNode on = Node<FPSNode>(off);
			on.type = FPSNode.Type.BulletTime_1Active;
			return on;
		});
		Host.Run(0.5f);
		Human target = PlayerTests.Enemy(10f, head: true);
		JungleLevel.Shoot();
		Assert.True(target.isDeath);
		// An armed killing shot would hide the player; since he is still active, the DeActive node
		// has disarmed it.
		Assert.True(JungleScene.player.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HubsPassOnAllRandomShuffledAndSteppedLinesAndFlagsWaitForEveryInput()
	{
		Recorder[] stepped = null, random = null, shuffled = null;
		Recorder once = null, all = null;
		Play(() =>
		{
			stepped = Recorders(3);
			random = Recorders(2);
			shuffled = Recorders(3);
			once = Node<Recorder>();
			once.oneWork = true;
			CheckFlagNode both = Node<CheckFlagNode>(all = Node<Recorder>());
			both.type = CheckFlagNode.Type.CheakActiveAllInputStates;
			CheckFlagNode flagA = Node<CheckFlagNode>(both);
			stepped[0].nextLines.Add(new NextLineNode { node = Node<CheckFlagNode>(both) });
			HubNode hub = Hub(HubNode.Type.All, Hub(HubNode.Type.Step, stepped), Hub(HubNode.Type.Rnd, random), Hub(HubNode.Type.SRnd, shuffled), once, flagA);
			// oneWork is false, so every "tick" runs the hub again.
			EventNode tick = Event(EventNode_Events.CustomEvent, hub, oneWork: false);
			tick.customEventName = "tick";
			return tick;
		});
		// Flag A flips on every tick, flag B on every third (stepped line 0): both are on at ticks 1 and 4.
		for (int i = 0; i < 4; i++) Tell("tick");

		Assert.Equal(new[] { 2, 1, 1 }, stepped.Select(r => r.calls));
		// Rnd picks one line per tick, so the total over its lines equals the 4 ticks.
		Assert.Equal(4, random.Sum(r => r.calls));
		// SRnd reaches each of its 3 lines once before any repeats, so 4 ticks give counts of 1 or
		// 2 that add up to 4.
		Assert.All(shuffled, r => Assert.InRange(r.calls, 1, 2));
		Assert.Equal(4, shuffled.Sum(r => r.calls));
		Assert.Equal(1, once.calls);
		Assert.Equal(2, all.calls);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TimerWaveAndSwipeShowOnTheHudAndAnUnansweredSwipeEndsTheGame()
	{
		TimerNode timer = null;
		Recorder answered = null;
		// UsedContinue is static, so it is reset to keep earlier tests from changing whether the
		// continue menu appears.
		scContinue.UsedContinue = 0;
		Play(() =>
		{
			SwipeNode up = Node<SwipeNode>();
			up.dir = HUD_Swipe.SwipeDirection.Up;
			// The chain is timer (1 s), wave (2 s timeout), a Right swipe prompt, the answered
			// Recorder, and then an Up prompt with no next line.
			SwipeNode right = Node<SwipeNode>(answered = Node<Recorder>(up));
			right.dir = HUD_Swipe.SwipeDirection.Right;
			WaveNode wave = Node<WaveNode>(right);
			wave.timeOut = 2;
			timer = Node<TimerNode>(wave);
			timer.time = 1f;
			timer.hudMode = TimeHudMode.Desc;
			return timer;
		});
		HUD_Timer hudTimer = JungleScene.hud.GetComponentInChildren<HUD_Timer>(true);
		Host.Run(0.5f);
		Assert.True(hudTimer.gameObject.activeSelf);
		// After 0.5 s of a 1 s timer the counter reads about 0.5, and the descending HUD label
		// shows that reading.
		Assert.InRange(timer._time, 0.4f, 0.6f);
		Assert.Matches("^00' : [456][0-9]\"$", hudTimer.text.text);

		Host.Run(0.6f);
		// At 1.1 s the timer has ended and hidden its HUD, and the wave it passed to is showing.
		Assert.False(hudTimer.gameObject.activeSelf);
		HUD_Wave hudWave = JungleScene.hud.GetComponentInChildren<HUD_Wave>();
		Assert.Equal("Wave 1", hudWave.text.text);
		Assert.Equal(1, GameManager.P.currentWave);
		Assert.Equal(2, hudWave.timer.time);
		// The countdown's clip ticks the timer once a second; the wave ends at zero.
		Host.Run(1.8f);
		Assert.Equal(1, hudWave.timer.time);
		Assert.False(HUD_Swipe.IsWorking());
		// At 2.1 s the wave's 2 s countdown has reached zero, and the Right swipe prompt is up.
		Host.Run(0.3f);
		Assert.True(HUD_Swipe.IsWorking());

		// A left swipe does not answer a Right prompt; the right swipe that follows does, and
		// passes on to the Up prompt.
		Swipe(-400f);
		Assert.Equal(0, answered.calls);
		Swipe(400f);
		Assert.Equal(1, answered.calls);

		// The Up prompt is left to run out.
		Assert.True(HUD_Swipe.IsWorking());
		HUD_Swipe hudSwipe = JungleScene.hud.GetComponentInChildren<HUD_Swipe>();
		// The unanswered Up prompt's timer runs down to zero after about 7 s; the continue menu
		// and the pause follow about 4 s later.
		Host.Run(7.1f);
		Assert.Equal(0, hudSwipe.timer.time);
		Assert.False(HUD_Swipe.IsWorking());
		Assert.False(JungleScene.continueMenu.gameObject.activeSelf);
		Host.Run(4.1f);
		Assert.True(JungleScene.continueMenu.gameObject.activeSelf);
		Assert.True(GameManager.P.pause);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ObjectNodesActOnTheirObjectsAndVariables()
	{
		Human soldier = null;
		GameObject crate = null, barrel = null, seat = null;
		Recorder done = null;
		Play(() =>
		{
			soldier = JungleScene.MakeSoldier(new Vector3(0f, 0f, 20f), new Vector3(0f, 0f, 40f), "Khareji", "Soldier", "Nobody");
			crate = new GameObject("Crate");
			barrel = new GameObject("Barrel");
			var jeep = new GameObject("Jeep", typeof(AIInteractive));
			seat = new GameObject("Seat");
			seat.transform.SetParent(jeep.transform, false);
			seat.transform.localPosition = Vector3.up;
			jeep.GetComponent<AIInteractive>().links.Add(seat.transform);
			VariableNode crateVar = Var(crate), soldierVar = Var(soldier.gameObject);

			// The chain runs from hide at the top down to itemDone and done; it is built
			// bottom-up, so each node can be given its next node.
			ItemCounterNode itemDone = Node<ItemCounterNode>(done = Node<Recorder>());
			itemDone.type = ItemCounterNode.Type.Done;
			itemDone.key = "intel";
			DynamicEventNode died = Node<DynamicEventNode>(itemDone);
			died.varObject = soldierVar;
			died.type = DynamicEventNode.Type.OnDeath;
			AreaEffectNode area = Node<AreaEffectNode>(Node<CutsceneNode>(died));
			area.data.bloom.enabled = true;
			HUDLocatorNode hudLocator = Node<HUDLocatorNode>(area);
			hudLocator.variable = crateVar;
			PropsAndCharacterNode props = Node<PropsAndCharacterNode>(hudLocator);
			props.variable = soldierVar;
			props.perfab = Host.NewPrefab("Helmet");
			props.bone = HumanBodyBones.Head;
			props.propsName = "Helmet";
			LinkNode link = Node<LinkNode>(props);
			link.variable = Var(jeep);
			link.variableTarget = crateVar;
			link.linkName = "Seat";
			// The soldier stands 20 m away, and the nodes after this one have run by the first
			// assertion, so a 5 m setting lets the chain pass at that distance.
			DistanceNode far = Node<DistanceNode>(link);
			far.var1 = Var(JungleScene.player.gameObject);
			far.var2 = soldierVar;
			far.distance = 5f;
			ItemCounterNode itemAdd = Node<ItemCounterNode>(far);
			itemAdd.key = "intel";
			LocatorNode locator = Node<LocatorNode>(itemAdd);
			locator.objVar = soldierVar.gameObject;
			DestroyNode destroy = Node<DestroyNode>(locator);
			destroy._gameObject = barrel;
			EnableDisableNode hide = Node<EnableDisableNode>(destroy);
			hide.variable = crateVar;
			return hide;
		});
		// Everything before the death event has run within Play's first frame.
		Assert.False(crate.activeSelf);
		Assert.True(barrel == null);
		Assert.Equal(1, JungleScene.hud.GetComponentInChildren<HUD_LOCATOR_SYSTEM>().container.childCount);
		ItemCounter item = HUD_ItemCounter.instance.container.GetComponentsInChildren<ItemCounter>().Single();
		Assert.Equal("intel", item.key);
		Assert.Same(seat.transform, crate.transform.parent);
		Assert.Equal(seat.transform.position, crate.transform.position);
		Transform head = soldier.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head);
		Assert.NotNull(head.Find("Helmet"));
		// The area effect's bloom shows in the camera state only after one more frame.
		Host.Step(0.02f);
		Assert.True(CameraEffectSystem.instance.currentStateAreaEffect.bloom.enabled);

		// The node waits for the soldier's death (a shot of the player's, say).
		Assert.Equal(0, done.calls);
		// The death event waits for the soldier. Death passes on at once to the Done counter,
		// which marks the intel item done.
		soldier.Death();
		Assert.Equal(1, done.calls);
		Assert.True(item.doneObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ScreenSoundAndPlayerNodesPlayTheirPartThenWaitForTheKey()
	{
		PlayableDirector director = null;
		Craft craft = null;
		FpsClip path = null;
		Recorder done = null;
		AudioClip theme = AudioClip.Create("Theme", 60f);
		Play(() =>
		{
			// The chain is music, radio, dialogue, fade, game speed, director, craft, clip, crouch
			// and tutorial, and then it waits for a key before done.
			FPSNode tutorial = Node<FPSNode>(Node<InputKeyNode>(done = Node<Recorder>()));
			tutorial.type = FPSNode.Type.ShowTouchTut;
			FPSNode crouch = Node<FPSNode>(tutorial);
			crouch.type = FPSNode.Type.PlayerState;
			crouch.playerState = FPSNode.FpsState.Crouch;
			path = new GameObject("Path", typeof(FpsClip)).GetComponent<FpsClip>();
			path.length = 0.5f;
			FpsClipNode clipNode = Node<FpsClipNode>(crouch);
			clipNode.clip = path;
			craft = new GameObject("Boat", typeof(Craft)).GetComponent<Craft>();
			CraftNode craftNode = Node<CraftNode>(clipNode);
			craftNode.variable = Var(craft.gameObject);
			craftNode.data = new AnimationClip { name = "Ride", length = 0.5f };
			director = new GameObject("Cutscene", typeof(PlayableDirector)).GetComponent<PlayableDirector>();
			director.duration = 0.5;
			DirectorNode directorNode = Node<DirectorNode>(craftNode);
			directorNode.director = director;
			GameSpeedNode slow = Node<GameSpeedNode>(directorNode);
			slow.toSpeed = 0.5f;
			FadeScreenNode fade = Node<FadeScreenNode>(slow);
			fade.state = FadeState.FadeIn;
			fade.fastMode = true;
			DialogueNode talk = Node<DialogueNode>(fade);
			talk.persian = new DialogueNode_DataClass { text = "Go!" };
			SFXNode radio = Node<SFXNode>(talk);
			radio.clip = AudioClip.Create("Radio", 0.5f);
			MusicNode music = Node<MusicNode>(radio);
			music.music = theme;
			return music;
		});
		Assert.Same(theme, MusicManager.instance.current.clip);
		// The radio SFX is playing through one node_soundFx object, which is gone once the 0.5 s
		// clip has finished.
		Assert.Single(UnityEngine.Object.FindObjectsOfType<node_soundFx>());

		Host.Run(1f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<node_soundFx>());
		Assert.True(HUD_Dialogue.P.panel.activeSelf);
		Assert.Equal("Go!", HUD_Dialogue.P.text.text);

		// Within the further 6.5 s the fade, slow-down, cutscene, craft ride, player clip, crouch
		// and tutorial have all taken effect, and the director has run to its end and switched
		// off.
		Host.Run(6.5f);
		Assert.Equal(1f, HUD_FadeSystem.P.image.color.a);
		Assert.Equal(0.5f, GameManager.P.timeScale);
		Assert.Equal(director.duration, director.time);
		Assert.False(director.gameObject.activeSelf);
		Assert.True(JungleScene.hud.GetComponent<Canvas>().enabled);
		Assert.Equal("Ride", craft.clip.name);
		Assert.Same(path, JungleScene.player.currentClip);
		Assert.True(FPSPlayer.IsCrouch());
		Assert.True(GAME_HUD.instance.tutorial.activeSelf);

		Assert.Equal(0, done.calls);
		// A Mouse0 press answers the InputKeyNode in the same frame.
		Input.SetKey(KeyCode.Mouse0, true);
		Host.Step(0.02f);
		Assert.Equal(1, done.calls);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AFunctionCallRunsTheNamedFunctionWhileAnUnsetVariableAndAnUnknownNameDoNoHarm()
	{
		GameObject crate = null;
		Recorder after = null, never = null;
		Play(() =>
		{
			crate = new GameObject("Crate");
			var function = new GameObject("HideIt", typeof(Function)).GetComponent<Function>();
			function.transform.SetParent(JungleScene.nodeSystem.transform.Find("Functions"), false);
			VariableNode input = Nodes.Add<VariableNode>(function.transform);
			input.asInput = true;
			// Inside the function, hiding the input variable leads on to a FuncNode left at its
			// default type.
			EnableDisableNode hideInput = Nodes.Add<EnableDisableNode>(function.transform, Nodes.Add<FuncNode>(function.transform));
			hideInput.variable = input;
			// This Start node is the function's entry, even though it is created last.
			Nodes.Add<FuncNode>(function.transform, hideInput).type = FuncNode.Type.Start;

			FuncNode unknown = Node<FuncNode>(never = Node<Recorder>());
			unknown.type = FuncNode.Type.Call;
			unknown.funcName = "NoSuchFunction";
			// The call passes the crate as param1, which the function reads through its asInput
			// variable. It then passes on to after, which leads to the call of an unknown name.
			FuncNode call = Node<FuncNode>(after = Node<Recorder>(unknown));
			call.type = FuncNode.Type.Call;
			call.funcName = "HideIt";
			call.param1 = Var(crate);
			EnableDisableNode unset = Node<EnableDisableNode>(call);
			// An EnableDisableNode whose variable holds no object still passes on, and it logs no
			// error.
			unset.variable = Var(null);
			// The functions register in their Start, so the call waits a moment.
			TimerNode wait = Node<TimerNode>(unset);
			wait.time = 0.1f;
			return wait;
		});
		// 0.2 s covers the 0.1 s wait plus the calls that follow it.
		Host.Run(0.2f);
		Assert.False(crate.activeSelf);
		Assert.Equal(1, after.calls);
		// A call to a function name that does not exist does not pass on.
		Assert.Equal(0, never.calls);
		Assert.Empty(Host.Errors);
	}
}
