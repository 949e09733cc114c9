// Stand-in for UnityEngine.Animator: a parameter store plus the state the host plays (controllers are scene assets, not run here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        HashSet<string> triggers = new HashSet<string>();
        string state;
        float normalizedTime;
        public float speed = 1f;
        /// <summary>Host side: name of the transition in progress on every layer; null when none.</summary>
        public string transition;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>Host side: set and not yet consumed (ResetTrigger).</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        /// <summary>Enters the state at normalized time 0.</summary>
        public void Play(string stateName) { state = stateName; normalizedTime = 0; }
        /// <summary>Host side: how far through the current state (1 = one loop done).</summary>
        public void SetNormalizedTime(float time) => normalizedTime = time;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, normalizedTime);
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => new AnimatorTransitionInfo(transition);
        public bool IsInTransition(int layerIndex) => transition != null;
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public readonly float normalizedTime;
        public AnimatorStateInfo(string name, float normalizedTime) { this.name = name; this.normalizedTime = normalizedTime; }
        public bool IsName(string name) => name == this.name;
    }

    public struct AnimatorTransitionInfo
    {
        readonly string name;
        public AnimatorTransitionInfo(string name) { this.name = name; }
        public bool IsName(string name) => name == this.name;
    }
}
