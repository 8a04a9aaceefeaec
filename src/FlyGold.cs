using UnityEngine;

/// <summary>
/// A gold piece that pops out of a dead enemy and flies to the gold counter of the dungeon page.
/// Fire starts it at center (main-camera space) carrying gold; on arrival the amount is added to
/// accGold and shown. lastTime spaces the coin sound.
/// </summary>
public class FlyGold : Fly
{
    public static float lastTime = 0.0f;
    public static int accGold = 0;

    static float SOUND_GAP = 0.08f;

    public Vector3 MAX_SIZE = new Vector3(1f, 1f, 1f);
    public Vector3 MIN_SIZE = new Vector3(0.4f, 0.4f, 0.4f);
    public float SPREAD = 1.0f;

    int gold;

    public void Fire(Vector3 center, int goldTo)
    {
        gold = goldTo;
        arrival_event = false;

        virtual_pos = center + new Vector3(UnityEngine.Random.Range(-SPREAD, SPREAD), UnityEngine.Random.Range(0.0f, SPREAD), 0.0f);
        transform.localPosition = virtual_pos;
        transform.localScale = MAX_SIZE;

        gameObject.SetActive(true);
        timeToFly = Time.timeSinceLevelLoad;
    }

    void LateUpdate()
    {
        if (timeToFly == 0.0f)
            return;

        float elapsed = Time.timeSinceLevelLoad - timeToFly;
        float t = Mathf.Min(1.0f, elapsed / arrival);
        float p = 1.0f - Mathf.Cos(t * Mathf.PI * 0.5f);

        transform.localPosition = Vector3.Lerp(virtual_pos, FlyManager.TARGET_GOLD, p);
        transform.localScale = Vector3.Lerp(MAX_SIZE, MIN_SIZE, p);

        if (!arrival_event && elapsed >= arrival)
            _arrival();
    }

    protected override void _arrival()
    {
        accGold += gold;
        if (PagePlayDungeon.obj)
            PagePlayDungeon.obj.txtGoldAmount.text = accGold.ToString();

        if (Time.timeSinceLevelLoad - lastTime > SOUND_GAP)
        {
            lastTime = Time.timeSinceLevelLoad;
            ContainerSys.SoundContainer.single.Play("coin", 1f, false);
        }

        base._arrival();
        timeToFly = 0.0f;
        gameObject.SetActive(false);
    }
}
