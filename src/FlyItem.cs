/*
 * Animates one dropped item in two phases. Fire places it in the world and starts FlyBox, which
 * bounces it on the grid height until its horizontal speed runs out. FlyBox then moves the item
 * into main-camera local space, swaps its shaders and layer, and sets timeToFly. LateUpdate does
 * nothing while timeToFly is zero; after that it shrinks the item and eases it toward
 * FlyManager.TARGET_ITEM, runs the arrival step once, and deactivates the item 0.3 seconds after
 * arrival. accItem is a static count shared by every item.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using EffectSys;
using ContainerSys;


public class FlyItem : Fly
{
    float spd_h;
    float spd_v;

    public Vector3 MAX_SIZE = new Vector3(1.5f, 1.5f, 1.5f);
    public Vector3 MIN_SIZE = new Vector3(0.5f, 0.6f, 0.5f);

    public float SPD_H = 3.0f;
    public float SPD_V = 4.0f;

    public float GRAVITY = -20.0f;
    public float REDUCE = -3.0f;

    Vector3 dir;
    FieldGrid grid;

    /// <summary>
    /// The count is capped at 99 by _arrival and reset to zero in FlyManager.Awake.
    /// </summary>
    public static int accItem = 0;

    /// <summary>
    /// Resetting timeToFly to zero keeps LateUpdate idle until FlyBox finishes its bounce phase.
    /// </summary>
    public void Fire(Vector3 pos, Vector3 euler)
    {
        grid = World.grid;

        timeToFly = 0.0f;
        arrival_event = false;

        transform.localPosition = pos;

        // With int arguments Random.Range(0, 2) returns 0 or 1, so the item goes 60 degrees left
        // or right with equal odds.
        if (UnityEngine.Random.Range(0, 2) == 0)
            euler.y -= 60.0f;
        else
            euler.y += 60.0f;

        dir = Quaternion.Euler(euler) * Vector3.forward;
        // Zeroing y and renormalizing keeps dir a horizontal unit vector even when euler carries
        // pitch.
        dir.y = 0.0f;
        dir.Normalize();

        transform.localEulerAngles = new Vector3(-90.0f, UnityEngine.Random.Range(0.0f, 360.0f), 0.0f);
        transform.localScale = MAX_SIZE;

        spd_h = SPD_H;
        spd_v = SPD_V;

        gameObject.SetActive(true);

        MeshRenderer[] renders = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer r in renders)
            r.material.shader = Shader.Find("DRARALIO/MobileNormalSpecular");

        renders = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer r in renders)
            r.enabled = true;

        StartCoroutine(FlyBox());
    }

    IEnumerator FlyBox()
    {
        bool quit = false;

        float sound = 1.1f;

        while (!quit)
        {
            Vector3 origin = transform.localPosition;

            origin += dir * spd_h * Time.deltaTime;
            origin.y += spd_v * Time.deltaTime;

            // The ground level for each step is the grid height at the new position plus a fixed
            // offset.
            float gr = grid.GetHeight(origin) + 0.2415f;
            
            if (origin.y < gr)
            {
                origin.y = gr;

                EffectSys.EffManager.single.Add("dustchest", transform);

                // The loop ends only on a ground contact after spd_h is exactly zero, which the
                // Mathf.Max clamp below guarantees. With the defaults, SPD_H 3 and REDUCE -3 give
                // about one second of sliding.
                if (spd_h == 0.0f)
                {
                    quit = true;
                }
                else
                {
                    // The bounce volume halves each time: 1.1 and then 0.55 play, but 0.275 fails
                    // the test, so at most two bounce sounds play.
                    if (sound > 0.5f)
                    {
                        ContainerSys.SoundContainer.single.Play("cung", sound, false);
                        sound *= 0.5f;
                    }

                    // Each bounce reverses the vertical speed and keeps 60 percent of it.
                    spd_v = -spd_v * 0.6f;
                }
            }

            transform.localPosition = origin;

            spd_h = Mathf.Max(0.0f, spd_h + REDUCE * Time.deltaTime);
            spd_v = spd_v + GRAVITY * Time.deltaTime;

            yield return null;
        }

        quit = false;

        MeshRenderer[] rs = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer r in rs)
        {
            r.material.shader = Shader.Find("DRARALIO/MobileSolid");
            r.material.SetColor("_Dark", new Color(0.1f, 0.2f, 0.8f));
        }
        
        // A nonzero timeToFly hands control from this coroutine to LateUpdate.
        timeToFly = Time.timeSinceLevelLoad;

        Any.ChangeLayer(transform, 9);

        // The position and rotation are rewritten relative to the main camera, and virtual_pos
        // keeps this start point for LateUpdate's lerp.
        transform.localPosition = Camera.main.transform.InverseTransformPoint(transform.localPosition);
        transform.localRotation = Quaternion.Inverse(Camera.main.transform.localRotation) * transform.localRotation;

        virtual_pos = transform.localPosition;

        Effect eff;
        
        eff = EffManager.single.Add("trailchest", transform);
        eff.custom_cam = FlyManager.cam.transform;
    }

    void LateUpdate()
    {
        if (timeToFly == 0.0f)
            return;

        float elapsed = Time.timeSinceLevelLoad - timeToFly;
        
        // t1 runs from 0 to 1 over arrival seconds, and 1 - cos gives an ease-in. p2 squares that,
        // so x and z lag behind y: at t1 0.5, p1 is about 0.293 and p2 is about 0.086.
        float t1 = Mathf.Min(1.0f, elapsed / arrival);
        float p1 = 1.0f - Mathf.Cos(t1 * Mathf.PI * 0.5f);
        float p2 = p1 * p1;

        // The scale shrinks from MAX_SIZE to MIN_SIZE over the first half second, whatever the
        // value of arrival.
        float t2 = Mathf.Min(1.0f, elapsed / 0.5f);
        float p3 = 1.0f - Mathf.Cos(t2 * Mathf.PI * 0.5f);

        transform.localScale = Vector3.Lerp(MAX_SIZE, MIN_SIZE, p3);

        Vector3 target = FlyManager.TARGET_ITEM;

        // While PageBattleTitle.obj exists, the target is shifted 0.4 up and 0.8 right.
        if (PageBattleTitle.obj != null)
            target += Vector3.up * 0.4f + Vector3.right * 0.8f;

        Vector3 next = transform.localPosition;

        next.x = Mathf.Lerp(virtual_pos.x, target.x, p2);
        next.y = Mathf.Lerp(virtual_pos.y, target.y, p1);
        next.z = Mathf.Lerp(virtual_pos.z, target.z, p2);

        transform.localPosition = next;

        // _arrival runs only while arrival_event is false, once elapsed passes arrival.
        if (!arrival_event && elapsed > arrival)
            _arrival();

        if (elapsed > arrival + 0.3f)
            gameObject.SetActive(false);
    }

    protected override void _arrival()
    {
        // Saturating at 99 keeps the "00" text at two digits.
        accItem = Mathf.Min(99, accItem + 1);
        PagePlayDungeon.obj.txtItemAmount.text = accItem.ToString("00");

        Any3D.AddGUIEffect(PagePlayDungeon.obj.objGetItem.transform, "getitem", "getitem", 1.4f);

        // Only the renderers are hidden here, and LateUpdate deactivates the object itself 0.3
        // seconds later.
        MeshRenderer[] renders = GetComponentsInChildren<MeshRenderer>();

        foreach (MeshRenderer r in renders)
            r.enabled = false;
        
        base._arrival();
    }
}
