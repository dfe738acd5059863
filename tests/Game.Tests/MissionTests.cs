using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>NodeSystem starts the level and mission, missions chain by id, LoadScene and LevelDone.</summary>
public class MissionTests : GameTest
{
	/// <summary>A Level (id) under the NodeSystem's Levels, as the scene holds it (build inside a scene builder).</summary>
	static Level NewLevel(int id)
	{
		var level = new GameObject("Level" + id, typeof(Level)).GetComponent<Level>();
		level.transform.SetParent(JungleScene.nodeSystem.transform.Find("Levels"), false);
		level.id = id;
		return level;
	}

	/// <summary>A Mission (id) under the level with a Start node lined to first.</summary>
	static Mission NewMission(Level level, int id, params NodeBase[] first)
	{
		var mission = new GameObject("Mission" + id, typeof(Mission)).GetComponent<Mission>();
		mission.transform.SetParent(level.transform, false);
		mission.id = id;
		Nodes.Add<MissionNode>(mission.transform, first).type = MissionNode.MissionNodeType.Start;
		return mission;
	}

	static MissionNode End(Mission mission)
	{
		MissionNode end = Nodes.Add<MissionNode>(mission.transform);
		end.type = MissionNode.MissionNodeType.End;
		return end;
	}

	/// <summary>Taps fire at the soldier in the crosshair until he dies (at most 8 shots).</summary>
	static void Kill(Human soldier)
	{
		for (int i = 0; i < 8 && !soldier.isDeath; i++)
			JungleLevel.Shoot();
		Assert.True(soldier.isDeath);
	}

	[Fact]
	public void LevelAndMissionFromGameClassRunAndLevelDoneShowsTheResults()
	{
		Recorder first = null, other = null;
		Mission mission0 = null;
		Level level2 = null;
		Host.RegisterScene("Jungle", () =>
		{
			JungleScene.Build();
			// Level 1 gets a mission 0 before the scene's mission 1; level 2 must stay asleep.
			mission0 = NewMission(JungleScene.level, 0);
			mission0.GetComponentInChildren<MissionNode>().nextLines.Add(new NextLineNode { node = first = Nodes.Add<Recorder>(mission0.transform, End(mission0)) });
			level2 = NewLevel(2);
			NewMission(level2, 0, other = Nodes.Add<Recorder>(level2.transform));
		});
		GameClass.StartGame();
		JungleScene.Loadout();
		GameClass.current.loadFromOtherScene = true;
		GameClass.current.level = 1;
		GameClass.current.mission = 0;
		Host.LoadFirstScene("Jungle");
		Host.Step(0.02f);

		// GameClass.current's mission 0 overrode the inspector's mission 1.
		Assert.Equal(0, JungleScene.nodeSystem.mission);
		Assert.Equal(1, first.calls);
		Assert.False(mission0.gameObject.activeSelf);
		Assert.True(JungleScene.level.gameObject.activeSelf && JungleScene.mission.gameObject.activeSelf);
		Assert.True(JungleScene.startNode.nextLines.TrueForAll(l => l.node.isWorking));
		Assert.False(level2.gameObject.activeSelf);
		Assert.Equal(0, other.calls);

		// The gate passes when both soldiers ahead are dead, not after the first.
		Kill(JungleScene.soldiers[0]);
		Host.Run(2.1f);
		Assert.False(JungleScene.inGameMenu.FinalResult.activeSelf);
		Kill(JungleScene.soldiers[1]);
		Host.Run(1f);
		Assert.True(HUD_FadeSystem.P.image.color.a > 0.9f);
		Assert.False(JungleScene.inGameMenu.FinalResult.activeSelf);
		Host.Run(1.1f);
		Assert.True(JungleScene.inGameMenu.FinalResult.activeSelf);
		Assert.True(GameManager.P.pause);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameClass.current.LevelIsDone);
		MenuTest.Tap("btnMenu");
		Host.Run(0.5f);
		Assert.Equal("MainMenus", SceneManager.GetActiveScene().name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LoadSceneGoesThroughTheLoaderToTheNamedLevelAndTheLastMissionEndsIt()
	{
		Recorder reached = null;
		Mission mission5 = null;
		Host.RegisterScene("Jungle", () =>
		{
			JungleScene.Build();
			MissionNode load = Nodes.Add<MissionNode>(JungleScene.mission.transform);
			load.type = MissionNode.MissionNodeType.LoadScene;
			load.scene = "Jungle";
			load.level = 2;
			load.mission = 5;
			JungleScene.startNode.nextLines.Add(new NextLineNode { node = load });
			mission5 = NewMission(NewLevel(2), 5);
			mission5.GetComponentInChildren<MissionNode>().nextLines.Add(new NextLineNode { node = reached = Nodes.Add<Recorder>(mission5.transform, End(mission5)) });
		});
		GameClass.StartGame();
		JungleScene.Loadout();
		Host.LoadFirstScene("Jungle");
		Host.Step(0.02f);
		// The inspector's level 1 mission 1 ran and asked for the Loader scene.
		Assert.Equal("Loader", SceneManager.GetActiveScene().name);
		Assert.True(GameClass.current.loadFromOtherScene);
		Assert.Equal(2, GameClass.current.level);
		Assert.Equal(5, GameClass.current.mission);
		Assert.Equal(0, reached.calls);

		Host.Step(0.02f);
		Assert.Equal("Jungle", SceneManager.GetActiveScene().name);
		Host.Step(0.02f);
		Assert.Equal(1, reached.calls);
		Assert.False(JungleScene.level.gameObject.activeSelf);
		// No mission 6: the level is done and the ended mission sleeps.
		Assert.False(mission5.gameObject.activeSelf);
		Assert.True(mission5.transform.parent.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}
}
