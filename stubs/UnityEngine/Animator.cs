// Stand-in for Unity's Animator with a controller that the host gives it: named states with their
// StateMachineBehaviours, optional lengths leading to a next state, transitions on triggers or bools, IK
// and look-at values kept for Unity's getters, and MatchTarget kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HumanBodyBones { RightShoulder }
	public enum AvatarIKGoal { LeftHand, RightHand }
	public enum AvatarTarget { LeftHand, RightHand }

	public struct MatchTargetWeightMask
	{
		public Vector3 positionXYZWeight;
		public float rotationWeight;
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; this.rotationWeight = rotationWeight; }
	}

	public class ScriptableObject : Object { }

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public struct AnimatorStateInfo
	{
		internal string _name;
		public bool IsName(string name) => name == _name || name == "Base Layer." + _name;
	}

	/// <summary>The host's state machine: the first state added is the default one.</summary>
	public class RuntimeAnimatorController : Object
	{
		internal class State
		{
			internal string name, next, speedParameter;
			internal float length;
			internal StateMachineBehaviour[] behaviours;
		}
		internal class Transition { internal string from, to, parameter; internal bool? value; }
		internal readonly List<State> _states = new List<State>();
		internal readonly List<Transition> _transitions = new List<Transition>();

		/// <summary>A state; with a length it goes on to next after that many seconds, divided by the float
		/// speedParameter when one is named.</summary>
		public RuntimeAnimatorController AddState(string name, params StateMachineBehaviour[] behaviours) => AddState(name, 0, null, null, behaviours);
		public RuntimeAnimatorController AddState(string name, float length, string next, string speedParameter, params StateMachineBehaviour[] behaviours)
		{
			_states.Add(new State { name = name, length = length, next = next, speedParameter = speedParameter, behaviours = behaviours });
			return this;
		}
		/// <summary>From a state (null: any other state) to another when a trigger is set, which it consumes,
		/// or when a bool has the given value.</summary>
		public RuntimeAnimatorController AddTransition(string from, string to, string parameter, bool? value = null)
		{
			_transitions.Add(new Transition { from = from, to = to, parameter = parameter, value = value });
			return this;
		}
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		[NonSerialized] readonly Dictionary<int, float> _floats = new Dictionary<int, float>(), _velocities = new Dictionary<int, float>();
		[NonSerialized] readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
		[NonSerialized] readonly HashSet<int> _triggers = new HashSet<int>();
		[NonSerialized] Dictionary<string, StateMachineBehaviour[]> _behaviours;
		[NonSerialized] RuntimeAnimatorController.State _state;
		[NonSerialized] float _stateTime;
		[NonSerialized] readonly Dictionary<AvatarIKGoal, (Vector3 position, float positionWeight, Quaternion rotation, float rotationWeight)> _ik = new Dictionary<AvatarIKGoal, (Vector3, float, Quaternion, float)>();
		/// <summary>The last MatchTarget call: target position, avatar part and normalized start and end times.</summary>
		[NonSerialized] public (Vector3 position, AvatarTarget target, float start, float end)? matchedTarget;

		static readonly Dictionary<string, int> _hashes = new Dictionary<string, int>();
		public static int StringToHash(string name)
		{
			// Hashes here are numbers handed out from 1 in the order names are first seen, so a
			// name's value depends on call order, unlike Unity, whose hash is fixed by the string
			// itself.
			if (!_hashes.TryGetValue(name, out int hash)) _hashes[name] = hash = _hashes.Count + 1;
			return hash;
		}

		public void SetBool(int id, bool value) => _bools[id] = value;
		public bool GetBool(int id) => _bools.TryGetValue(id, out bool b) && b;
		public void SetFloat(int id, float value) => _floats[id] = value;
		/// <summary>Moves the value toward the target, damped over dampTime.</summary>
		public void SetFloat(int id, float value, float dampTime, float deltaTime)
		{
			float v = _velocities.TryGetValue(id, out float vel) ? vel : 0;
			_floats[id] = Mathf.SmoothDamp(GetFloat(id), value, ref v, dampTime, Mathf.Infinity, deltaTime);
			_velocities[id] = v;
		}
		public float GetFloat(int id) => _floats.TryGetValue(id, out float f) ? f : 0;
		public void SetTrigger(int id) => _triggers.Add(id);
		public void SetTrigger(string name) => SetTrigger(StringToHash(name));
		public void ResetTrigger(int id) => _triggers.Remove(id);

		/// <summary>The current state's name, for the host's view of the scene.</summary>
		public string currentStateName => _state?.name;
		/// <summary>
		/// Always false in this stub, because state changes happen at once, while Unity reports
		/// true during a blend between states.
		/// </summary>
		public bool IsInTransition(int layer) => false;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { Init(); return new AnimatorStateInfo { _name = _state?.name }; }

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { Init(); return _behaviours.Values.SelectMany(b => b).OfType<T>().ToArray(); }

		/// <summary>
		/// Found by an object in the tree named like the bone, not through a humanoid avatar's bone
		/// map as in Unity.
		/// </summary>
		public Transform GetBoneTransform(HumanBodyBones bone) =>
			Engine.Tree(gameObject).Select(g => g.transform).FirstOrDefault(t => t.name == bone.ToString());

		/// <summary>
		/// Look-at weights and position are ignored in this stub, while Unity applies them to the
		/// head during the IK pass.
		/// </summary>
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight, float eyesWeight, float clampWeight) { }
		public void SetLookAtPosition(Vector3 position) { }
		public void SetIKPositionWeight(AvatarIKGoal goal, float w) { var ik = IK(goal); ik.positionWeight = w; _ik[goal] = ik; }
		public void SetIKPosition(AvatarIKGoal goal, Vector3 p) { var ik = IK(goal); ik.position = p; _ik[goal] = ik; }
		public void SetIKRotationWeight(AvatarIKGoal goal, float w) { var ik = IK(goal); ik.rotationWeight = w; _ik[goal] = ik; }
		public void SetIKRotation(AvatarIKGoal goal, Quaternion r) { var ik = IK(goal); ik.rotation = r; _ik[goal] = ik; }
		public float GetIKPositionWeight(AvatarIKGoal goal) => IK(goal).positionWeight;
		(Vector3 position, float positionWeight, Quaternion rotation, float rotationWeight) IK(AvatarIKGoal goal) =>
			_ik.TryGetValue(goal, out var ik) ? ik : (Vector3.zero, 0, Quaternion.identity, 0);

		/// <summary>
		/// Only records the call: no body part moves, and the rotation and weight mask are dropped,
		/// whereas Unity drives the part toward the target between the given times.
		/// </summary>
		public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime) =>
			matchedTarget = (matchPosition, targetBodyPart, startNormalizedTime, targetNormalizedTime);

		void Init()
		{
			if (_behaviours != null || runtimeAnimatorController == null) { _behaviours ??= new Dictionary<string, StateMachineBehaviour[]>(); return; }
			// Every Animator has its own copies of the controller's behaviours.
			_behaviours = runtimeAnimatorController._states.ToDictionary(s => s.name, s => s.behaviours.Select(b =>
			{
				StateMachineBehaviour copy = (StateMachineBehaviour)Activator.CreateInstance(b.GetType(), true);
				Serializer.CopyFields(b, copy, new Dictionary<Object, Object>());
				return copy;
			}).ToArray());
		}

		/// <summary>One frame: takes a due or triggered transition, then updates the state and sends OnAnimatorIK.</summary>
		internal void Step(float deltaTime)
		{
			if (runtimeAnimatorController == null) return;
			Init();
			if (_state == null) Enter(runtimeAnimatorController._states[0]);
			else
			{
				_stateTime += deltaTime;
				string next = null;
				float speed = _state.speedParameter == null ? 1 : GetFloat(StringToHash(_state.speedParameter));
				if (_state.length > 0 && _stateTime * speed >= _state.length) next = _state.next;
				else
					foreach (var t in runtimeAnimatorController._transitions)
					{
						if (t.from != null ? t.from != _state.name : t.to == _state.name) continue;
						int id = StringToHash(t.parameter);
						if (t.value == null ? _triggers.Remove(id) : GetBool(id) == t.value) { next = t.to; break; }
					}
				if (next != null)
				{
					foreach (StateMachineBehaviour b in _behaviours[_state.name]) Engine.Try(() => b.OnStateExit(this, Info(_state), 0), b.GetType().Name);
					Enter(runtimeAnimatorController._states.First(s => s.name == next));
				}
			}
			if (!gameObject.activeInHierarchy) return;
			foreach (StateMachineBehaviour b in _behaviours[_state.name]) Engine.Try(() => b.OnStateUpdate(this, Info(_state), 0), b.GetType().Name);
			// OnAnimatorIK goes to every MonoBehaviour each frame here, while Unity sends it only
			// for layers with IK Pass enabled.
			foreach (MonoBehaviour m in gameObject._components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, "OnAnimatorIK", 0);
		}

		void Enter(RuntimeAnimatorController.State state)
		{
			_state = state;
			_stateTime = 0;
			foreach (StateMachineBehaviour b in _behaviours[state.name]) Engine.Try(() => b.OnStateEnter(this, Info(state), 0), b.GetType().Name);
		}

		static AnimatorStateInfo Info(RuntimeAnimatorController.State s) => new AnimatorStateInfo { _name = s.name };
	}
}
