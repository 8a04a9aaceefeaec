/// <summary>
/// Lens flare of a field (FieldLight.flare): each member names a child of the camera's "Flare"
/// object (FieldFlare); Max means the field has none.
/// </summary>
public enum Flare
{
    Sun,
    Max,
}
