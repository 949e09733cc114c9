// Stand-in for UnityEngine.Animator: a parameter store plus the state the host plays (controllers are scene assets, not run here).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        Dictionary<string, int> ints = new Dictionary<string, int>();
        HashSet<string> triggers = new HashSet<string>();
        string state;
        public float speed = 1f;

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        /// <summary>Host side: set and not yet consumed (ResetTrigger).</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);

        /// <summary>Host side: enters the state (its normalized time stays 0: no clip runs here).</summary>
        public void Play(string stateName) => state = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
        /// <summary>No transitions run here.</summary>
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) => new AnimatorTransitionInfo();
        public bool IsInTransition(int layerIndex) => false;
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public readonly float normalizedTime;
        public AnimatorStateInfo(string name) { this.name = name; }
        public bool IsName(string name) => name == this.name;
    }

    public struct AnimatorTransitionInfo
    {
        public bool IsName(string name) => false;
    }
}
