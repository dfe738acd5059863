// Stand-in for the Unity engine (plain): Animator, StateMachineBehaviour and the legacy Animation; they keep what is set and animate nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate = 0 }
	public enum AnimatorUpdateMode { Normal = 0 }
	public enum AvatarIKGoal { LeftFoot = 0, RightFoot = 1, LeftHand = 2, RightHand = 3 }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopAll = 4 }

	public enum HumanBodyBones
	{
		Hips = 0, LeftFoot = 5, RightFoot = 6, Spine = 7, Head = 10, LeftHand = 17, RightHand = 18
	}

	public partial class Avatar : Object { }

	/// <summary>An animator controller; <see cref="layerNames"/> is the host's (not Unity's) list of its layers.</summary>
	public partial class RuntimeAnimatorController : Object
	{
		public string[] layerNames = { "Base Layer" };
	}

	/// <summary>The state a layer plays now, known here by its tag alone.</summary>
	public struct AnimatorStateInfo
	{
		internal string tag;

		public bool IsTag(string tag) { return tag == this.tag; }
	}

	public partial class Animator : Behaviour
	{
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly Dictionary<int, string> stateTags = new Dictionary<int, string>();

		public Avatar avatar { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		/// <summary>
		/// Always zero, and deltaRotation always identity, since nothing animates; in Unity these
		/// carry the root motion of the last evaluated frame.
		/// </summary>
		public Vector3 deltaPosition { get { return Vector3.zero; } }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		/// <summary>
		/// Uses the .NET string hash, so the numbers differ from the hashes Unity computes for the
		/// same names; null gives 0.
		/// </summary>
		public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

		public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
		public float GetFloat(string name) { return floats.TryGetValue(StringToHash(name), out float v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
		public int GetInteger(string name) { return ints.TryGetValue(StringToHash(name), out int v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(StringToHash(name), out bool v) && v; }
		/// <summary>A trigger stays set until ResetTrigger (nothing consumes it here); GetBool reads it.</summary>
		public void SetTrigger(string name) { bools[StringToHash(name)] = true; }
		public void ResetTrigger(string name) { bools[StringToHash(name)] = false; }

		public void Play(string stateName) { Play(stateName, -1); }
		/// <summary>
		/// Does nothing, unlike Unity, which switches the layer to the named state; the tag that
		/// GetCurrentAnimatorStateInfo reports changes only through SetStateTag.
		/// </summary>
		public void Play(string stateName, int layer) { }
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { tag = stateTags.GetValueOrDefault(layerIndex) }; }
		/// <summary>The host's (not Unity's): the tag of the state the layer plays now (null: untagged), as the controller's clips set it.</summary>
		public void SetStateTag(int layerIndex, string tag) { stateTags[layerIndex] = tag; }

		public int GetLayerIndex(string layerName)
		{
			return runtimeAnimatorController != null ? System.Array.IndexOf(runtimeAnimatorController.layerNames, layerName) : -1;
		}

		public string GetLayerName(int layerIndex)
		{
			string[] names = runtimeAnimatorController?.layerNames;
			return names != null && layerIndex >= 0 && layerIndex < names.Length ? names[layerIndex] : "";
		}

		/// <summary>
		/// IK and look-at targets are dropped here, whereas Unity applies them to the humanoid pose
		/// during the IK pass.
		/// </summary>
		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { }
		public void SetIKRotationWeight(AvatarIKGoal goal, float value) { }
		public void SetLookAtPosition(Vector3 lookAtPosition) { }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight) { }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }

		/// <summary>The descendant named after the bone, created under this transform when missing.</summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			string boneName = humanBoneId.ToString();
			Transform found = FindDeep(transform, boneName);
			if (found != null) return found;
			var bone = new GameObject(boneName).transform;
			bone.SetParent(transform, false);
			return bone;
		}

		static Transform FindDeep(Transform t, string n)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				if (c.name == n) return c;
				Transform d = FindDeep(c, n);
				if (d != null) return d;
			}
			return null;
		}
	}

	public abstract partial class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
		public virtual void OnStateMachineExit(Animator animator, int stateMachinePathHash) { }
	}

	public partial class AnimationClip : Object
	{
		public bool legacy { get; set; }
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public partial class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; internal set; }
		public WrapMode wrapMode { get; set; }
		/// <summary>
		/// Nothing advances this value: Play sets it to 0 and it stays there unless set, whereas
		/// Unity moves it on as the clip plays.
		/// </summary>
		public float time { get; set; }
		public bool enabled { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
	}

	/// <summary>Legacy animation: keeps its clips; a played clip counts as playing for its length in game time
	/// (for ever when its wrap mode is Loop or ClampForever), then stops.</summary>
	public partial class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> clipStates = new Dictionary<string, AnimationState>();
		AnimationState playing;
		float playStart;

		public AnimationClip clip { get; set; }
		public bool animatePhysics { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return clipStates.TryGetValue(name, out AnimationState s) ? s : null; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			clipStates[newName] = new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode };
		}

		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			if (playing != null) playing.enabled = false;
			playing = s;
			s.enabled = true;
			s.time = 0f;
			playStart = Time.time;
			return true;
		}

		public void Stop() { if (playing != null) playing.enabled = false; playing = null; }

		public bool isPlaying
		{
			get
			{
				if (playing == null) return false;
				WrapMode m = playing.wrapMode == WrapMode.Default ? wrapMode : playing.wrapMode;
				if (m == WrapMode.Loop || m == WrapMode.PingPong || m == WrapMode.ClampForever) return true;
				if (Time.time - playStart < playing.length) return true;
				Stop();
				return false;
			}
		}
	}
}
