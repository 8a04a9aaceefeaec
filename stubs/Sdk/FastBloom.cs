// Stand-in for the FastBloom mobile image effect: holds its values, draws nothing.
using UnityEngine;

public class FastBloom : MonoBehaviour
{
	public float threshhold = 0.25f;
}
