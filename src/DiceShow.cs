using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The dice roll of a dimension draw (PageDimension.objDice). PageDimension fills texReward with
/// up to 10 icon names and activates the object; the dice shows the icons one by one on its
/// "Reward0".."Reward9" images, then sets show_popup (PageDimension opens the reward list),
/// hides itself and gives the screen's input back.
/// </summary>
public class DiceShow : MonoBehaviour
{
	public static List<string> texReward = new List<string>();
	public static bool show_popup = false;

	const float ROLL_TIME = 1.0f;		// before the first icon
	const float ICON_TIME = 0.1f;		// between icons
	const float END_TIME = 0.5f;		// after the last icon

	float timeToStart;
	int shown;

	void OnEnable()
	{
		show_popup = false;
		shown = 0;
		timeToStart = Time.unscaledTime;

		for (int i = 0; i < 10; i++)
		{
			Transform tr = transform.FindChild("Reward" + i);
			if (tr != null)
				tr.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		float elapsed = Time.unscaledTime - timeToStart;

		while (shown < texReward.Count && elapsed >= ROLL_TIME + shown * ICON_TIME)
		{
			Transform tr = transform.FindChild("Reward" + shown);
			if (tr != null)
			{
				tr.gameObject.SetActive(true);
				Image img = tr.GetComponent<Image>();
				if (img != null)
					img.sprite = ContainerSys.TexContainer.single.GetSprite(texReward[shown]);
			}
			shown++;
		}

		if (shown < texReward.Count || elapsed < ROLL_TIME + texReward.Count * ICON_TIME + END_TIME)
			return;

		show_popup = true;
		gameObject.SetActive(false);
		if (PageDimension.obj != null)
			PageDimension.obj.RollbackGraphicRaycaster();
	}
}
