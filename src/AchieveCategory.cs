/*
 * Holds one achievement category's toggle, label and alarm icon; SetCategory stores the name and
 * shows it on the label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

[System.Serializable]
public class AchieveCategory
{
    [NonSerialized]
	public string strName;
	public Toggle tgCategory;
	public Text textName;
	public AlarmIcon alaramIcon;

	public void SetCategory(string str)
	{
		strName = str;
		textName.text = str;
	}
}
