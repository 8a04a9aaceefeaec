using UnityEngine;

/// <summary>
/// Base of views that can stand in a slot of another size (DynamicSlot): resizeRate is the ratio
/// of the slot's size to the view's own, which the view applies to its parts when it resizes.
/// </summary>
public class SwapResizable : MonoBehaviour
{
	[HideInInspector] public float resizeRate = 1f;
}
