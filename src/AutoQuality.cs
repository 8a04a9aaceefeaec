/*
 * Watches an exponentially smoothed frame rate for 20 seconds of unscaled time from the first
 * Update. If PageMgr.obj then exists and the rate is under 40, it may lower the graphic option and
 * post a system message, and it stores the "AutoQuality" pref. After those 20 seconds the
 * component destroys itself whether or not PageMgr.obj exists.
 */
using UnityEngine;

public class AutoQuality : MonoBehaviour
{
    float deltaTime;
    float timeStartCheck;

    static float CHECK_TIME = 20f;

    void Awake()
    {
        Debug.Log( "Start Auto Quality.." );
    }

    void Update()
    {
        if( timeStartCheck == 0f )
            timeStartCheck = Time.unscaledTime;

        // Each frame moves the average 2% toward the new frame time, which gives a time constant
        // of about 50 frames. Early readings start from zero and run high: a first 0.016 s frame
        // gives 0.00032 s, or about 3125 fps.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.02f;
        float fps = 1f / deltaTime;
        float checkTime = Time.unscaledTime - timeStartCheck;
        if( checkTime > CHECK_TIME )
        {
            if( PageMgr.obj != null )
            {
                if( fps < 40f )
                {
                    // Below 20 fps the level is 0 and the option passed is 3. From 20 to 40 fps
                    // the level is 1 and the option is 2. The change is applied only when the
                    // level is below Info.quality_shadow, so the setting can only be lowered here.
                    int quality = fps < 20f ? 0 : 1;
                    if( quality < Info.quality_shadow )
                    {
                        SelectOption.ChangeOption( JOptionInfo.EOptionType.Graphic, 3 - quality );
                        string name = STR.Get( quality == 0 ? "UI0913" : "UI0914" );
                        PageMgr.AddSystemMessage( STR.Get( "UI0912", name ), string.Empty, string.Empty, string.Empty );
                    }
                }
                PlayerPrefs.SetInt( "AutoQuality", 1 );
            }
            Destroy( this );
        }
    }
}
