// Stand-in for Unity's physics and particles (Unity engine): Rigidbody, colliders, Physics.Raycast,
// RaycastHit and ParticleSystem keep their values; there is no simulation, so a ray hits nothing.
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public sealed class BoxCollider : Collider
    {
    }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic { get; set; }

        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
        }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            return false;
        }
    }

    public enum ParticleSystemShapeType
    {
        Sphere = 0,
        Cone = 4,
        Box = 5,
        Mesh = 6,
        MeshRenderer = 13
    }

    public sealed class ParticleSystem : Component
    {
        public ParticleSystem()
        {
            shape = new ShapeModule();
        }

        public ShapeModule shape { get; }

        public void Play(bool withChildren)
        {
        }

        public void Stop(bool withChildren)
        {
        }

        // A class here (a struct in Unity that writes through to the system), so that setting a member keeps it.
        public sealed class ShapeModule
        {
            public bool enabled { get; set; } = true;

            public ParticleSystemShapeType shapeType { get; set; } = ParticleSystemShapeType.Cone;

            public MeshRenderer meshRenderer { get; set; }
        }
    }
}
