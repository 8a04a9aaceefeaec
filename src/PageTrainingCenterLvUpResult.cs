/*
 * Shows the result of a training-center level-up as two side-by-side panels for the previous and
 * the new step. Awake walks the Board hierarchy once to find each side's icon, level text and
 * max-stat text, and gives both icons a masked material. SetResult first tells an open training
 * page that the level-up finished and plays an effect on the new icon frame. It then fills both
 * panels through _set and builds the description line from the max types they return.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageTrainingCenterLvUpResult : PageTiny {
	/// <summary>
	/// Groups one side's widgets so _set can fill the before and after panels the same way.
	/// </summary>
	private class ResultInfo {
		public Image imgIcon;
		public Text textLv;
		public Text textMaxStat;
	}
	
	public static PageTrainingCenterLvUpResult obj;
	void OnEnable(){ obj=this; }
	protected override void OnDestroy() {
		base.OnDestroy();
		if(obj==this) obj=null;
	}

	Text textAdd;
	Transform trAfterIconFrame;

	ResultInfo Before;
	ResultInfo After;
	protected override void Awake () {
		base.Awake();

		// Each IN is matched by an OUT, so the lookups between them are taken under Before, After
		// or Inner inside Board, and the final OUT leaves Board.
		Smart.BeginSearch(this);
		Smart.IN("Board");
		Before = new ResultInfo();
		After = new ResultInfo();
		Smart.IN("Before");
		Before.imgIcon = Smart.CHILD<Image>("Icon");
		Before.textLv = Smart.CHILD<Text>("Level");
		Smart.OUT();
		Smart.IN("After");
		After.imgIcon = Smart.CHILD<Image>("Icon");
		After.textLv = Smart.CHILD<Text>("Level");
		trAfterIconFrame = Smart.CHILD("Icon/Frame");
		Smart.OUT();
		Smart.IN("Inner");
		Before.textMaxStat = Smart.CHILD<Text>("Change/Before_Val");
		After.textMaxStat = Smart.CHILD<Text>("Change/After_Val");
		textAdd = Smart.CHILD<Text>("AddChangeDesc");
		Smart.OUT();
		Smart.OUT();

		// The mask is set from the texture the icon holds at Awake, before _set swaps in the
		// monster sprite.
		Before.imgIcon.material = new Material(Shader.Find("Custom/MaskedTexture"));
		Before.imgIcon.material.SetTexture("_Mask", Before.imgIcon.mainTexture);
		After.imgIcon.material = new Material(Shader.Find("Custom/MaskedTexture"));
		After.imgIcon.material.SetTexture("_Mask", After.imgIcon.mainTexture);
	}
	
	public void SetResult(byte byStep) {
		if(PageTraining.obj)
			PageTraining.obj.FinishLvUpCenterInfo();

		Any3D.AddGUIEffect(trAfterIconFrame, "LvUpSkill", "LvUp");

		// The before panel shows the previous step. Step 5 gives 4, while step 1 gives 0, which is
		// clamped back to 1, so both panels show step 1.
		byte byStepBef = (byte)(byStep - 1);
		if(byStepBef<1) byStepBef=1;

		byte byBefMaxType = _set(Before, byStepBef);
		byte byAftMaxType = _set(After, byStep);
		textAdd.text = STR.Get("UI1183"); // ExpCoin 흭득량 증가 
		
		// The second clause is added only when the new step's max type number is higher, for
		// example 2 before and 3 after; equal types leave just the base text.
		if (byBefMaxType < byAftMaxType) {
			textAdd.text += ", " + STR.Get("UI1184", Info.GetTrainingTypeName((JDict.ETrainingType)byAftMaxType)); // XXX 성장 포텐셜 상한치 증가
		}
	}

	/// <summary>
	/// Returns the step's max type, or 0 when the step has no training info, in which case the
	/// panel is left untouched. The icon is replaced only when the monster lookup also succeeds.
	/// </summary>
	private byte _set(ResultInfo result, byte byStep) {
		byte byMaxType = 0;
		JDict.JDictTrainingInfo jTInfo = Info.Training.GetTrainingInfo(byStep);
		if(jTInfo != null) {
			JDict.DictUnitInfo jUnit = Info.Unit.GetMonster(jTInfo.m_sMonID);
			if (jUnit != null) {
				result.imgIcon.sprite = ContainerSys.TexContainer.single.GetSprite(jUnit.m_strIcon);
			}
			result.textLv.text = STR.Get("UI0135", jTInfo.m_byStep.ToString());
			result.textMaxStat.text = jTInfo.m_sMaxStatVal.ToString();

			byMaxType = jTInfo.m_MaxType;
		}

		return byMaxType;
	}
}
