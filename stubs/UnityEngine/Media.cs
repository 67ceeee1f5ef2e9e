/*
 * A plain stand-in for the Unity engine's animation, sound, particles and rendering, not the
 * engine: each only remembers what it was told, so that the view can show it.
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1;
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>How many times each trigger was set.</summary>
        public Dictionary<string, int> triggers = new Dictionary<string, int>();

        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// This only counts calls, whereas Unity sets a trigger that a transition later consumes
        /// and resets.
        /// </summary>
        public void SetTrigger(string name) => triggers[name] = triggers.GetValueOrDefault(name) + 1;

        internal override Component Copy()
        {
            var copy = (Animator)base.Copy();
            copy.bools = new Dictionary<string, bool>(bools);
            copy.triggers = new Dictionary<string, int>(triggers);
            return copy;
        }

        public override string View() =>
            $"animator speed {speed:0.0}" + string.Concat(bools.Select(b => $" {b.Key}={b.Value}")) +
            string.Concat(triggers.Select(t => $" {t.Key}x{t.Value}"));
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public int plays;
        /// <summary>
        /// This only counts plays and makes no sound, unlike Unity.
        /// </summary>
        public void Play() => plays++;
        public override string View() => $"sound {clip} played {plays}";
    }

    public class ParticleSystem : Component
    {
        public int plays;
        public void Play() => plays++;
        public override string View() => $"particles played {plays}";
    }

    public class Material : Object { }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
        public Material material;
        public override string View() => $"mesh {(enabled ? "shown" : "hidden")} {material}";
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material[] materials;
        public override string View() => "skin " + string.Join(",", (IEnumerable<Material>)materials ?? new Material[0]);
    }
}
