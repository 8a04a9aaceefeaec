/*
 * Keyframe animation driven by an external elapsed time. Each subclass keeps a typed key array,
 * registers it in Awake, and implements Set(elapsed). Set calls GetRate, which moves the shared
 * cursor last_idx to the segment containing elapsed and returns an eased fraction. Set then blends
 * key[last_idx] with the next key, so it must read last_idx only after GetRate. Keys must be in
 * ascending time order. The subclasses animate colour or alpha, fill amount, anchored position,
 * top and bottom text alpha, z rotation, scale, and a random shake.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public abstract class PageAni : MonoBehaviour
{
    public enum Alg
    {
        Linear,
        Faster,
        Slower,
        FasterSlower
    }

    /// <summary>
    /// A key's time is when its value is reached. The alg of the following key sets the easing of
    /// the segment that starts here, so the first key's alg is never used.
    /// </summary>
    public class Key
    {
        public float time;
        public Alg alg;

        /// <summary>
        /// timeLen is the gap to the next key, filled in by _register_key; the last key's gap stays
        /// 0.
        /// </summary>
        float timeLen;
        public float GetTimeLength() { return timeLen; }
        public void SetNextTime(float timeNext)
        {
            timeLen = timeNext - time;
        }
    }

    protected Key[] search_key;
    /// <summary>
    /// The cursor persists between calls, so increasing elapsed values continue searching from the
    /// previous segment instead of from the start.
    /// </summary>
    protected int last_idx;

    protected delegate float SpdRate(float rate);
    /// <summary>
    /// Indexed by (int)alg, so the order must match the Alg enum.
    /// </summary>
    protected SpdRate[] RATE = new SpdRate[4] {
        RateLinear, RateFaster, RateSlower, RateFasterSlower, };

    public string group_name = "unknwon";
    [HideInInspector]
    public float timeMax;
    public bool auto_deactivate = false;

    /// <summary>
    /// A null or empty array destroys the component, but Destroy takes effect later, so the
    /// subclass's Awake still finishes. Example: keys at 0, 0.5 and 2 give gaps of 0.5, 1.5 and 0,
    /// and timeMax is 2.
    /// </summary>
    protected void _register_key(Key[] keyTo)
    {
        search_key = keyTo;
        if(keyTo == null || keyTo.Length == 0)
        {
            Destroy(this);
            return;
        }
        for(int i = 0; i < search_key.Length - 1; i++)
        {
            search_key[i].SetNextTime(search_key[i+1].time);
        }
        timeMax = search_key[search_key.Length - 1].time;
    }

    /// <summary>
    /// The cursor steps back while elapsed is before the current key, and forward while elapsed has
    /// reached the next key. Before the first key, or at or after the last, rate stays 0 with
    /// Linear easing, so Set shows the first or last key's value. Example with keys 0, 0.5 and 2 at
    /// elapsed 1.25: last_idx becomes 1 and rate is (1.25 - 0.5) / 1.5 = 0.5. Keys with equal times
    /// are stepped past, so a zero gap is never divided by.
    /// </summary>
    protected float GetRate(float elapsed)
    {
        float rate = 0.0f;
        Alg alg = Alg.Linear;
        while(true)
        {
            float tKey = search_key[last_idx].time;
            if(elapsed < tKey)
            {
                if (last_idx == 0)
                {
                    break;
                }
                last_idx--;
                continue;
            }
            else if(last_idx == search_key.Length - 1)
            {
                break;
            }
            else if(elapsed < search_key[last_idx + 1].time)
            {
                rate = (elapsed - tKey) / search_key[last_idx].GetTimeLength();
                alg = search_key[last_idx + 1].alg;
                break;
            }
            else
            {
                last_idx++;
            }
        }

        return RATE[(int)alg](rate);
    }

    protected static float RateLinear(float rate)
    {
        return rate;
    }

    /// <summary>
    /// Ease-in: starts slowly, and 0.5 maps to about 0.293.
    /// </summary>
    protected static float RateFaster(float rate)
    {
        return 1f - Mathf.Cos(rate * Mathf.PI / 2f);
    }

    /// <summary>
    /// Ease-out: starts quickly, and 0.5 maps to about 0.707.
    /// </summary>
    protected static float RateSlower(float rate)
    {
        return Mathf.Sin(rate * Mathf.PI / 2f);
    }

    /// <summary>
    /// Ease-in-out: 0.25 maps to about 0.146 and 0.5 to 0.5.
    /// </summary>
    protected static float RateFasterSlower(float rate)
    {
        return 0.5f - Mathf.Cos(rate * Mathf.PI) * 0.5f;
    }

    /// <summary>
    /// Abstract so that every subclass registers its own key array on load.
    /// </summary>
    protected abstract void Awake();
    public abstract void Set(float elapsed);
}

public class PageAniColor : PageAni
{
    [System.Serializable]
    public class ColorKey : Key
    {
        public Color color = Color.white;
    }

    public ColorKey[] key;

    Text txt;
    Image img;
    CanvasGroup alpha;
 
    protected override void Awake()
    {
        _register_key(key);
        img = GetComponent<Image>();
        txt = GetComponent<Text>();
        alpha = GetComponent<CanvasGroup>();
    }

    public override void Set(float elapsed)
    {
        float rate = GetRate(elapsed);

        Color color = key[last_idx].color;
        // On the last key there is no next key, so its colour is held.
        if(last_idx < key.Length - 1)
        {
            color = color * (1.0f - rate) + key[last_idx + 1].color * rate;
        }

        // Only one target is written, in this order: CanvasGroup (alpha only), then Image, then
        // Text.
        if(alpha)
        {
            alpha.alpha = color.a;
        }
        else if (img)
        {
            img.color = color;
        }
        else if(txt)
        {
            txt.color = color;
        }
    }
}

public class PageAniFill : PageAni
{
    [System.Serializable]
    public class FillKey : Key
    {
        public float fill;
    }

    public FillKey[] key;

    Image img;
 
    protected override void Awake()
    {
        _register_key(key);
        img = GetComponent<Image>();
    }

    public override void Set(float elapsed)
    {
        float rate = GetRate(elapsed);

        float fill = key[last_idx].fill;
        if(last_idx < key.Length - 1)
        {
            fill = fill * (1f - rate) + key[last_idx + 1].fill * rate;
        }

        // Needs an Image on the same object, since img is used without a check.
        img.fillAmount = fill;
    }
}

public class PageAniPos : PageAni
{
    [System.Serializable]
    public class PosKey : Key
    {
        public Vector2 pos;
    }

    public PosKey[] key;

    protected override void Awake()
    {
        _register_key(key);
    }

    public override void Set(float elapsed)
    {
        float rate = GetRate(elapsed);

        Vector2 pos = key[last_idx].pos;
        if(last_idx < key.Length - 1)
        {
            pos = pos * (1f - rate) + key[last_idx + 1].pos * rate;
        }

        // The cast requires a RectTransform, and the value is written as anchoredPosition.
        RectTransform rt = (RectTransform)transform;
        rt.anchoredPosition = new Vector2(pos.x, pos.y);
    }
}

public class PageAniDoubleAlpha : PageAni
{
    [System.Serializable]
    public class DoubleAlphaKey : Key
    {
        public float alpha = 1f;
        public float alpha_bottom = 1f;
    }

    public DoubleAlphaKey[] key;

    TextGradient txt;

    protected override void Awake()
    {
        _register_key(key);
        txt = GetComponent<TextGradient>();
    }

    public override void Set(float elapsed)
    {
        float rate = GetRate(elapsed);

        float alpha = key[last_idx].alpha;
        float alpha_bottom = key[last_idx].alpha_bottom;
        if(last_idx < key.Length - 1)
        {
            alpha = Mathf.Lerp(alpha, key[last_idx + 1].alpha, rate);
            alpha_bottom = Mathf.Lerp(alpha_bottom, key[last_idx + 1].alpha_bottom, rate);            
        }

        // Only the alpha values change; the RGB of the top colour and of m_BottomColor are kept.
        if(txt)
        {
            Color c = txt.color ;
            c.a = alpha;
            txt.color = c;

            c = txt.m_BottomColor;
            c.a = alpha_bottom;
            txt.m_BottomColor = c;
        }
    }
}

public class PageAniRot : PageAni
{
    [System.Serializable]
    public class RotKey : Key
    {
        public float angle;
    }

    public RotKey[] key;

    protected override void Awake()
    {
        _register_key(key);
    }

    public override void Set(float elapsed)
    {
        float rate = GetRate(elapsed);

        float angle = key[last_idx].angle;
        if(last_idx < key.Length - 1)
        {
            angle = angle * (1f - rate) + key[last_idx + 1].angle * rate;
        }

        // The angle is in degrees about z and replaces any existing local rotation.
        transform.localRotation = Quaternion.Euler(0f, 0f, angle);
    }
}

public class PageAniScale : PageAni
{
    [System.Serializable]
    public class ScaleKey : Key
    {
        public Vector2 scale;
    }

    public ScaleKey[] key;
 
    protected override void Awake()
    {
        _register_key(key);
    }

    public override void Set(float elapsed)
    {
        float rate = GetRate(elapsed);

        Vector2 scale = key[last_idx].scale;
        if(last_idx < key.Length - 1)
        {
            scale = scale * (1f - rate) + key[last_idx + 1].scale * rate;
        }

        // z scale is fixed at 1.
        transform.localScale = new Vector3(scale.x, scale.y, 1f);
    }
}

public class PageAniQuake : PageAni
{
    [System.Serializable]
    public class QuakeKey : Key
    {
        public float posNoise;
        public float scaleNoise;
    }

    public QuakeKey[] key;
 
    protected override void Awake()
    {
        _register_key(key);
    }

    /// <summary>
    /// Each call moves the current localPosition by posNoise in a random direction in the XY plane
    /// and multiplies the current localScale. The effects therefore build up from frame to frame
    /// instead of varying around a rest pose. For example, scaleNoise 0.1 multiplies the scale by a
    /// random factor between 0.9 and 1.1 on every call.
    /// </summary>
    public override void Set(float elapsed)
    {
        float rate = GetRate(elapsed);

        float posNoise = key[last_idx].posNoise;
        if(last_idx < key.Length - 1)
        {
            posNoise = posNoise * (1f - rate) + key[last_idx + 1].posNoise * rate;
        }

        if(posNoise > 0)
        {
            float angle = UnityEngine.Random.Range(0f, 360f);
            Vector3 dir = Quaternion.Euler(0f, 0f, angle) * Vector3.up * posNoise;

            transform.localPosition = transform.localPosition + dir;
        }

        float scaleNoise = key[last_idx].scaleNoise;
        if (last_idx < key.Length - 1)
        {
            scaleNoise = scaleNoise * (1f - rate) + key[last_idx + 1].scaleNoise * rate;
        }

        if (scaleNoise > 0)
        {
            float scale = UnityEngine.Random.Range(-scaleNoise, scaleNoise) + 1f;
            transform.localScale = transform.localScale * scale;
        }
    }
}
