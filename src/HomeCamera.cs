/*
 * Drives the home-screen camera. Each frame it advances the orbit angle, updates the lightning,
 * and places the camera using GetCamState around the heroes' centre. Start spawns three heroes
 * under the HeroFront, HeroRight and HeroLeft anchors and takes their average position as that
 * centre. Lightning is scheduled at random intervals while the angle is between 90 and 300
 * degrees, and each strike flashes the main light and a cloned skybox.
 */
using UnityEngine;

public class HomeCamera : MonoBehaviour
{
    public float heightTar = 1.0f;

    public float dist = 2.0f;
    public float scrollX = -0.75f;

    public float angle = -15.0f;
    public float angleV = 0.0f;
    public float spdAngle = 6.0f;

    Vector3 cenHeroes = Vector3.zero;

    Transform trMode;

    public Vector3 book_cam_pos;

    Light main_light;
    float first_intensity = 0.5f;

    float timeToLT;
    float timeToCreateLT;

    bool soundLTHuge;

    float height_by_fov;

    Camera camera;

    void Awake()
    {
        main_light = GameObject.Find("Light").GetComponent<Light>();
        first_intensity = main_light.intensity;

        // Cloning the skybox material before tinting means later _Tint changes touch only this
        // copy, which RenderSettings now uses.
        Material skybox = new Material(RenderSettings.skybox.shader);
        skybox.CopyPropertiesFromMaterial(RenderSettings.skybox);
        skybox.SetColor("_Tint", new Color(0.396f, 0.396f, 0.396f));
        RenderSettings.skybox = skybox;

        for (int i = 0; i < 4; i++)
        {
            angleXBook[i] = UnityEngine.Random.Range(0.0f, Mathf.PI * 2);
            angleYBook[i] = UnityEngine.Random.Range(0.0f, Mathf.PI * 2);
        }

        camera = GetComponent<Camera>();
    }

    float[] angleXBook = new float[4];
    float[] angleYBook = new float[4];

    float fov_want = 70.0f;

    // 히어로 만들기 ---------------------------------------------------

    string[] name_char;
    float timeToWave;

    void Start()
    {
        // Character
        name_char = new string[3];

        name_char[0] = "Warrior";
        name_char[1] = "Blitzer";
        name_char[2] = "Fighter";

        _make_char();

        // WaveObj
        timeToWave = Time.unscaledTime;
    }

    // 카메라 적용 ------------------------------------------------------------

    void Update()
    {
        _update_lightning();
        _update_roll_input();

        float fov;
        Vector3 tar;
        Vector3 pos;

        GetCamState(out pos, out tar, out fov);

        transform.localPosition = pos;
        transform.LookAt(tar);

        camera.fieldOfView = fov;
    }

    // 파도 ------------------------------------------------------------

    float _get_wave_length()
    {
        // Returns a 6-second sine cycle shifted into the range 0 to 0.14; each wrap advances
        // timeToWave by one period.
        float delta = Time.unscaledTime - timeToWave;

        float t = delta / 6.0f;

        if (t > 1.0f)
        {
            t -= 1.0f;
            timeToWave += 6.0f;
        }

        return   (Mathf.Sin(t * Mathf.PI * 2) + 1.0f) * 0.07f;
    }

    // 카메라 -------------------------------------------------

    void GetCamState(out Vector3 pos, out Vector3 tar, out float fov)
    {
        fov = fov_want;

        // percent maps a fov of 16 to 70 onto 0 to 1. At the default 70, percentInv is 0, so
        // height equals heightTar and the target shifts by the full scrollX.
        float percent = (fov - 16.0f) / (70.0f - 16.0f);
        float percentInv = 1.0f - percent;

        // height_by_fov only ever rises, because each call keeps the larger of the old value and a
        // value that is never positive.
        height_by_fov = Mathf.Max(height_by_fov, -1.2f * percentInv);
        float height = heightTar + (height_by_fov + 0.6f) * percentInv;

        Quaternion q = Quaternion.Euler(0, angle, 0);

        tar = cenHeroes;
        tar = tar + q * new Vector3(scrollX * percent, 0.0f, 0.0f);
        tar.y += height;

        // The camera sits dist from the target, rotated by angle about Y, with angleV as the
        // elevation in radians.
        pos = tar + q * new Vector3(0, Mathf.Sin(angleV), Mathf.Cos(angleV)) * dist;
    }

    // 번개 -------------------------------------------------

    void _start_lightning()
    {
        // Strikes alternate between the huge and the tiny thunder sound.
        ContainerSys.SoundContainer.single.Play(soundLTHuge ? "thunderhuge" : "thundertiny", 2.0f);

        soundLTHuge = !soundLTHuge;

        timeToLT = Time.unscaledTime;
    }

    void _update_lightning()
    {
        // 만들기

        if (angle > 90.0f && angle < 300.0f)
        {
            // A delay of 0.8 to 6 seconds is drawn when no strike is pending, and leaving the
            // angle range cancels the pending strike.
            if (timeToCreateLT == 0.0f)
                timeToCreateLT = Time.unscaledTime + UnityEngine.Random.Range(0.8f, 6.0f);

            if (Time.unscaledTime > timeToCreateLT)
            {
                timeToCreateLT = 0.0f;
                this._start_lightning();
            }
        }
        else
        {
            timeToCreateLT = 0.0f;
        }

        // 보여주기

        if (timeToLT == 0.0f)
            return;

        float elapsed = Time.unscaledTime - timeToLT;
        float tLT = Mathf.Min(1.0f, elapsed / 0.5f);
        float tLT_Inv = 1.0f - tLT;

        // Over 0.5 seconds the light falls from 4 back to first_intensity and the tint from white
        // to 0.396 grey; at 0.25 seconds the intensity is 2 + 0.5 * first_intensity.
        main_light.intensity = tLT * first_intensity + tLT_Inv * 4.0f;

        float color = tLT * 0.396f + tLT_Inv * 1.0f;

        RenderSettings.skybox.SetColor("_Tint", new Color(color, color, color));

        // Clearing timeToLT ends the flash until the next strike.
        if (tLT == 1.0f)
            timeToLT = 0.0f;
    }

    // 각도 ---------------------------------------------

    void _update_roll_input()
    {
        // The angle grows at spdAngle degrees per unscaled second and is wrapped back into the
        // range 0 to 360.
        angle += spdAngle * Time.unscaledDeltaTime;

        if (angle > 360.0f)
            angle -= 360.0f;
        else if (angle < 0.0f)
            angle += 360.0f;
    }

    // 캐릭터 --------------------------------------------------------

    void _make_char()
    {
        if (name_char.Length == 0)
            return;

        string[] nameTr = new string[] {"Front", "Right", "Left"};

        Vector3 pos0 = Vector3.zero;

        for (int i = 0; i < name_char.Length; i++)
        {
            // Each hero is created under its anchor with a reset transform and a UnitBase using
            // the "lobby" animation. The centre is the average of the anchors' local positions,
            // and dist grows by the front hero's distance from that centre.
            Transform tr = GameObject.Find("Hero" + nameTr[i]).transform;
            GameObject obj = (GameObject)GameObject.Instantiate(UnitContainer.single.Get(name_char[i], 1, -1));
            obj.name = name_char[i];
            obj.transform.parent = tr;
            UtilSys.JUtil.InitTransform(obj.transform);

            UnitBase user = obj.AddComponent<UnitBase>();
            user.resUnit = name_char[i];
            user.custom_nor_ani = "lobby";

            cenHeroes += tr.localPosition;

            if (i == 0)
                pos0 = tr.localPosition;
        }

        cenHeroes /= name_char.Length;
        dist += Vector3.Distance(pos0, cenHeroes);
    }
}
