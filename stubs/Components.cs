// A stand-in for the Unity engine (UnityEngine.dll), not the engine: the built-in components the scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // The stand-in's own list of parameters, read by the host's inspector.
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();
        public float speed = 1f;

        public void SetFloat(string name, float value)
        {
            Parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object V;
            return Parameters.TryGetValue(name, out V) ? (float)V : 0f;
        }

        public void SetBool(string name, bool value)
        {
            Parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object V;
            return Parameters.TryGetValue(name, out V) && (bool)V;
        }

        public void SetTrigger(string name)
        {
            // A trigger stays true here until it is overwritten, unlike Unity, which resets it
            // once a transition consumes it.
            Parameters[name] = true;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        // The stand-in's speaker.
        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine(gameObject.name + ": plays " + clip.name);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Collider : Behaviour
    {
    }

    public class BoxCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class SphereCollider : Collider
    {
    }

    public class Renderer : Behaviour
    {
    }

    public class MeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
    }

    // Does not walk: remainingDistance is the straight distance to the destination.
    public class NavMeshAgent : Behaviour
    {
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            // Always returns true here, even on a disabled agent, unlike Unity, which reports an
            // error and returns false then.
            return true;
        }

        public float remainingDistance { get { return destination == null ? 0f : Vector3.Distance(transform.position, destination.Value); } }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }
}
