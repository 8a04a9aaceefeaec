using UnityEngine;

/// <summary>
/// Lighting of a field scene, on the object that holds the field's main Light: background colour,
/// skybox material (null for none), lens flare, ambient light and the units' rim colour.
/// </summary>
public class FieldLight : MonoBehaviour
{
    public Color sky = Color.black;
    public Material use_sky_box;
    public Flare flare = Flare.Max;
    public Color ambient = Color.gray;
    public Color rim = Color.white;
}
