/*
 * Shows a timed marker over a parent rect. StartPing copies the parent's position and size, then
 * starts a coroutine. For 2.6 seconds of unscaled time, the coroutine animates two square rings
 * and flashes the tile highlight. It then destroys its own game object. Both rings share one size
 * curve, _set_round_size, with the outer ring running slightly ahead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GuildWarSkillPing : MonoBehaviour
{
    public Image imgRound;
    public Image imgRoundEx;
    public Image imgTile;
    Vector2 tile_size = Vector2.one;

    /// <summary>
    /// Ring edge lengths in UI units. A ring collapses from MAX_RING to MIN_RING, pulses up to its
    /// mid size, then shrinks to zero.
    /// </summary>
    static float MIN_RING = 30;
    static float MID_RING = 70;
    static float MAX_RING = 800;
    /// <summary>
    /// The outer ring is sampled 0.15 s later on the curve, so it reaches each phase before the
    /// inner ring and hits zero 0.15 s early.
    /// </summary>
    static float TIME_SHIFT_EX = 0.15f;
    
    public void StartPing(RectTransform parent, byte byPosX, byte byPosY)
    {
        // With no parent, nothing is sized or animated and the object is never self-destroyed.
        if (!parent)
        {
            return;
        }

        RectTransform rt = (RectTransform)transform;

        rt.anchoredPosition = parent.anchoredPosition;


        // Width and height follow the parent, so the tile highlight on a 40x60 parent comes out
        // 44 wide and 64 tall.
        tile_size.x = parent.rect.width;
        tile_size.y = parent.rect.height;

        StartCoroutine(_animate());
    }
    
    IEnumerator _animate()
    {
        float elapsed = 0;

        imgTile.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tile_size.x + 4);
        imgTile.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tile_size.y + 4);


        int count = 0;

        while (elapsed < 2.6f)
        {
            // Unscaled time keeps the ping running while the game is paused. The clamp makes the
            // last frame land exactly on 2.6, where the size curve yields 0.
            elapsed = Mathf.Min(2.6f, elapsed + Time.unscaledDeltaTime);

            _set_round_size(elapsed, imgRound.rectTransform, MID_RING);
            _set_round_size(elapsed + TIME_SHIFT_EX, imgRoundEx.rectTransform, MID_RING + 20);

            // Count runs 1, 2, 0, 1, …, so the tile flashes bright green, white, then dark green,
            // one colour per frame.
            count++;
            if (count > 2)
            {
                count = 0;
            }
            if (count == 0)
            {
                imgTile.color = new Color(0, 0.25f, 0, 1);
            }
            else if (count == 1)
            {
                imgTile.color = new Color(0, 1, 0, 1);
            }
            else if(count == 2)
            {
                imgTile.color = new Color(1, 1, 1, 1);
            }
            
            yield return null;
        }
        
        Destroy(gameObject);
        yield break;
    }

    void _set_round_size(float elapsed, RectTransform rt, float mid_ring)
    {
        float ring = 0;

        // Ease-out from 800 down to 30. At 0.2 s, x = sin(π/4) ≈ 0.707, giving a ring of about
        // 255.
        if (elapsed < 0.4f)
        {
            float x = elapsed / 0.4f;
            x = Mathf.Sin(x * Mathf.PI * 0.5f);
            ring = Mathf.Lerp(MAX_RING, MIN_RING, x);
        }
        else if (elapsed < 2.4f)
        {
            // x keeps growing past 1, so the cosine makes the ring pulse with a 0.8 s period. It
            // reaches mid_ring at 0.8, 1.6 and 2.4 s and is back at MIN_RING at 1.2 and 2.0 s.
            // Phase three therefore starts from mid_ring without a jump.
            float x = (elapsed - 0.4f) / 0.4f;
            x = 0.5f - Mathf.Cos(x * Mathf.PI) * 0.5f;
            ring = Mathf.Lerp(MIN_RING, mid_ring, x);
        }
        else if (elapsed < 2.6f)
        {
            // Ease-in to zero over the last 0.2 s. Any elapsed value of 2.6 or more leaves ring at
            // 0.
            float x = (elapsed - 2.4f) / 0.2f;
            x = 1.0f - Mathf.Cos(x * Mathf.PI * 0.5f);
            ring = Mathf.Lerp(mid_ring, 0, x);
        }

        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ring);
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ring);
    }
}
