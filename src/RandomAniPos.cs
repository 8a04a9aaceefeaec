/*
 * Starts the clip named "Ani" at a random time within its length, so copies play out of step.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class RandomAniPos : MonoBehaviour
{
    void Start()
    {
        Animation ani = GetComponent<Animation>();
        if (!ani)
            return;

        ani["Ani"].time = UnityEngine.Random.Range(0f, ani["Ani"].length);
    }
}
