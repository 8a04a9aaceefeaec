using UnityEngine;

/// <summary>Blur image effect of a camera (PageChangeScene blurs the main camera while it fades). blurSize is the blur radius.</summary>
public class Blur : MonoBehaviour
{
	public float blurSize = 0f;
}
