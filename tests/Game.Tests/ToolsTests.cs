/*
 * Tests the small tools: the timer generator and its PlayerPrefs persistence, the swipe cheat
 * codes, the tag lookups in ShareResources, and the debug log and curve tools. Each test builds
 * only the component it needs inside Host.Build and drives it with simulated time or direct event
 * calls. Reflection reaches DebugLog's private static list, which lives across tests, so that test
 * clears it first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>Timer generator, cheat codes, shared resource lookups and the debug tools.</summary>
public class ToolsTests : GameTest
{
	static TimerGenerator NewGenerator(string key, int perSeconds)
	{
		TimerGenerator gen = null;
		// perSecounds is the field's own name: one item is produced per that many seconds.
		Host.Build(() => { gen = new GameObject("Timer").AddComponent<TimerGenerator>(); gen.key = key; gen.perSecounds = perSeconds; });
		return gen;
	}

	[Fact]
	public void TimerGeneratorMakesItemsOverTimeAndStoresTheRemainderOnClose()
	{
		TimerGenerator gen = NewGenerator("energy", 10);
		Host.Run(25f);
		Assert.Equal(2, gen.GetItemsCount());
		Assert.InRange(gen.ElapsedTimer(), 4.9f, 5.2f);
		// 25 s at one item per 10 s gives 2 items and about 5 s toward the next. PupItems hands
		// out the 2 and clears the count.
		Assert.Equal(2, gen.PupItems());
		Assert.Equal(0, gen.GetItemsCount());

		UnityEngine.Object.Destroy(gen.gameObject);
		Host.Step(0.02f);
		// Destroying the object stores the partial time and the close time under the keys
		// TimerGenerator_<key>_timerGen and TimerGenerator_<key>_closeTimer.
		Assert.InRange(PlayerPrefs.GetFloat("TimerGenerator_energy_timerGen"), 4.9f, 5.2f);
		Assert.True(PlayerPrefs.HasKey("TimerGenerator_energy_closeTimer"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TimerGeneratorCountsTimeSpentClosedButNotAClockSetBack()
	{
		PlayerPrefs.SetFloat("TimerGenerator_closed_timerGen", 20f);
		PlayerPrefs.SetString("TimerGenerator_closed_closeTimer", DateTime.Now.AddSeconds(-130).ToString());
		PlayerPrefs.SetFloat("TimerGenerator_back_timerGen", 20f);
		PlayerPrefs.SetString("TimerGenerator_back_closeTimer", DateTime.Now.AddHours(1).ToString());
		TimerGenerator closed = NewGenerator("closed", 60), back = NewGenerator("back", 60);
		Host.Step(0.02f);

		Assert.Equal(2, closed.GetItemsCount());
		// Stored 20 s plus 130 s closed gives 150 s. At 60 s per item that makes 2 items with 30 s
		// left over; the extra 1.1 s in the range allows for the step.
		Assert.InRange(closed.ElapsedTimer(), 30f, 31.1f);
		Assert.Equal(0, back.GetItemsCount());
		// A close time an hour in the future adds nothing, so the stored 20 s is kept and no item
		// is made.
		Assert.InRange(back.ElapsedTimer(), 20f, 20.1f);
	}

	static string Swipe(CheatManager cheats, params (float x, float y)[] moves)
	{
		cheats.Event_Down(new PointerEventData(null));
		foreach (var m in moves) cheats.Event_Drag(new PointerEventData(null) { delta = new Vector2(m.x, m.y) });
		cheats.Event_Up(new PointerEventData(null));
		// The entered code is read after release. Each press starts a fresh code, as the empty
		// swipe shows.
		return cheats.enterdCode;
	}

	static CheatManager NewCheats()
	{
		CheatManager cheats = null;
		Host.Build(() => cheats = new GameObject("Cheats").AddComponent<CheatManager>());
		return cheats;
	}

	[Fact]
	public void CheatIgnoresSmallMovesAndUnknownCodesAndReplacesARegisteredCode()
	{
		CheatManager cheats = NewCheats();
		int first = 0, second = 0;
		CheatManager.Register(() => first++, "UD");
		CheatManager.Register(() => second++, "UD");

		// The 5 and -8 drags are too small to count, and two upward drags in a row give a single
		// U. U is not registered, so nothing fires.
		Assert.Equal("U", Swipe(cheats, (0, 5), (3, -8), (0, 20), (0, 25)));
		Assert.Equal("", Swipe(cheats));
		Assert.Equal(0, second);

		Assert.Equal("UD", Swipe(cheats, (0, 20), (0, -20)));
		// The second registration of UD replaced the first, so only the second callback runs,
		// once.
		Assert.Equal((0, 1), (first, second));
	}

	[Fact]
	public void ShareResourcesFindsTagsInCommaListsAndReturnsNullWithoutAMatch()
	{
		GameObject spark = Host.NewPrefab("Spark"), hole = Host.NewPrefab("Hole");
		AudioClip grass = AudioClip.Create("grass", 0.3f);
		Host.Build(() =>
		{
			ShareResources r = new GameObject("Shared").AddComponent<ShareResources>();
			r.bullet_hitParticles = new List<ShareResources.HitParticleClass> {
				new ShareResources.HitParticleClass { tag = "Metal,Steel", particlePerfabs = new List<GameObject>() },
				new ShareResources.HitParticleClass { tag = "Wood,Steel", particlePerfabs = new List<GameObject> { spark } } };
			r.decals = new List<ShareResources.DecalClass> {
				new ShareResources.DecalClass { tag = "Concrete,Wood", decalPerfabs = new List<GameObject> { hole } } };
			r.footStep = new List<TagAudioClipFx> { new TagAudioClipFx { tag = "Grass,Dirt", clips = new List<AudioClip> { grass } } };
		});

		// The first entry also lists Steel but has no prefabs, and the call returns spark from the
		// second entry. Matching is case-sensitive.
		Assert.Same(spark, ShareResources.GetHitParticlePerfab("Steel"));
		Assert.Null(ShareResources.GetHitParticlePerfab("steel"));
		Assert.Same(hole, ShareResources.GetDecalPerfab("Wood"));
		Assert.Null(ShareResources.GetDecalPerfab("Metal"));
		// Footstep lookup matches the whole tag string, so "Grass" alone finds nothing.
		Assert.Same(grass, ShareResources.TagToFootStepAudioFx("Grass,Dirt"));
		Assert.Null(ShareResources.TagToFootStepAudioFx("Grass"));
	}

	[Fact]
	public void DebugLogKeepsEntriesNewestFirstUntilOneSecondPastTheirDuration()
	{
		var logs = (List<DebugLogItem>)typeof(DebugLog).GetField("logs", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// The list is static, so entries from earlier tests are cleared.
		logs.Clear();
		Host.Build(() => new GameObject("Log", typeof(DebugLog)));
		DebugLog.AddLog("short", Color.red, 0.5f);
		DebugLog.AddLog("long");
		Assert.Equal(new[] { "long", "short" }, logs.Select(l => l.text));

		Host.Run(1.4f);
		Assert.Equal(2, logs.Count);
		Host.Run(0.2f);
		// Newest entries come first. The 0.5 s entry lasts until 1.5 s (its duration plus one
		// second), so it survives 1.4 s and is gone by 1.6 s, while the default duration outlasts
		// that.
		Assert.Equal("long", Assert.Single(logs).text);
	}

	[Fact]
	public void CurveDebugerAimsTheFirstKeyAtTheSecondAndOptimizesOnSpace()
	{
		CurveDebuger dbg = null;
		Host.Build(() =>
		{
			dbg = new GameObject("Curve").AddComponent<CurveDebuger>();
			dbg.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(2, 1));
		});
		Host.Step(0.02f);
		Assert.Equal(0.785f, dbg.curve[0].outTangent, 3);
		// From key (0,0) to (1,1) the slope is 1, so outTangent is atan(1) = π/4 ≈ 0.785 and
		// inTangent is π/4 − π ≈ −2.356.
		Assert.Equal(-2.356f, dbg.curve[0].inTangent, 3);

		dbg.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0), new Keyframe(2, 0), new Keyframe(3, 0));
		Input.SetKey(KeyCode.Space, true);
		Host.Step(0.02f);
		// Holding Space drops the two flat keys in the middle, leaving only the first and last.
		Assert.Equal(new[] { 0f, 3f }, dbg.curve.keys.Select(k => k.time));
		Assert.Equal(0f, dbg.curve[0].outTangent);
		Assert.Empty(Host.Errors);
	}
}
