using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tower drawing on the tower page (PageTower.m_uiTowerBuilding): rtBottom is its base image,
/// whose height sets the floor spacing; SetFloor marks the current floor on the "Floor" label.
/// </summary>
public class TowerBuildingUI : MonoBehaviour
{
	public RectTransform rtBottom;
	public Text txtFloor;

	public void SetFloor(byte byFloor)
	{
		if (txtFloor != null)
			txtFloor.text = STR.Get("UI1416", byFloor.ToString());
	}
}
