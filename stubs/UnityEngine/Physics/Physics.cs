// Stand-in for the Unity engine: UnityEngine.Physics (ray, line and sphere queries against the enabled colliders of active objects, with layer masks; the layer collision matrix; the per-frame step that moves rigidbodies and sends trigger and collision messages).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Ray and overlap queries walk Collider.CollectLive, filter by layer mask, reject on the
    /// collider's world box and then test its shape, sorting hits by distance so the nearest comes
    /// first. SimulateStep integrates the simulated rigidbodies and writes their new places parents
    /// first. It then pairs each live collider that has a rigidbody or is a CharacterController
    /// with the others, and compares the touching pairs with s_Contacts from the last step to queue
    /// Enter, Stay or Exit messages. It swaps in the new table and only then runs the queued
    /// messages.
    /// </summary>
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static Vector3 s_Gravity = new Vector3(0f, -9.81f, 0f);
        // s_IgnoredLayers[a] has bit b set when layers a and b don't collide.
        private static readonly int[] s_IgnoredLayers = new int[32];
        private static readonly HashSet<PairKey> s_IgnoredPairs = new HashSet<PairKey>();
        // The pairs that touched at the last step.
        private static Dictionary<PairKey, Contact> s_Contacts = new Dictionary<PairKey, Contact>();

        // ---- layers and pairs ----

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
                throw new System.ArgumentException("Layer numbers must be between 0 and 31.");
            if (ignore)
            {
                s_IgnoredLayers[layer1] |= 1 << layer2;
                s_IgnoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                s_IgnoredLayers[layer1] &= ~(1 << layer2);
                s_IgnoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31)
                return false;
            return (s_IgnoredLayers[layer1] & (1 << layer2)) != 0;
        }

        // ---- ray queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Nearest(origin, direction, distance, layerMask, 0f, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
        }

        // Every collider along the ray, nearest first.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = AllHits(origin, direction, distance, layerMask, 0f);
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(ray.origin, ray.direction, distance, layerMask);
        }

        // ---- overlap queries ----

        // The colliders that the sphere touches.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> found = new List<Collider>();
            foreach (Collider collider in Collider.CollectLive())
            {
                if (InMask(collider, layerMask) && collider.OverlapsSphere(position, radius))
                    found.Add(collider);
            }
            return found.ToArray();
        }

        // ---- query helpers ----

        private static bool InMask(Collider collider, int layerMask)
        {
            int layer = collider.gameObject.layer;
            return ((1 << layer) & layerMask) != 0;
        }

        private static bool Nearest(Vector3 origin, Vector3 direction, float distance, int layerMask, float radius, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            List<RaycastHit> hits = AllHits(origin, direction, distance, layerMask, radius);
            if (hits.Count == 0)
                return false;
            hitInfo = hits[0];
            return true;
        }

        // Hits on every live collider in the mask, nearest first. Triggers are hit too, as in Unity 4.
        private static List<RaycastHit> AllHits(Vector3 origin, Vector3 direction, float distance, int layerMask, float radius)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f || distance < 0f)
                return hits;
            Vector3 unit = direction.normalized;
            foreach (Collider collider in Collider.CollectLive())
            {
                if (!InMask(collider, layerMask))
                    continue;
                RaycastHit hit;
                if (CastAgainst(collider, origin, unit, distance, radius, out hit))
                    hits.Add(hit);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        // One collider against a ray (radius 0) or a swept sphere.
        private static bool CastAgainst(Collider collider, Vector3 origin, Vector3 unit, float distance, float radius, out RaycastHit hit)
        {
            hit = new RaycastHit();
            if (radius <= 0f)
            {
                if (!PhysicsGeometry.RayTouchesBox(origin, unit, collider.bounds, distance))
                    return false;
                return collider.RaycastShape(origin, unit, distance, out hit);
            }

            float t;
            Vector3 normal;
            SphereCollider sphere = collider as SphereCollider;
            if (sphere != null)
            {
                if (!PhysicsGeometry.RaySphere(origin, unit, sphere.WorldCenter, sphere.WorldRadius + radius, distance, out t, out normal))
                    return false;
            }
            else
            {
                // Plain: the sphere's centre against the collider's box grown by the radius.
                Bounds grown = collider.bounds;
                grown = new Bounds(grown.center, grown.size + Vector3.one * (2f * radius));
                if (!PhysicsGeometry.RayBox(origin, unit, grown, distance, out t, out normal))
                    return false;
            }
            // The point is set one radius back along the normal from where the grown box was
            // entered, so for colliders other than spheres it only approximates where Unity's
            // swept sphere would meet the real shape.
            hit = collider.MakeHit(origin + unit * t - normal * radius, normal, t);
            return true;
        }

        // The nearest solid collider that a moving body (a CharacterController, or a rigidbody's collider) runs into:
        // not a trigger, not its own, not on a layer its layer ignores, not a pair set to ignore each other.
        internal static bool CastForBody(Vector3 origin, Vector3 direction, float distance, Collider self, Rigidbody selfBody, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude < 1e-12f)
                return false;
            Vector3 unit = direction.normalized;
            int selfLayer = self.gameObject.layer;
            bool found = false;
            foreach (Collider collider in Collider.CollectLive())
            {
                if (collider == self || collider.isTrigger || collider.gameObject == self.gameObject)
                    continue;
                if (selfBody != null && collider.attachedRigidbody == selfBody)
                    continue;
                if (GetIgnoreLayerCollision(selfLayer, collider.gameObject.layer) || s_IgnoredPairs.Contains(new PairKey(self, collider)))
                    continue;
                RaycastHit hit;
                if (CastAgainst(collider, origin, unit, distance, 0f, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        // ---- the step ----

        // Called by the frame loop once a frame, after FixedUpdate: moves the rigidbodies, then sends
        // OnTriggerEnter/Stay/Exit(Collider) or OnCollisionEnter/Stay/Exit(Collision) for the pairs that start, keep or stop touching.
        internal static void SimulateStep(float deltaTime)
        {
            // Unity steps physics by the fixed timestep, possibly several times or not at all in a
            // frame, whereas here one step runs per call with the deltaTime it is given.
            if (deltaTime > 0f)
                MoveBodies(deltaTime);
            SendContactMessages();
        }

        private static void MoveBodies(float deltaTime)
        {
            List<Rigidbody> bodies = Rigidbody.CollectSimulated();
            if (bodies.Count == 0)
                return;
            // Work out every body's new place first, then set them parents first, so a body under a moving body isn't moved twice.
            Vector3[] positions = new Vector3[bodies.Count];
            Quaternion[] rotations = new Quaternion[bodies.Count];
            int[] depths = new int[bodies.Count];
            for (int i = 0; i < bodies.Count; i++)
            {
                s_StepStartVelocity[bodies[i]] = bodies[i].velocity;
                bodies[i].Integrate(deltaTime, s_Gravity, out positions[i], out rotations[i]);
                for (Transform parent = bodies[i].transform.parent; parent != null; parent = parent.parent)
                    depths[i]++;
            }
            int[] order = new int[bodies.Count];
            for (int i = 0; i < order.Length; i++)
                order[i] = i;
            System.Array.Sort(order, (a, b) => depths[a].CompareTo(depths[b]));
            foreach (int i in order)
            {
                Transform bodyTransform = bodies[i].transform;
                bodyTransform.position = positions[i];
                bodyTransform.rotation = rotations[i];
            }
        }

        // Each body's velocity as the step began (before contacts took speed off), for Collision.relativeVelocity.
        private static readonly Dictionary<Rigidbody, Vector3> s_StepStartVelocity = new Dictionary<Rigidbody, Vector3>();

        private static Vector3 VelocityOf(Collider collider)
        {
            Rigidbody body = collider.attachedRigidbody;
            if (body != null)
            {
                Vector3 velocity;
                if (s_StepStartVelocity.TryGetValue(body, out velocity))
                    return velocity;
                return body.velocity;
            }
            CharacterController controller = collider as CharacterController;
            return controller != null ? controller.velocity : Vector3.zero;
        }

        private static void SendContactMessages()
        {
            List<Collider> live = Collider.CollectLive();
            Bounds[] boxes = new Bounds[live.Count];
            bool[] dynamic = new bool[live.Count];
            Rigidbody[] bodies = new Rigidbody[live.Count];
            for (int i = 0; i < live.Count; i++)
            {
                boxes[i] = live[i].bounds;
                bodies[i] = live[i].attachedRigidbody;
                dynamic[i] = bodies[i] != null || live[i] is CharacterController;
            }

            // Only pairs with a moving part (a rigidbody or a CharacterController) raise messages, as in Unity.
            Dictionary<PairKey, Contact> touching = new Dictionary<PairKey, Contact>();
            for (int i = 0; i < live.Count; i++)
            {
                if (!dynamic[i])
                    continue;
                for (int j = 0; j < live.Count; j++)
                {
                    if (j == i || (dynamic[j] && j < i))
                        continue;
                    Collider a = live[i];
                    Collider b = live[j];
                    if (a.gameObject == b.gameObject || (bodies[i] != null && bodies[i] == bodies[j]))
                        continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer))
                        continue;
                    PairKey key = new PairKey(a, b);
                    if (s_IgnoredPairs.Contains(key))
                        continue;
                    if (!PhysicsGeometry.BoxesTouch(boxes[i], boxes[j], PhysicsGeometry.ContactOffset))
                        continue;
                    // Touching is judged from world boxes, each collider testing the other's box,
                    // rather than from the two shapes as in Unity, so round or slanted colliders
                    // can report contact where Unity's shapes would not yet touch.
                    if (!a.TouchesBox(boxes[j]) || !b.TouchesBox(boxes[i]))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger)
                    {
                        // Solid contacts are reported when a body that physics moves takes part.
                        bool movedA = bodies[i] != null && !bodies[i].isKinematic;
                        bool movedB = bodies[j] != null && !bodies[j].isKinematic;
                        if (!movedA && !movedB)
                            continue;
                    }
                    touching[key] = new Contact(key.First == a ? a : b, key.First == a ? b : a, trigger);
                }
            }

            // Collect the messages first: receivers may destroy objects while they run.
            List<System.Action> messages = new List<System.Action>();
            foreach (KeyValuePair<PairKey, Contact> entry in touching)
            {
                Contact contact = entry.Value;
                Contact previous;
                bool wasTouching = s_Contacts.TryGetValue(entry.Key, out previous) && previous.Trigger == contact.Trigger;
                if (s_Contacts.ContainsKey(entry.Key) && !wasTouching)
                    QueuePair(messages, previous, "Exit");
                QueuePair(messages, contact, wasTouching ? "Stay" : "Enter");
            }
            foreach (KeyValuePair<PairKey, Contact> entry in s_Contacts)
            {
                if (!touching.ContainsKey(entry.Key))
                    QueuePair(messages, entry.Value, "Exit");
            }
            s_Contacts = touching;
            s_StepStartVelocity.Clear();

            foreach (System.Action message in messages)
                message();
        }

        private static void QueuePair(List<System.Action> messages, Contact contact, string phase)
        {
            Collider a = contact.A;
            Collider b = contact.B;
            if (contact.Trigger)
            {
                messages.Add(() => SendTo(a, "OnTrigger" + phase, b));
                messages.Add(() => SendTo(b, "OnTrigger" + phase, a));
            }
            else
            {
                Collision forA = MakeCollision(a, b);
                Collision forB = MakeCollision(b, a);
                messages.Add(() => SendTo(a, "OnCollision" + phase, forA));
                messages.Add(() => SendTo(b, "OnCollision" + phase, forB));
            }
        }

        // The collision as `self` sees it: the other collider, their relative velocity, where they touch.
        private static Collision MakeCollision(Collider self, Collider other)
        {
            Collision collision = new Collision();
            collision.m_Collider = other;
            bool live = self != null && other != null;
            collision.m_Rigidbody = other != null ? other.attachedRigidbody : null;
            if (!live)
                return collision;
            collision.m_RelativeVelocity = VelocityOf(other) - VelocityOf(self);
            Vector3 point, normal;
            // This gives a single contact point, taken from the other collider against self's
            // world box, whereas Unity reports the points where the two shapes actually meet.
            other.ContactWithBox(self.bounds, out point, out normal);
            ContactPoint contactPoint = new ContactPoint();
            contactPoint.m_Point = point;
            contactPoint.m_Normal = normal;
            contactPoint.m_ThisCollider = self;
            contactPoint.m_OtherCollider = other;
            collision.m_Contacts = new ContactPoint[] { contactPoint };
            return collision;
        }

        // To the collider's object, and to its rigidbody's object when that is another one. Destroyed receivers are skipped.
        private static void SendTo(Collider receiver, string message, object argument)
        {
            if (receiver == null)
                return;
            GameObject target = receiver.gameObject;
            if (target != null)
                target.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (receiver == null)
                return;
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != target && body.gameObject != null)
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }

        // Two colliders in a fixed order (by instance id), for pair tables.
        private struct PairKey : System.IEquatable<PairKey>
        {
            public readonly Collider First;
            public readonly Collider Second;

            public PairKey(Collider one, Collider two)
            {
                if (one.GetInstanceID() <= two.GetInstanceID())
                {
                    First = one; Second = two;
                }
                else
                {
                    First = two; Second = one;
                }
            }

            public bool Equals(PairKey other)
            {
                return ReferenceEquals(First, other.First) && ReferenceEquals(Second, other.Second);
            }

            public override bool Equals(object obj)
            {
                return obj is PairKey && Equals((PairKey)obj);
            }

            public override int GetHashCode()
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(First) * 31 + System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Second);
            }
        }

        private sealed class Contact
        {
            public readonly Collider A;
            public readonly Collider B;
            public readonly bool Trigger;

            public Contact(Collider a, Collider b, bool trigger)
            {
                A = a; B = b; Trigger = trigger;
            }
        }
    }
}
