// Stand-in for Unity's Camera, ParticleSystem, Animator, SkinnedMeshRenderer, Material and Shader
// (UnityEngine), written for this project: no drawing; each keeps the state its callers read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Nothing is drawn; each class keeps only state. Camera.main searches the cameras recorded as
    /// they attach. ViewportPointToRay always uses a fixed 60-degree field of view and 16:9 aspect,
    /// not the camera's own settings as Unity does. Material ignores its shader.
    /// </summary>
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        const float FieldOfView = 60, Aspect = 16f / 9;

        internal override void Attached() => all.Add(this);

        // The first enabled, active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.Find(c => c.enabled && !c.gameObject.IsPrefab && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"));
            }
        }

        public Ray ViewportPointToRay(Vector3 p)
        {
            float h = (float)Math.Tan(FieldOfView * Math.PI / 360);
            var local = new Vector3((p.x - 0.5f) * 2 * h * Aspect, (p.y - 0.5f) * 2 * h, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class ParticleSystem : Component
    {
        bool emitting;

        public bool isEmitting => emitting;

        public void Play() => Play(true);
        public void Play(bool withChildren) => Set(true, withChildren);
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) => Set(false, withChildren);

        void Set(bool on, bool withChildren)
        {
            foreach (ParticleSystem p in withChildren ? gameObject.GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                p.emitting = on;
            }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => values[name] = value;
        public void SetBool(string name, bool value) => values[name] = value;
    }

    public class SkinnedMeshRenderer : Component
    {
        public Material material { get; set; }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
        }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }
}
