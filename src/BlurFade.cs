using UnityEngine;

/// <summary>Blur image effect of the story-book camera; the book pages animate blurSize.</summary>
public class BlurFade : MonoBehaviour
{
	public float blurSize = 0f;
}
