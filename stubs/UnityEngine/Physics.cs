// A plain stand-in for the Unity engine: 2D physics with axis-aligned boxes.
namespace UnityEngine;

public abstract class Collider2D : Behaviour
{
    public bool isTrigger;
    internal abstract (Vector2 min, Vector2 max) Box { get; }
}

/// <summary>Axis-aligned: its size and offset are scaled by the transform, its rotation is not followed.</summary>
public class BoxCollider2D : Collider2D
{
    public Vector2 size = Vector2.one, offset;

    internal override (Vector2 min, Vector2 max) Box
    {
        get
        {
            Vector3 s = transform.lossyScale;
            Vector2 half = new Vector2(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y)) / 2;
            Vector2 center = (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
            return (center - half, center + half);
        }
    }
}

public enum ForceMode2D { Force, Impulse }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float mass = 1, gravityScale = 1;

    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
        velocity += force / mass * (mode == ForceMode2D.Impulse ? 1 : Engine.dt);
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public Vector2 point;
    public Transform transform => collider ? collider.transform : null;
    public static implicit operator bool(RaycastHit2D hit) => hit.collider;
}

public struct LayerMask
{
    /// <summary>
    /// Only the first three built-in layer names are known here, so names such as Water or UI give
    /// -1, unlike Unity, which gives their layer numbers.
    /// </summary>
    public static int NameToLayer(string layerName) => Array.IndexOf(new[] { "Default", "TransparentFX", "Ignore Raycast" }, layerName);
}

/// <summary>Queries skip the Ignore Raycast layer; a ray skips the colliders it starts inside.</summary>
public static class Physics2D
{
    public static Vector2 gravity = new(0, -9.81f);
    const float Friction = 0.4f;
    static HashSet<(Collider2D, Collider2D)> touching = new();

    static IEnumerable<Collider2D> Queried => Engine.All<Collider2D>().Where(c => c.gameObject.layer != 2);

    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Queried.Where(c =>
    {
        var (min, max) = c.Box;
        return (new Vector2(Math.Clamp(point.x, min.x, max.x), Math.Clamp(point.y, min.y, max.y)) - point).magnitude <= radius;
    }).ToArray();

    public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircleAll(point, radius).FirstOrDefault();

    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity)
    {
        Vector2 d = direction.normalized;
        var hit = new RaycastHit2D();
        foreach (var c in Queried)
        {
            var (min, max) = c.Box;
            if (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y) continue;
            float near = 0, far = distance;
            if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far))
            {
                distance = near;
                hit = new RaycastHit2D { collider = c, point = origin + d * near };
            }
        }
        return hit;
    }

    static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
    {
        if (Math.Abs(direction) < 1e-9f) return origin >= min && origin <= max;
        float a = (min - origin) / direction, b = (max - origin) / direction;
        near = Math.Max(near, Math.Min(a, b));
        far = Math.Min(far, Math.Max(a, b));
        return near <= far;
    }

    static bool Overlap((Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b) =>
        a.min.x < b.max.x - 1e-4f && b.min.x < a.max.x - 1e-4f && a.min.y < b.max.y - 1e-4f && b.min.y < a.max.y - 1e-4f;

    /// <summary>One physics step: bodies fall and move, stop at solids without a body, and triggers report new overlaps.</summary>
    internal static void Step()
    {
        var colliders = Engine.All<Collider2D>().ToList();
        // Dynamic bodies never stop or push one another in this stub, unlike Unity, where two
        // non-trigger colliders on bodies collide.
        var solids = colliders.Where(c => !c.isTrigger && c.GetComponent<Rigidbody2D>() == null).ToList();
        var bodies = Engine.All<Rigidbody2D>().ToList();
        foreach (var body in bodies)
        {
            body.velocity += gravity * body.gravityScale * Engine.dt;
            Move(body, 0, solids);
            Move(body, 1, solids);
        }
        var now = new HashSet<(Collider2D, Collider2D)>();
        foreach (var a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            foreach (var b in colliders)
                if (a.gameObject != b.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a.Box, b.Box) && !now.Contains((b, a)))
                    now.Add((a, b));
        // Only OnTriggerEnter2D is sent for new pairs, while Unity also sends stay, exit and
        // collision messages.
        foreach (var (a, b) in now.Where(p => !touching.Contains(p) && !touching.Contains((p.Item2, p.Item1))))
        {
            Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
            Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
        }
        touching = now;
    }

    static void Move(Rigidbody2D body, int axis, List<Collider2D> solids)
    {
        float step = (axis == 0 ? body.velocity.x : body.velocity.y) * Engine.dt;
        Transform t = body.transform;
        t.position += axis == 0 ? new Vector3(step, 0) : new Vector3(0, step);
        var own = body.GetComponent<Collider2D>();
        if (own == null || own.isTrigger) return;
        foreach (var solid in solids.Where(s => Overlap(own.Box, s.Box)))
        {
            var (min, max) = own.Box;
            var (solidMin, solidMax) = solid.Box;
            float back = axis == 0 ? (step > 0 ? solidMin.x - max.x : solidMax.x - min.x) : (step > 0 ? solidMin.y - max.y : solidMax.y - min.y);
            t.position += axis == 0 ? new Vector3(back, 0) : new Vector3(0, back);
            if (axis == 0) body.velocity.x = 0;
            else
            {
                // Resting on a solid slows sliding, as Unity's default friction does.
                if (step < 0) body.velocity.x -= Math.Sign(body.velocity.x) * Math.Min(Math.Abs(body.velocity.x), Friction * -gravity.y * body.gravityScale * Engine.dt);
                body.velocity.y = 0;
            }
        }
    }
}
