// Stand-in for the Unity engine (rendering data: meshes, renderers, materials, camera, effects): written for this project from its callers; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum IndexFormat
    {
        UInt16,
        UInt32
    }

    public enum ShadowCastingMode
    {
        Off,
        On,
        TwoSided,
        ShadowsOnly
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public bool isPlaying { get; private set; }
        public int playCount { get; private set; }

        public void Play()
        {
            isPlaying = true;
            playCount++;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }
}

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] verts = new Vector3[0];
        private Vector3[] norms = new Vector3[0];
        private int[] tris = new int[0];

        public IndexFormat indexFormat { get; set; }
        public int vertexCount => verts.Length;

        public Vector3[] vertices
        {
            get => (Vector3[])verts.Clone();
            set
            {
                verts = value == null ? new Vector3[0] : (Vector3[])value.Clone();
                if (norms.Length != verts.Length)
                {
                    norms = new Vector3[0];
                }
            }
        }

        public Vector3[] normals
        {
            get => (Vector3[])norms.Clone();
            set => norms = value == null ? new Vector3[0] : (Vector3[])value.Clone();
        }

        public int[] triangles
        {
            get => (int[])tris.Clone();
            set
            {
                int[] t = value ?? new int[0];
                foreach (int i in t)
                {
                    if (i < 0 || i >= verts.Length)
                    {
                        // An index outside the vertices throws here and the triangles stay as they
                        // were; Unity instead logs an error and does not assign the triangles.
                        throw new ArgumentException("Mesh.triangles: index " + i + " is out of the " + verts.Length + " vertices.");
                    }
                }
                tris = (int[])t.Clone();
            }
        }

        public void RecalculateNormals()
        {
            Vector3[] n = new Vector3[verts.Length];
            for (int t = 0; t + 2 < tris.Length; t += 3)
            {
                Vector3 a = verts[tris[t]];
                Vector3 face = Vector3.Cross(verts[tris[t + 1]] - a, verts[tris[t + 2]] - a);
                for (int k = 0; k < 3; k++)
                {
                    n[tris[t + k]] += face;
                }
            }
            for (int i = 0; i < n.Length; i++)
            {
                n[i] = n[i].normalized;
            }
            norms = n;
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            List<Vector3> v = new List<Vector3>();
            List<Vector3> n = new List<Vector3>();
            List<int> t = new List<int>();
            bool allNormals = true;
            foreach (CombineInstance ci in combine)
            {
                if (ci.mesh == null)
                {
                    continue;
                }
                Matrix4x4 m = ci.transform;
                Vector3 c0 = m.MultiplyVector(new Vector3(1, 0, 0));
                Vector3 c1 = m.MultiplyVector(new Vector3(0, 1, 0));
                Vector3 c2 = m.MultiplyVector(new Vector3(0, 0, 1));
                float sign = Vector3.Dot(c0, Vector3.Cross(c1, c2)) < 0 ? -1f : 1f;
                int offset = v.Count;
                foreach (Vector3 p in ci.mesh.verts)
                {
                    v.Add(m.MultiplyPoint3x4(p));
                }
                allNormals &= ci.mesh.norms.Length == ci.mesh.verts.Length;
                foreach (Vector3 q in ci.mesh.norms)
                {
                    n.Add((sign * (q.x * Vector3.Cross(c1, c2) + q.y * Vector3.Cross(c2, c0) + q.z * Vector3.Cross(c0, c1))).normalized);
                }
                int[] src = ci.mesh.tris;
                for (int k = 0; k + 2 < src.Length; k += 3)
                {
                    t.Add(src[k] + offset);
                    t.Add(src[sign < 0 ? k + 2 : k + 1] + offset);
                    t.Add(src[sign < 0 ? k + 1 : k + 2] + offset);
                }
            }
            if (indexFormat == IndexFormat.UInt16 && v.Count > 65536)
            {
                throw new InvalidOperationException("Mesh.CombineMeshes: " + v.Count + " vertices do not fit 16-bit indices.");
            }
            verts = v.ToArray();
            norms = allNormals ? n.ToArray() : new Vector3[0];
            tris = t.ToArray();
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class MeshFilter : Component
    {
        /// <summary>
        /// Here mesh and sharedMesh are one reference. In Unity, the first read of mesh makes and
        /// assigns a copy of the shared mesh, so edits through it don't reach other filters that
        /// share it.
        /// </summary>
        public Mesh mesh { get; set; }

        public Mesh sharedMesh
        {
            get => mesh;
            set => mesh = value;
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// The getter gives back the material exactly as set. In Unity, reading material gives a
        /// copy made for this renderer, and the shared one is reached through sharedMaterial, which
        /// this stub lacks.
        /// </summary>
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
        public bool receiveShadows { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
    }

    public class Material : Object
    {
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public Color color { get; set; } = Color.white;

        /// <summary>
        /// Unity has no public parameterless Material constructor, only ones taking a shader or
        /// another material.
        /// </summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position)
        {
            points[index] = position;
        }

        public Vector3 GetPosition(int index) => points[index];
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

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera")
                    {
                        continue;
                    }
                    foreach (Component c in go.components)
                    {
                        if (c is Camera cam && cam.enabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float tan = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3(
                0.5f + local.x / (local.z * tan * aspect) * 0.5f,
                0.5f + local.y / (local.z * tan) * 0.5f,
                local.z);
        }
    }
}
