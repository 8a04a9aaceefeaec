using UnityEngine;

/// <summary>
/// A word shown at a hit point by PagePlay.AddWord (for example "immune"): it follows posWorld,
/// rises and fades out like a damage number.
/// </summary>
public class DamageWord : Damage
{
    [HideInInspector] public string word = string.Empty;

    protected override void Start()
    {
        base.Start();
        text.text = word;
    }
}
