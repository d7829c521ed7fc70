// Stand-in for Unity's Collision, ContactPoint and RaycastHit (UnityEngine physics), written for this
// project: what a contact or a ray gives to the scripts.

namespace UnityEngine
{
    public class Collision
    {
        private readonly ContactPoint contact;

        internal Collision(Collider other, Rigidbody otherBody, Vector3 impulse, Vector3 point)
        {
            collider = other;
            transform = otherBody != null ? otherBody.transform : other.transform;
            this.impulse = impulse;
            contact = new ContactPoint(point);
        }

        // The other side: its collider, and its body's transform (the collider's without a body).
        public Collider collider { get; }
        public Transform transform { get; }
        public GameObject gameObject
        {
            get { return transform.gameObject; }
        }
        public Vector3 impulse { get; }

        public ContactPoint GetContact(int index)
        {
            return contact;
        }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point)
        {
            this.point = point;
        }

        public Vector3 point { get; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }
}
