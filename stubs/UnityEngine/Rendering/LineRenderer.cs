// Part of the Unity engine stand-in: UnityEngine.LineRenderer (positions and widths held).
namespace UnityEngine
{
	public sealed class LineRenderer : Renderer
	{
		[SerializeField] Vector3[] m_Positions = new Vector3[0];
		[SerializeField] float m_StartWidth = 1f;
		[SerializeField] float m_EndWidth = 1f;
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] Color m_EndColor = Color.white;
		[SerializeField] bool m_UseWorldSpace = true;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set
			{
				Vector3[] p = new Vector3[System.Math.Max(0, value)];
				System.Array.Copy(m_Positions, p, System.Math.Min(p.Length, m_Positions.Length));
				m_Positions = p;
			}
		}
		public int numPositions { get { return positionCount; } set { positionCount = value; } }
		public void SetVertexCount(int count) { positionCount = count; }
		/// <summary>
		/// An index outside the held positions throws IndexOutOfRangeException in this stub, where
		/// Unity logs an error and leaves the line unchanged.
		/// </summary>
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetPositions(Vector3[] positions) { for (int i = 0; i < positions.Length && i < m_Positions.Length; i++) m_Positions[i] = positions[i]; }
		public int GetPositions(Vector3[] positions)
		{
			int n = System.Math.Min(positions.Length, m_Positions.Length);
			System.Array.Copy(m_Positions, positions, n);
			return n;
		}

		public float startWidth { get { return m_StartWidth; } set { m_StartWidth = value; } }
		public float endWidth { get { return m_EndWidth; } set { m_EndWidth = value; } }
		public void SetWidth(float start, float end) { m_StartWidth = start; m_EndWidth = end; }
		public Color startColor { get { return m_StartColor; } set { m_StartColor = value; } }
		public Color endColor { get { return m_EndColor; } set { m_EndColor = value; } }
		public void SetColors(Color start, Color end) { m_StartColor = start; m_EndColor = end; }
		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

	}
}
