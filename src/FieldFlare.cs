/*
 * Places a flare overlay on the edge of the view, pointing toward a light point, while the camera
 * is within MAX_FROM_HOLE of a hole point. Activate chooses the flare child by enum name, marks
 * weak world types and measures the view frustum. Update relies on the cam that Activate sets.
 * Generate starts a flare by setting life and both points. When life has run out and the rest
 * delay ends, Update starts a new flare ahead of the main hero.
 */
using UnityEngine;

public class FieldFlare : MonoBehaviour
{
    public static FieldFlare obj;

    static float ALIVE = 2.0f;
    static float MAX_FROM_HOLE = 5.0f;
    /// <summary>
    /// When only a hole is given, the light point is placed this offset from it, that is (5, 0,
    /// -5).
    /// </summary>
    static Vector3 DEFAULT_GEN = new Vector3(MAX_FROM_HOLE, 0f, -MAX_FROM_HOLE);

    FieldCamera cam;
    GameObject objFlare;   // particle system
    bool weak;

    float life;
    float rest;
    Vector3 lightHole; // current hole position
    Vector3 lightGen; // light generated position

    Vector2 cam_rect = Vector2.zero;
    float edge_angle = 45.0f;

    void Awake()
    {
        obj = this;
    }

    void OnDestroy()
    {
        obj = null;
    }

    public void Activate(Flare f)
    {
        // Flare.Max means no flare.
        if (f == Flare.Max) return;

        if (!World.single || !World.cam)
        {
            Debug.LogError("Can not create flare");
            return;
        }
        cam = World.cam;
        switch (World.single.m_eWorldType)
        {
            case World.Type.Arena:
            case World.Type.Abyss:
            case World.Type.MineRob:
            case World.Type.PVP:
            case World.Type.TWR_Abyss:
            case World.Type.TWR_MineRob:
            case World.Type.TWR_Arena:
            case World.Type.Skirmish:
            case World.Type.LenusAI:
            case World.Type.EternityForest:
                weak = true;
                break;
            default:
                weak = false;
                break;
        }

        this.gameObject.SetActive(true);
        foreach (Transform t in transform)
        {
            // If several children share the name, the last one wins.
            if (t.name == f.ToString())
                objFlare = t.gameObject;
        }
        _make_cam_rect();
    }

    void _make_cam_rect()
    {
        // The tangent of half the FOV gives the half height of the view at distance 1, and the
        // aspect ratio gives the half width: 60 degrees at 16:9 gives y 0.577 and x 1.026.
        float half_rad = Camera.main.fieldOfView * Mathf.Deg2Rad * 0.5f;
        cam_rect.y = Mathf.Tan(half_rad);
        cam_rect.x = cam_rect.y * Camera.main.aspect;

        // Angle from screen up to the frame corner; 60 degree FOV at 16:9 gives tan 0.577 and
        // about 60.6 degrees.
        edge_angle = Mathf.Atan(cam_rect.x / cam_rect.y) * Mathf.Rad2Deg;
    }

    void Update()
    {
        if (life <= 0.0f)
        {
            // Unscaled time keeps the countdown running while the game is slowed or paused. If
            // Generate is refused, life stays at or below zero and this branch retries every
            // frame.
            rest -= Time.unscaledDeltaTime;
            if (rest <= 0.0f && World.mainHero)
            {
                Vector3 gen = cam.transform.localPosition + World.mainHero.transform.TransformDirection(Vector3.forward) * MAX_FROM_HOLE;
                Generate(gen);
            }
            return;
        }

        // factor reaches 1 at 5 units from the hole.
        float factor = Vector3.Distance(cam.transform.localPosition, lightHole) / MAX_FROM_HOLE;

        // check deactive
        if (objFlare.gameObject.activeSelf)
        {
            if (factor >= 1.0f)
                objFlare.SetActive(false);
        }
        else
        {
            if (factor < 1.0f)
                objFlare.SetActive(true);
            else
                life -= Time.unscaledDeltaTime;
        }

        if (objFlare.gameObject.activeSelf)
        {
            // While the flare is visible it keeps at least one second of life.
            life = Mathf.Max(1.0f, life);

            Vector3 u = cam.transform.TransformDirection(Vector3.up);
            Vector3 f = cam.transform.TransformDirection(Vector3.forward);
            Vector3 to_0 = lightGen - cam.transform.localPosition;
            float angle_f = Vector3.Dot(f, to_0);
            // Taking away the forward part leaves the direction to the light within the screen
            // plane.
            Vector3 to = to_0 - f * angle_f;

            float angle_u = Vector3.Angle(u, to);
            Vector3 pos = Vector3.zero;
            bool up = angle_u < edge_angle;
            bool down = angle_u > (180.0f - edge_angle);
            bool right = Vector3.Dot(Vector3.Cross(u, to), f) > 0.0f;

            float rad = angle_u * Mathf.Deg2Rad;
            pos.x = Mathf.Sin(rad);
            pos.y = Mathf.Cos(rad);

            if (up || down)
            {
                // This clamps the point onto the top or bottom edge. At 30 degrees the point (0.5,
                // 0.866) becomes x 0.333 and y 0.577.
                pos.x *= cam_rect.y / Mathf.Abs(pos.y);
                pos.y = up ? cam_rect.y : -cam_rect.y;
            }
            else
            {
                pos.y *= cam_rect.x / Mathf.Abs(pos.x);
                pos.x = cam_rect.x;
            }

            if (right)
                pos.x = -pos.x;

            float alpha = Mathf.Max(0.0f, 1.0f - factor); // 0 ~ 1
            // The sine eases the curve: factor 0.5 gives alpha 0.707.
            alpha = Mathf.Sin(alpha * Mathf.PI * 0.5f);
            // z runs from 0.5 up to 1.5, or up to 1.2 in weak worlds.
            pos.z = 0.5f + alpha * (weak ? 0.7f : 1.0f);
            if (alpha > 0.5f)
            {
                // alpha above 0.5 means factor below about 0.67. The next flare then waits 4
                // seconds after the camera was last this close, and the point is pushed outward by
                // up to 1.3.
                rest = 4.0f;

                float scale = 1.0f + (alpha - 0.5f) * 0.6f;
                pos.x *= scale;
                pos.y *= scale;
            }
            transform.localPosition = pos;
        }
    }

    public void Generate(Vector3 hole)
    {
        Generate(hole, hole + DEFAULT_GEN);
    }
    public void Generate(Vector3 hole, Vector3 gen)
    {
        // Below shadow quality 2 no flare starts.
        if (Info.quality_shadow < 2)
            return;

        life = ALIVE;
        lightHole = hole;
        lightGen = gen;
    }
}
