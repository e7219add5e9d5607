// Stand-in for Unity's Rigidbody2D: a non-kinematic body moves by its velocity and gravity each frame; no collisions.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool isKinematic { get; set; }
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool fixedAngle { get; set; }
        public float mass { get; set; } = 1f;

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            if (isKinematic)
            {
                return;
            }
            float m = mass > 0f ? mass : 1f;
            velocity = velocity + force * (Time.deltaTime / m);
        }

        protected internal override void EngineFrame()
        {
            // A kinematic body still moves by its velocity; only gravity leaves it alone.
            float dt = Time.deltaTime;
            if (!isKinematic)
            {
                velocity = velocity + Physics2D.gravity * (gravityScale * dt);
            }
            Vector2 step = velocity * dt;
            transform.position = transform.position + new Vector3(step.x, step.y, 0f);
        }
    }
}
