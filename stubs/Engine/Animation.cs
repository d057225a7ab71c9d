// Stand-in for Unity's Animator (parameters and a host-described state list running StateMachineBehaviours) and legacy Animation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

    public class ScriptableObject : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public bool IsName(string n) => name == n;
    }

    public class Animator : Behaviour
    {
        [Serializable]
        internal class State
        {
            public string name, condition;
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        readonly List<State> states = new List<State>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();
        State current;
        bool byTrigger;
        AnimatorStateInfo info;
        public float speed = 1f;
        public AnimatorCullingMode cullingMode;

        /// <summary>
        /// Host-side description of the state machine (layer 0). Each frame the current state is the first whose
        /// condition (a bool parameter or a trigger; null or empty means always) holds; a state entered by a trigger
        /// plays to its end unless an earlier state's condition holds. normalizedTime advances by deltaTime*speed/length.
        /// </summary>
        public void AddState(string name, string condition, float length, params StateMachineBehaviour[] behaviours) =>
            states.Add(new State { name = name, condition = condition, length = length, behaviours = behaviours });

        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>
        /// A name that was never set reads as false here without any message, unlike Unity, which
        /// logs a warning that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;
        public void SetTrigger(string name) => triggers.Add(name);

        /// <summary>Back to the default state with default parameters; the bones go back to their pose of the first frame.</summary>
        public void Rebind()
        {
            parameters.Clear(); triggers.Clear(); current = null; info = default;
            foreach (var b in pose) { b.Key.localPosition = b.Value.Item1; b.Key.localRotation = b.Value.Item2; }
        }
        readonly Dictionary<Transform, (Vector3, Quaternion)> pose = new Dictionary<Transform, (Vector3, Quaternion)>();

        /// <summary>
        /// The layerIndex argument is ignored, so every index returns layer 0's state, unlike
        /// Unity, which keeps a separate state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => info;

        /// <summary>The descendant transform named after the bone (e.g. "Head"), or null.</summary>
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) =>
            gameObject.Tree(true).Skip(1).FirstOrDefault(g => g.name == humanBoneId.ToString())?.transform;


        bool Holds(State s) => string.IsNullOrEmpty(s.condition) || GetBool(s.condition) || triggers.Contains(s.condition);

        internal void Tick(float dt)
        {
            if (pose.Count == 0) foreach (GameObject g in gameObject.Tree(true).Skip(1)) pose[g.transform] = (g.transform.localPosition, g.transform.localRotation);
            State next = states.FirstOrDefault(Holds);
            if (byTrigger && info.normalizedTime < 1 && (next == null || states.IndexOf(next) > states.IndexOf(current))) next = current;
            if (next != current)
            {
                if (current != null) foreach (StateMachineBehaviour b in current.behaviours) b.OnStateExit(this, info, 0);
                current = next;
                info = next == null ? default : new AnimatorStateInfo { name = next.name, length = next.length };
                byTrigger = next != null && triggers.Remove(next.condition ?? "");
                if (next != null) foreach (StateMachineBehaviour b in next.behaviours) b.OnStateEnter(this, info, 0);
            }
            else if (current != null) foreach (StateMachineBehaviour b in current.behaviours) b.OnStateUpdate(this, info, 0);
            if (current != null && current.length > 0) info.normalizedTime += dt * speed / current.length;
        }

        internal static void UpdateAll()
        {
            foreach (Animator a in Engine.Live<Animator>())
                if (a.enabled && !a.destroyed)
                {
                    try { a.Tick(Time.deltaTime); } catch (Exception e) { Debug.LogException(e); }
                    foreach (MonoBehaviour mb in a.GetComponents<MonoBehaviour>())
                        if (mb.enabledLive) Engine.Call(mb, "OnAnimatorMove");
                }
        }
    }

    public enum HumanBodyBones
    {
        Hips = 0, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head,
        LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand,
        LeftToes, RightToes, LeftEye, RightEye, Jaw, UpperChest = 54
    }

    public class AnimationClip : Object { }

    public class AnimationState
    {
        public float speed = 1f;
    }

    /// <summary>Legacy animation component: named clip states.</summary>
    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();
        public AnimationState this[string name] => clips.TryGetValue(name, out AnimationState s) ? s : null;
        /// <summary>
        /// The clip argument is ignored, so only an empty state with speed 1 is stored under
        /// newName, unlike Unity, which keeps the clip and plays it under that name.
        /// </summary>
        public void AddClip(AnimationClip clip, string newName) => clips[newName] = new AnimationState();
    }
}
