/*
 * Animates an auto-mode toggle every frame on unscaled time, so it keeps moving while the game is
 * paused. SetAuto switches the shine and effect images, and Update treats shine.enabled as the
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleAuto : MonoBehaviour {
    const float yOn = 0f;
    const float yOff = 0f;

    public Image img;
    public Image shine;
    public Image effect;

    public RectTransform rt;

    void Update() {
        var anchoredPosition = rt.anchoredPosition;

        if (!shine.enabled) {
            if (anchoredPosition.y == yOff) return;

            anchoredPosition.y = Mathf.Max(0f, anchoredPosition.y - Time.unscaledDeltaTime * 200f);
        } else {
            elapsed += Time.unscaledDeltaTime * 0.5f;
            if (elapsed > 0.5f) elapsed -= 0.5f;
            effect.transform.eulerAngles = new Vector3(0f, 0f, 360f * elapsed);
            // elapsed advances 0.5 per second and wraps at 0.5, so sin(elapsed * 8π) runs two full
            // cycles per second and alpha swings between 0 and 1.
            float alpha = Mathf.Sin(elapsed * 8f * Mathf.PI) * 0.5f + 0.5f;
            shine.color = new Color(1f, 1f, 1f, alpha);

            if(anchoredPosition.y < 0f)
                anchoredPosition.y = Mathf.Min(0f, anchoredPosition.y + Time.unscaledDeltaTime * 200f);
        }

        rt.anchoredPosition = anchoredPosition;
    }

    float elapsed;

    public void SetAuto(bool bEnable) {
        shine.enabled = bEnable;
        effect.enabled = bEnable;
    }
}
