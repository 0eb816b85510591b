// Stand-in for Dreamteck.Splines: a polyline spline with arc length, followers, a projector and a tube's collision.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
    // The spline: its local points (from the road recipe) joined by straight segments.
    // A percent is a fraction of the arc length, so percent and distance convert linearly.
    public class SplineComputer : MonoBehaviour
    {
        public Vector3[] points;

        private Vector3[] world = new Vector3[0];
        private float[] cumulative = new float[] { 0f };
        private Vector3[] cachedPoints;
        private int cachedCount = -1;
        private Vector3 cachedPosition;
        private Quaternion cachedRotation;
        private Vector3 cachedScale;

        // Arc length between two percents; zero when `to` is not past `from`. The polyline is exact, so resolution is unused.
        public float CalculateLength(double from = 0.0, double to = 1.0, double resolution = 1.0)
        {
            if (to <= from)
            {
                return 0f;
            }
            return (float)((Clamp01(to) - Clamp01(from)) * Length);
        }

        internal float Length
        {
            get
            {
                Refresh();
                return cumulative[cumulative.Length - 1];
            }
        }

        internal Vector3 EvaluatePosition(double percent)
        {
            Refresh();
            if (world.Length < 2)
            {
                return world.Length == 1 ? world[0] : transform.position;
            }
            int i = Segment(percent, out float t);
            return world[i] + (world[i + 1] - world[i]) * t;
        }

        // The direction of travel at a percent: the direction of the segment under it.
        internal Vector3 EvaluateDirection(double percent)
        {
            Refresh();
            if (world.Length < 2)
            {
                return transform.forward;
            }
            int i = Segment(percent, out float t);
            return (world[i + 1] - world[i]).normalized;
        }

        // The percent of the point on the spline nearest to a world position.
        internal double Project(Vector3 position)
        {
            Refresh();
            float total = cumulative[cumulative.Length - 1];
            if (world.Length < 2 || total <= 0f)
            {
                return 0.0;
            }
            double best = 0.0;
            float bestDistance = float.MaxValue;
            for (int i = 0; i + 1 < world.Length; i++)
            {
                Vector3 segment = world[i + 1] - world[i];
                float lengthSq = segment.sqrMagnitude;
                float t = lengthSq > 0f ? Mathf.Clamp01(Vector3.Dot(position - world[i], segment) / lengthSq) : 0f;
                float distance = (world[i] + segment * t - position).sqrMagnitude;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = (cumulative[i] + t * (cumulative[i + 1] - cumulative[i])) / total;
                }
            }
            return best;
        }

        private int Segment(double percent, out float t)
        {
            float total = cumulative[cumulative.Length - 1];
            double distance = Clamp01(percent) * total;
            int low = 0;
            int high = world.Length - 2;
            while (low < high)
            {
                int mid = (low + high + 1) / 2;
                if (cumulative[mid] <= distance)
                {
                    low = mid;
                }
                else
                {
                    high = mid - 1;
                }
            }
            float span = cumulative[low + 1] - cumulative[low];
            t = span > 0f ? Mathf.Clamp01((float)((distance - cumulative[low]) / span)) : 0f;
            return low;
        }

        // Rebuilds the world points and the length table when the points or the transform change.
        private void Refresh()
        {
            Vector3[] local = points ?? new Vector3[0];
            Transform tr = transform;
            if (ReferenceEquals(local, cachedPoints) && local.Length == cachedCount && tr.position == cachedPosition
                && SameRotation(tr.rotation, cachedRotation) && tr.lossyScale == cachedScale)
            {
                return;
            }
            cachedPoints = local;
            cachedCount = local.Length;
            cachedPosition = tr.position;
            cachedRotation = tr.rotation;
            cachedScale = tr.lossyScale;
            world = new Vector3[local.Length];
            cumulative = new float[Math.Max(local.Length, 1)];
            for (int i = 0; i < local.Length; i++)
            {
                world[i] = tr.TransformPoint(local[i]);
                if (i > 0)
                {
                    cumulative[i] = cumulative[i - 1] + (world[i] - world[i - 1]).magnitude;
                }
            }
        }

        private static bool SameRotation(Quaternion a, Quaternion b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z && a.w == b.w;
        }

        internal static double Clamp01(double value)
        {
            return value < 0.0 ? 0.0 : value > 1.0 ? 1.0 : value;
        }
    }

    public class SplineSample
    {
        public double percent;
        internal object owner;
    }

    public class TransformModule
    {
        // Euler angles applied on top of the facing rotation; z rolls the object around the spline.
        public Vector3 rotationOffset;
        internal object owner;
    }

    public class SplineUser : MonoBehaviour
    {
        public SplineComputer computer { get; set; }
    }

    public class SplineTracer : SplineUser
    {
        private SplineSample sample = new SplineSample();

        // Each object keeps its own sample, even when its fields were copied from another by Instantiate.
        public SplineSample result
        {
            get
            {
                if (!ReferenceEquals(sample.owner, this))
                {
                    sample = new SplineSample { percent = sample.percent, owner = this };
                }
                return sample;
            }
        }
    }

    public class SplineFollower : SplineTracer
    {
        public enum Wrap
        {
            Default
        }

        public float followSpeed = 1f;
        public bool autoFollow = true;
        public Wrap wrapMode = Wrap.Default;
        private TransformModule module = new TransformModule();

        public TransformModule motion
        {
            get
            {
                if (!ReferenceEquals(module.owner, this))
                {
                    module = new TransformModule { rotationOffset = module.rotationOffset, owner = this };
                }
                return module;
            }
        }

        public void SetPercent(double percent)
        {
            result.percent = SplineComputer.Clamp01(percent);
            Place();
        }

        // Travels a signed world distance along the spline.
        public void Move(float distance)
        {
            Travel(distance);
            Place();
        }

        private void Update()
        {
            if (computer == null)
            {
                return;
            }
            if (autoFollow && followSpeed != 0f)
            {
                Travel(followSpeed * Time.deltaTime);
            }
            Place();
        }

        private void Travel(float distance)
        {
            float length = computer != null ? computer.Length : 0f;
            if (length <= 0f)
            {
                return;
            }
            result.percent = SplineComputer.Clamp01(result.percent + distance / length);
        }

        // Puts the transform on the spline facing along it, rolled by motion.rotationOffset around the spline.
        private void Place()
        {
            if (computer == null)
            {
                return;
            }
            double percent = result.percent;
            Vector3 forward = computer.EvaluateDirection(percent);
            Quaternion rotation = forward.sqrMagnitude > 0f
                ? Quaternion.LookRotation(forward, computer.transform.up)
                : computer.transform.rotation;
            rotation = rotation * Quaternion.Euler(motion.rotationOffset);
            transform.position = computer.EvaluatePosition(percent);
            transform.rotation = rotation;
        }
    }

    public class SplineProjector : SplineTracer
    {
        public bool autoProject = true;

        private void Update()
        {
            if (autoProject && computer != null)
            {
                result.percent = computer.Project(transform.position);
            }
        }
    }

    public class MeshGenerator : SplineUser
    {
        public enum UVMode
        {
            Clip,
            UniformClip
        }

        public bool flipFaces;
        public UVMode uvMode = UVMode.Clip;
    }

    // No mesh is built: the object's MeshColliders overlap what comes within `size` of the spline.
    [RequireComponent(typeof(MeshRenderer))]
    public class TubeGenerator : MeshGenerator
    {
        public int integrity = 12;
        // The tube's radius (Dreamteck's default 1: a rider who flies off can miss the road).
        public float size = 1f;

        private void Awake()
        {
            HookColliders();
        }

        // Also each frame, for MeshColliders added after the generator.
        private void Update()
        {
            HookColliders();
        }

        private void HookColliders()
        {
            foreach (MeshCollider collider in GetComponents<MeshCollider>())
            {
                collider.overlapTest = Overlaps;
            }
        }

        private bool Overlaps(Bounds bounds)
        {
            if (computer == null)
            {
                return false;
            }
            Vector3 nearest = computer.EvaluatePosition(computer.Project(bounds.center));
            return (bounds.center - nearest).magnitude < size + bounds.extents.magnitude;
        }
    }
}
