/*
 * Plays a one-shot UI animation: an emoticon sprite pops in, pauses, then flies from a start point
 * to an end point and vanishes. Create clones the prefab and calls Init, which stores each
 * endpoint's base size in the z of start and end and keeps the real depth in pos_z. The Start
 * coroutine then drives _set_size and _set_pos on unscaled time.
 */
using UnityEngine;
using System.Collections;

public class EmoticonFly : MonoBehaviour {
    [HideInInspector] public Vector3 		start;
    [HideInInspector] public Vector3 		end;
    [HideInInspector] public float 			pos_z;

    private static float   SIZE_S = 2.0f;
    private static float   SIZE_E = 1.2f;
    private static float   FIRST_SPD = 2.0f;
    private static float   REST_TIME = 1.0f;
    private static float   SECOND_SPD = 3.0f;
    /// <summary>
    /// There are three phases: a grow-in lasting 1/FIRST_SPD = 0.5 s, with alpha reaching 1 after
    /// 0.25 s, then a REST_TIME pause, then a flight of about 0.33 s. The final WaitForSeconds uses
    /// scaled time.
    /// </summary>
    IEnumerator Start() {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        ContainerSys.SoundContainer.single.Play("reward", 1.4f, false);
        float elapsed = 0f;
        while(elapsed < 1f) {
            elapsed += FIRST_SPD * Time.unscaledDeltaTime;
            _set_size(elapsed);
            cg.alpha = Mathf.Min(1f, elapsed * 2);
            yield return null;
        }

        elapsed = 0f;
        cg.alpha = 1f;
        while(elapsed < REST_TIME) {
            elapsed += Time.unscaledDeltaTime;
            yield return null;
        }

        elapsed = 0f;
        while(elapsed < 1f) {
            elapsed += SECOND_SPD * Time.unscaledDeltaTime;
            _set_pos(elapsed);
            // Adding 1 selects the second branch of _set_size, so the size changes in step with
            // the move.
            _set_size(elapsed + 1);
            yield return null;
        }
        cg.alpha = 0f;
        ContainerSys.SoundContainer.single.Play("flash", 1.4f, true);
        Any3D.AddGUIEffect(transform, "btnpressround", string.Empty, 1f);
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }

    /// <summary>
    /// If no sprite exists for the face, the object is destroyed. Otherwise the pose is applied at
    /// once so the first frame is correct.
    /// </summary>
    private void Init(Emoticon.FACE face, Vector3 posS, Vector3 posE, float sizeS, float sizeE) {
        Sprite spr = ContainerSys.TexContainer.single.GetSprite("EMT_" + face.ToString());
        if(spr == null) {
            Destroy(gameObject);
            return;
        }

        transform.localScale = Vector3.one;
        var txt = GetComponent<UnityEngine.UI.Image>();
        txt.sprite = spr;
        start = new Vector3(posS.x, posS.y, sizeS);
        end = new Vector3(posE.x, posE.y, sizeE);
        pos_z = posS.z;
        _set_pos(0f);
        _set_size(0f);
    }

    public static void Create(Emoticon.FACE face, Vector3 posS, Vector3 posE, float sizeS, float sizeE) {
        GameObject g1 = UIContainer.single.Get("EmoticonFly");
        GameObject g0 = (GameObject)GameObject.Instantiate(g1);
        g0.name = "EmoticonFly";
        g0.transform.SetParent(PageMgr.obj.transform);
        EmoticonFly obj = g0.GetComponent<EmoticonFly>();
        obj.Init(face, posS, posE, sizeS, sizeE);
    }

    /// <summary>
    /// Eases in: rate 0.5 gives 1 - cos(π/4) ≈ 0.29 of the way. z always stays at pos_z.
    /// </summary>
    void _set_pos(float rate) {
        float rateDec = 1f - Mathf.Cos(rate * Mathf.PI*0.5f);

        Vector3 pos = Vector3.Lerp(start, end, rateDec);
        pos.z = pos_z;
        transform.position = pos;
    }

    /// <summary>
    /// For rate 0 to 1 the size eases out from start.z*2 to start.z*1.2, so a sizeS of 100 goes
    /// from 200 to 120. For rate 1 to 2 it eases from start.z*1.2 to end.z*1.2, and the clamp pins
    /// the final frame.
    /// </summary>
    void _set_size(float rate) {
        rate = Mathf.Min(2f, rate);
        RectTransform rt = (RectTransform)transform;
        if(rate < 1f) {
            float rateDec = Mathf.Sin(rate * Mathf.PI*0.5f);
            float sz = Mathf.Lerp(start.z*SIZE_S, start.z*SIZE_E, rateDec);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sz);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sz);
            return;
        }

        rate -= 1f;
        float rd = 1f - Mathf.Cos(rate * Mathf.PI*0.5f);
        float sizeX = Mathf.Lerp(start.z*SIZE_E, end.z*SIZE_E, rd);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sizeX);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeX);
    }
}
