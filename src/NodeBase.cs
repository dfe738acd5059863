/*
 * Nodes form a graph and pass control along serialized next lines. Call applies the one-shot rule,
 * marks the node as working, and runs Process only while its GameObject is active. Subclasses
 * finish with an EndProcess variant, which calls every next node, one random node, one
 * non-repeating random node, or one node picked by a seed. Gizmos draw the lines, and _transFloat
 * animates a pulse after each hand-off. FormulaVal returns a constant, a random number, or a curve
 * read by mission, wave or elapsed time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class NodeBase : MonoBehaviour {
	public List<NextLineNode> nextLines = new List<NextLineNode> ();
	public bool isWorking;
	public static bool _pupUp1 = true;
	public static bool _pupUp2 = true;
	public static bool _pupUp3 = true;

	public static List<EventNode> allEventNode = new List<EventNode>();
	public bool oneWork;
	/// <summary>
	/// Set on the first accepted call and never cleared, so a oneWork node accepts only a single
	/// call.
	/// </summary>
	bool isCalled;


	float endedTime = -1000;

	/// <summary>
	/// Call the specified from Node.
	/// </summary>
	/// <param name="_from">from Node</param>
	public bool Call(NodeBase _from = null){
		var doit =  CanCalled();
		if(doit){
			isCalled = true;
			isWorking = true;
			// On an inactive object the call still counts toward oneWork, but Process is skipped
			// and the working flag drops back to false.
			if(gameObject.activeInHierarchy){
				Process ();
			}else{
				isWorking = false;
			}
		}
		return doit;
	}
	public bool CanCalled(){
		return ! oneWork || (oneWork && ! isCalled) ;
	}
	/// <summary>
	/// Process this instance.
	/// </summary>
	public virtual void Process(){
	}
	/// <summary>
	/// Ends the process.
	/// </summary>
	protected void EndProcess (bool setIsWorking = false) {
		// Calls each next node in list order before returning, so the next node's Process can run
		// inside this call.
		EndProcess (nextLines,setIsWorking);
	}
	/// <summary>
	/// Ends the process.
	/// </summary>
	protected void EndProcess(List<NextLineNode> lines, bool setIsWorking){
		endedTime = Time.time;
		isWorking = setIsWorking;
		foreach(var l in lines){
			if (l != null) {
				if (l.node != null) {
					l.node.Call (this);
					// Setting the pulse to 1 starts the gizmo dot at this node, and it then moves
					// toward the next node as the value falls.
					l._transFloat = 1;
				}
			}
		}
	}
	protected void EndProcess(List<NextLineNode> lines){
		endedTime = Time.time;
		isWorking = false;
		foreach(var l in lines){
			if (l != null) {
				if (l.node != null) {
					l.node.Call (this);
					l._transFloat = 1;
				}
			}
		}
	}
	protected void EndProcessRndCall () {
		endedTime = Time.time;
		isWorking = false;
		var nexts = nextLines.FindAll (i => i.node != null).ToList ();
		if (nexts.Count > 0) {
			// The integer Random.Range leaves out its upper bound, so each linked line is equally
			// likely and lines with no node are never picked.
			var n = nexts[UnityEngine.Random.Range (0, nexts.Count)];
			n.node.Call (this);
			n._transFloat = 1;
		}
	}
	protected void EndProcessSRndCall () {
		endedTime = Time.time;
		isWorking = false;
		var nexts = nextLines.FindAll (i => i.node != null && !i.used).ToList ();
		// When every linked line has been used, all the marks are cleared and the cycle starts
		// over, so with three lines each is picked once before any repeats.
		if(nexts.Count == 0){
			foreach(var n in nextLines){
				n.used = false;
			}
			nexts = nextLines.FindAll (i => i.node != null && !i.used).ToList ();
		}
		if (nexts.Count > 0) {
			var n = nexts[UnityEngine.Random.Range (0, nexts.Count)];
			n.used = true;
			n.node.Call (this);
			n._transFloat = 1;
		}
	}
	protected void EndProcessSeedCall (int c) {
		endedTime = Time.time;
		isWorking = false;
		var nexts = nextLines.FindAll (i => i.node != null).ToList ();
		if (nexts.Count > 0) {
			// The seed wraps over the linked lines, so with 3 lines c = 7 picks index 1.
			var n = nexts[c % nexts.Count];
			n.node.Call (this);
			n._transFloat = 1;
		}
	}
	/// <summary>
	/// Nexts the line node process.
	/// </summary>
	/// <param name="nLn">N ln.</param>
	/// <param name="color">Color.</param>
	void NextLineNodeProcess(NextLineNode nLn, Color color){
		if (nLn.node != null) {
			Gizmos.color = color;
			Util_DrawArrow (transform.position, nLn.node.transform.position, 1);
			// A red dot marks a line whose target will refuse any further call.
			if (! nLn.node.CanCalled()) {
				Util_MuteWay (transform.position, nLn.node.transform.position, 1);
			}
			if (nLn._transFloat > 0) {
				Gizmos.color = Color.white;
				// Draws a short trail of spheres that shrink farther from the pulse, and the pulse
				// drops by 0.09 each time gizmos are drawn.
				for (var i = 0.0f; i < 0.3f; i = i + 0.05f) {
					if(nLn._transFloat - i > 0)
						Gizmos.DrawSphere (Vector3.Lerp (nLn.node.transform.position, transform.position, nLn._transFloat +i), 0.04f / (1 + i * 5));
				}
				nLn._transFloat -= 0.09f;
			}
		}
	}
	/// <summary>
	/// Draws the next lines.
	/// </summary>
	/// <param name="lines">Lines.</param>
	/// <param name="color">Color.</param>
	protected void DrawNextLines(List<NextLineNode> lines, Color color){
		foreach (var l in lines) {
			NextLineNodeProcess (l, color);
		}
	}
	public bool IsLoopBack () {
		// True when any next line points back at this same node.
		return nextLines.Exists (i => i.node == this);
	}
	/// <summary>
	/// Util_s the draw arrow.
	/// </summary>
	/// <param name="f">F.</param>
	/// <param name="t">T.</param>
	/// <param name="size">Size.</param>
	public static void Util_DrawArrow (Vector3 f, Vector3 t, float size) {
		var c = Vector3.Lerp (f, t, 0.7f);
		var a = (t - f).normalized;
		// The barb direction comes from a cross product with up, so a line that is purely vertical
		// gives a zero vector and no visible barbs.
		var b = Vector3.Cross (a, Vector3.up).normalized;
		Gizmos.DrawLine (f, t);
		Gizmos.DrawRay (c, (b * 0.5f - a) * 0.1f * size);
		Gizmos.DrawRay (c, (-b * 0.5f - a) * 0.1f * size);
	}
	public static void Util_MuteWay (Vector3 f, Vector3 t, float size) {
		var c = Vector3.Lerp (f, t, 0.5f);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere (c, 0.05f);
	}
	public static void Util_DrawLine2(Vector3 f, Vector3 t, float d = 0.1f){
		// The step in t is d divided by the line length, with the length floored at 0.01. For
		// example, a 2-unit line with d 0.1 steps by 0.05, and every other segment is drawn to
		// make dashes.
		float dist = 1f / Mathf.Max(0.01f,Vector3.Distance(f, t)) * d;
		bool draw = false;
		var lastP = f;
		var p = f;
		for(float i = 0; i <= 1; i+=dist){
			p = Vector3.Lerp(f, t, i);
			draw = !draw;
			if(draw) Gizmos.DrawLine(lastP, p);
			lastP = p;
		}
		Gizmos.color = new Color (1, 1, 1, 0.9f);
		Gizmos.DrawSphere (t, 0.04f);

	}
}
[System.Serializable]
public class NextLineNode {
	public NodeBase node;
	public float _transFloat;
	/// <summary>
	/// Not serialized, so the used marks start false after loading.
	/// </summary>
	[NonSerialized]
	public bool used;
}
[System.Serializable]
public class FormulaVal{
	public float constValue;
	public AnimationCurve curve;
	public Type type = Type.Const;
	public float from = 1;
	public float to = 2;

	public enum Type{
		Const = 1,
		ByWaveNumber = 2,
		ByMussionNumber = 3,
		ByElapsedTime = 4,
		RandomRange = 5
	}

	/// <summary>
	/// For example, RandomRange with the defaults returns a float between 1 and 2, while the curve
	/// types read the curve at the current mission, the last wave number or the elapsed time.
	/// </summary>
	public float value{
		get{
			switch (type) {
			case Type.Const:
				return constValue;
			case Type.ByMussionNumber:
				return curve.Evaluate (NodeSystem.instance.mission);
			case Type.ByWaveNumber:
				return curve.Evaluate (WaveNode.lastWaveNumber);
			case Type.ByElapsedTime:
				return curve.Evaluate (GameManager.GetElaplsedTime ());
			case Type.RandomRange:
				return UnityEngine.Random.Range (from, to);
			default:
				return 0;

			}
		}
	}
}
