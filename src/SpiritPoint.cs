using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A line of the spirit tree (PageSpiritList): from the spirit m_sID (its start point) back to its
/// parent m_sParentID; listPoint holds the polyline's corners once the page has laid it out.
/// </summary>
public class SpiritPoint
{
	public short m_sID = -1;
	public short m_sParentID = -1;
	public Vector2 startPoint;
	public List<Vector2> listPoint = new List<Vector2>();
}
