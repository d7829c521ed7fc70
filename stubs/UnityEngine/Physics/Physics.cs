// Stand-in for Unity's physics engine (UnityEngine.Physics), written for this project: a plain one
// without contact response. Each fixed step moves the bodies by their forces, then finds the
// overlapping collider pairs and sends the trigger and collision messages; Raycast finds colliders.
// The one exception, so a crew can stand on a deck: a body with gravity rests on solid colliders below it (Rest).

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);
        private const float MaxAngularVelocity = 7;
        /// <summary>
        /// Gravity is fixed here. Unity exposes Physics.gravity, which has this default value and
        /// can be changed by scripts.
        /// </summary>
        private static readonly Vector3 Gravity = new Vector3(0, -9.81f, 0);

        // Collider pairs overlapping at the last step.
        private static readonly Dictionary<PairKey, Pair> pairs = new Dictionary<PairKey, Pair>();
        private static int stepCount;

        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            return Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, DefaultRaycastLayers);
        }

        // The nearest collider (triggers too) on the ray within the mask's layers; a collider the ray
        // starts in is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit();
            float len = direction.magnitude;
            if (len == 0)
            {
                return false;
            }
            Vector3 dir = direction * (1 / len);
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                float t = RayDistance(c.GetShape(), origin, dir);
                if (t >= 0 && t <= best)
                {
                    // Only the collider and point are filled in. Unity's RaycastHit also carries
                    // the distance, the surface normal and more.
                    best = t;
                    hit.collider = c;
                    hit.point = origin + dir * t;
                }
            }
            return hit.collider != null;
        }

        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Collider> colliders = LiveColliders(bodies);
            Rigidbody[] owners = new Rigidbody[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                owners[i] = BodyOf(colliders[i]);
                if (owners[i] != null && !colliders[i].isTrigger)
                {
                    AddBounds(owners[i], colliders[i].GetShape());
                }
            }
            foreach (Rigidbody rb in bodies)
            {
                Integrate(rb, dt);
            }

            Shape[] shapes = new Shape[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                shapes[i] = colliders[i].GetShape();
            }
            stepCount++;
            List<Pair> current = new List<Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                if (owners[i] is null)
                {
                    continue;
                }
                for (int j = 0; j < colliders.Count; j++)
                {
                    if ((!(owners[j] is null) && j <= i) || ReferenceEquals(owners[i], owners[j]))
                    {
                        continue;
                    }
                    Vector3 d = shapes[j].C - shapes[i].C;
                    float reach = shapes[i].R + shapes[j].R;
                    if (Vector3.Dot(d, d) > reach * reach || !Overlap(shapes[i], shapes[j]))
                    {
                        continue;
                    }
                    PairKey key = new PairKey(colliders[i], colliders[j]);
                    if (!pairs.TryGetValue(key, out Pair pair))
                    {
                        pair = new Pair { A = colliders[i], B = colliders[j], Trigger = colliders[i].isTrigger || colliders[j].isTrigger, New = true };
                        pairs.Add(key, pair);
                    }
                    bool same = ReferenceEquals(pair.A, colliders[i]);
                    pair.BodyA = same ? owners[i] : owners[j];
                    pair.BodyB = same ? owners[j] : owners[i];
                    pair.Seen = stepCount;
                    pair.Point = ContactAt(shapes[i], shapes[j]);
                    current.Add(pair);
                }
            }

            List<PairKey> ended = new List<PairKey>();
            foreach (KeyValuePair<PairKey, Pair> entry in pairs)
            {
                if (entry.Value.Seen != stepCount)
                {
                    ended.Add(entry.Key);
                }
            }
            foreach (Pair pair in current)
            {
                bool isNew = pair.New;
                pair.New = false;
                if (pair.Trigger)
                {
                    Send(pair, isNew ? "OnTriggerEnter" : "OnTriggerStay");
                }
                else if (isNew)
                {
                    // Solid pairs get only OnCollisionEnter, on the step they first overlap. Unity
                    // also sends OnCollisionStay while they stay in contact and OnCollisionExit
                    // when they part, and its solver pushes the bodies apart, which this stub does
                    // not.
                    Send(pair, "OnCollisionEnter");
                }
            }
            foreach (PairKey key in ended)
            {
                Pair pair = pairs[key];
                pairs.Remove(key);
                if (pair.Trigger)
                {
                    Send(pair, "OnTriggerExit");
                }
            }
            Rest(colliders, owners, shapes, dt);
        }

        // After the messages (so a falling ball still meets what it hits): a body with gravity whose
        // solid collider sank this step into a solid collider below it (not its own, nor one of a body it
        // carries) is lifted onto that surface and loses its downward velocity. The probe is a ray
        // straight down from the collider's centre, raised by the step's fall so a fast body is caught
        // too; no sideways push, no bounce, no friction.
        private static void Rest(List<Collider> colliders, Rigidbody[] owners, Shape[] shapes, float dt)
        {
            Vector3 down = new Vector3(0, -1, 0);
            Dictionary<Rigidbody, float> lifts = new Dictionary<Rigidbody, float>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Rigidbody rb = owners[i];
                if (rb is null || !rb.useGravity || rb.sleeping || colliders[i].isTrigger)
                {
                    continue;
                }
                Shape s = shapes[i];
                float fall = MathF.Max(0, -rb.velocity.y * dt);
                float below = s.Sphere ? s.R : MathF.Abs(s.X.y) * s.E.x + MathF.Abs(s.Y.y) * s.E.y + MathF.Abs(s.Z.y) * s.E.z;
                Vector3 origin = s.C - down * fall;
                for (int j = 0; j < colliders.Count; j++)
                {
                    if (colliders[j].isTrigger || ReferenceEquals(owners[j], rb) || Carries(rb, owners[j]))
                    {
                        continue;
                    }
                    float t = RayDistance(shapes[j], origin, down);
                    if (t >= 0 && t < fall + below)
                    {
                        lifts[rb] = MathF.Max(lifts.GetValueOrDefault(rb), fall + below - t);
                    }
                }
            }
            foreach (KeyValuePair<Rigidbody, float> lift in lifts)
            {
                Transform t = lift.Key.transform;
                t.position = t.position - down * lift.Value;
                Vector3 v = lift.Key.velocity;
                lift.Key.velocity = new Vector3(v.x, MathF.Max(v.y, 0), v.z);
            }
        }

        // Whether the other body is a child of the body (a ship does not stand on its own crew).
        private static bool Carries(Rigidbody rb, Rigidbody other)
        {
            for (Transform t = other is null ? null : other.transform.parentTransform; !(t is null); t = t.parentTransform)
            {
                if (ReferenceEquals(t, rb.transform))
                {
                    return true;
                }
            }
            return false;
        }

        private static void Integrate(Rigidbody rb, float dt)
        {
            if (rb.sleeping && rb.velocity == Vector3.zero)
            {
                rb.force = rb.impulse = rb.torque = rb.angularImpulse = Vector3.zero;
                return;
            }
            rb.sleeping = false;
            Transform t = rb.transform;
            Vector3 pos = t.position;
            Quaternion rot = t.rotation;
            float m = MathF.Max(rb.mass, 1e-7f);

            Vector3 v = rb.velocity + rb.force * (dt / m) + rb.impulse * (1 / m);
            if (rb.useGravity)
            {
                v = v + Gravity * dt;
            }
            v = v * (1 / (1 + rb.drag * dt));
            RigidbodyConstraints k = rb.constraints;
            // Only the X and Z position freezes act here, so FreezePositionY leaves the vertical
            // velocity and gravity in place. In Unity, FreezePositionY holds the body's Y position
            // too.
            v = new Vector3(Has(k, RigidbodyConstraints.FreezePositionX) ? 0 : v.x, v.y, Has(k, RigidbodyConstraints.FreezePositionZ) ? 0 : v.z);

            // Turning, in the body's frame: a box inertia from the extent of its solid colliders.
            Quaternion inv = Quaternion.Inverse(rot);
            Vector3 w = inv * rb.angularVelocity;
            Vector3 push = inv * (rb.torque * dt + rb.angularImpulse);
            // Inertia comes from one box spanning the body's solid colliders in its own frame, or
            // a unit cube when it has none. For example, mass 12 and size 1×2×3 give 13, 10 and 5
            // about X, Y and Z. Unity derives the inertia tensor from the actual collider shapes
            // unless a script sets it.
            Vector3 s = rb.hasBounds ? rb.boundsMax - rb.boundsMin : new Vector3(1, 1, 1);
            float floor = 1e-4f * m;
            w = w + new Vector3(push.x / MathF.Max(m * (s.y * s.y + s.z * s.z) / 12, floor), push.y / MathF.Max(m * (s.x * s.x + s.z * s.z) / 12, floor), push.z / MathF.Max(m * (s.x * s.x + s.y * s.y) / 12, floor));
            w = w * (1 / (1 + rb.angularDrag * dt));
            w = new Vector3(Has(k, RigidbodyConstraints.FreezeRotationX) ? 0 : w.x, Has(k, RigidbodyConstraints.FreezeRotationY) ? 0 : w.y, Has(k, RigidbodyConstraints.FreezeRotationZ) ? 0 : w.z);
            float speed = w.magnitude;
            if (speed > MaxAngularVelocity)
            {
                w = w * (MaxAngularVelocity / speed);
                speed = MaxAngularVelocity;
            }
            w = rot * w;

            rb.velocity = v;
            rb.angularVelocity = w;
            rb.force = rb.impulse = rb.torque = rb.angularImpulse = Vector3.zero;

            // Turn about the centre of mass, then move; a child body moves from where its parent took it.
            if (speed > 0)
            {
                float half = speed * dt / 2;
                Vector3 axis = w * (MathF.Sin(half) / speed);
                Quaternion dq = new Quaternion(axis.x, axis.y, axis.z, MathF.Cos(half));
                Vector3 com = WorldCenterOfMass(rb);
                pos = com + dq * (pos - com);
                t.rotation = (dq * rot).Normalized();
            }
            if (speed > 0 || v != Vector3.zero)
            {
                t.position = pos + v * dt;
            }
        }

        private static bool Has(RigidbodyConstraints k, RigidbodyConstraints flag)
        {
            return (k & flag) == flag;
        }

        private static void AddBounds(Rigidbody rb, Shape s)
        {
            Transform t = rb.transform;
            Vector3 pos = t.position;
            Quaternion rot = t.rotation;
            Quaternion inv = Quaternion.Inverse(rot);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = s.C + s.X * ((i & 1) == 0 ? -s.E.x : s.E.x) + s.Y * ((i & 2) == 0 ? -s.E.y : s.E.y) + s.Z * ((i & 4) == 0 ? -s.E.z : s.E.z);
                Vector3 p = inv * (corner - pos);
                if (!rb.hasBounds)
                {
                    rb.boundsMin = rb.boundsMax = p;
                    rb.hasBounds = true;
                }
                rb.boundsMin = new Vector3(MathF.Min(rb.boundsMin.x, p.x), MathF.Min(rb.boundsMin.y, p.y), MathF.Min(rb.boundsMin.z, p.z));
                rb.boundsMax = new Vector3(MathF.Max(rb.boundsMax.x, p.x), MathF.Max(rb.boundsMax.y, p.y), MathF.Max(rb.boundsMax.z, p.z));
            }
        }

        // Sends a pair's message to both colliders' objects and their bodies' objects, once each.
        private static void Send(Pair pair, string message)
        {
            bool collision = message == "OnCollisionEnter";
            Vector3 relative = Velocity(pair.BodyB) - Velocity(pair.BodyA);
            float ma = pair.BodyA != null ? pair.BodyA.mass : 0;
            float mb = pair.BodyB != null ? pair.BodyB.mass : 0;
            // Collision.impulse is estimated without a solver: the relative velocity times the
            // reduced mass. For example, masses 2 and 2 give a reduced mass of 1, so a closing
            // speed of 3 gives an impulse of magnitude 3. With one body missing or massless, the
            // other mass is used alone. Unity reports the impulse its solver applied to resolve
            // the contact.
            float reduced = ma > 0 && mb > 0 ? ma * mb / (ma + mb) : ma + mb;
            object toA = collision ? new Collision(pair.B, pair.BodyB, relative * reduced, pair.Point) : pair.B;
            object toB = collision ? new Collision(pair.A, pair.BodyA, relative * -reduced, pair.Point) : pair.A;
            SendSide(pair.A, pair.BodyA, message, toA);
            SendSide(pair.B, pair.BodyB, message, toB);
        }

        private static void SendSide(Collider c, Rigidbody body, string message, object arg)
        {
            GameObject own = c != null ? c.gameObject : null;
            if (own != null && own.activeInHierarchy)
            {
                Engine.Send(own, message, arg);
            }
            if (body != null && body.gameObject != null && body.gameObject.activeInHierarchy && !ReferenceEquals(body.gameObject, own))
            {
                Engine.Send(body.gameObject, message, arg);
            }
        }

        private static Vector3 Velocity(Rigidbody rb)
        {
            return rb != null ? rb.velocity : Vector3.zero;
        }

        // The colliders (and, when asked, the bodies) of the objects active in the scene.
        private static List<Collider> LiveColliders(List<Rigidbody> bodies = null)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.AllObjects)
            {
                if (go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        // Colliders here have no enabled flag, so every collider on an active
                        // object takes part. Unity leaves disabled colliders out of contacts and
                        // raycasts.
                        if (c is Collider collider)
                        {
                            list.Add(collider);
                        }
                        else if (c is Rigidbody rb && bodies != null)
                        {
                            rb.hasBounds = false;
                            bodies.Add(rb);
                        }
                    }
                }
            }
            return list;
        }

        // The nearest Rigidbody on the collider's object or above it.
        private static Rigidbody BodyOf(Collider c)
        {
            for (Transform t = c.transform; !(t is null); t = t.parentTransform)
            {
                Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                if (rb != null)
                {
                    return rb;
                }
            }
            return null;
        }

        internal static Vector3 WorldCenterOfMass(Rigidbody rb)
        {
            return rb.transform.position + rb.transform.rotation * rb.centerOfMass;
        }

        private static bool Overlap(Shape a, Shape b)
        {
            if (a.Sphere || b.Sphere)
            {
                Shape sphere = a.Sphere ? a : b;
                Shape other = a.Sphere ? b : a;
                Vector3 d = other.Closest(sphere.C) - sphere.C;
                return Vector3.Dot(d, d) <= sphere.R * sphere.R;
            }
            // Two oriented boxes: separating axes (the 3 + 3 face axes and the 9 edge crossings).
            float[,] r = new float[3, 3];
            float[,] abs = new float[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    r[i, j] = Vector3.Dot(a.Axis(i), b.Axis(j));
                    abs[i, j] = MathF.Abs(r[i, j]) + 1e-5f;
                }
            }
            Vector3 d3 = b.C - a.C;
            float[] t = { Vector3.Dot(d3, a.X), Vector3.Dot(d3, a.Y), Vector3.Dot(d3, a.Z) };
            for (int i = 0; i < 3; i++)
            {
                float rb = b.E.x * abs[i, 0] + b.E.y * abs[i, 1] + b.E.z * abs[i, 2];
                if (MathF.Abs(t[i]) > a.Extent(i) + rb)
                {
                    return false;
                }
            }
            for (int j = 0; j < 3; j++)
            {
                float ra = a.E.x * abs[0, j] + a.E.y * abs[1, j] + a.E.z * abs[2, j];
                if (MathF.Abs(t[0] * r[0, j] + t[1] * r[1, j] + t[2] * r[2, j]) > ra + b.Extent(j))
                {
                    return false;
                }
            }
            for (int i = 0; i < 3; i++)
            {
                int i1 = (i + 1) % 3, i2 = (i + 2) % 3;
                for (int j = 0; j < 3; j++)
                {
                    int j1 = (j + 1) % 3, j2 = (j + 2) % 3;
                    float ra = a.Extent(i1) * abs[i2, j] + a.Extent(i2) * abs[i1, j];
                    float rb = b.Extent(j1) * abs[i, j2] + b.Extent(j2) * abs[i, j1];
                    if (MathF.Abs(t[i2] * r[i1, j] - t[i1] * r[i2, j]) > ra + rb)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // A point on the contact: between the point of b nearest a's centre and the point of a nearest that.
        private static Vector3 ContactAt(Shape a, Shape b)
        {
            Vector3 p = b.Closest(a.C);
            return (p + a.Closest(p)) * 0.5f;
        }

        // Distance along the (unit) ray to the shape's surface, or -1 (also when the ray starts inside).
        private static float RayDistance(Shape s, Vector3 origin, Vector3 dir)
        {
            Vector3 m = origin - s.C;
            if (s.Sphere)
            {
                float b = Vector3.Dot(m, dir);
                float c = Vector3.Dot(m, m) - s.R * s.R;
                float disc = b * b - c;
                if (c < 0 || disc < 0 || b > 0)
                {
                    return -1;
                }
                return -b - MathF.Sqrt(disc);
            }
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.Dot(m, s.Axis(i)), d = Vector3.Dot(dir, s.Axis(i)), e = s.Extent(i);
                if (MathF.Abs(d) < 1e-8f)
                {
                    if (MathF.Abs(o) > e)
                    {
                        return -1;
                    }
                    continue;
                }
                float t1 = (-e - o) / d, t2 = (e - o) / d;
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }

        private sealed class Pair
        {
            public Collider A;
            public Collider B;
            public Rigidbody BodyA;
            public Rigidbody BodyB;
            public bool Trigger;
            public bool New;
            public int Seen;
            public Vector3 Point;
        }

        // Identifies a collider pair by reference, whichever order its colliders come in.
        private readonly struct PairKey : IEquatable<PairKey>
        {
            private readonly Collider a;
            private readonly Collider b;

            public PairKey(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(PairKey o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }

            public override bool Equals(object o)
            {
                return o is PairKey k && Equals(k);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }
    }
}
