/*
 * Shows score results. Each UIScoreColumn renders one category's current score, an optional top
 * score and an indicator. PageScoreResult fills one column per category index, plus a total
 * column, from the current, top and max records.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIScoreColumn
{
    public Text txtHeader; 
    public Text txtTopScore;               
    public Text txtCurScore;               
    public Text txtIndicator;              
    public void SetText(int idx, JClass.JScoreInfo infoCur, JClass.JScoreInfo infoTop, JClass.JScoreInfo infoMax)
    {
        // Takes category idx from each record; note the argument order becomes current, max, top.
        this.SetText(infoCur.GetScore(idx), infoMax.GetScore(idx), infoTop.GetScore(idx));
    }
    public void SetHeader(int idx)
    {
        if (this.txtHeader == null) return;
        // Only indexes 0 to 4 have headers; any other index leaves the header text unchanged.
        switch(idx)
        {
            case 0: { this.txtHeader.text = STR.Get("UI1386"); } break;
            case 1: { this.txtHeader.text = STR.Get("UI1387"); } break;
            case 2: { this.txtHeader.text = STR.Get("UI1388"); } break;
            case 3: { this.txtHeader.text = STR.Get("UI1389"); } break;
            case 4: { this.txtHeader.text = STR.Get("UI1484"); } break;
        }
    }
    /// <summary>
    /// A topScore of -1, the default, means there is no top score. The top text is left as it is,
    /// and the indicator rates current against max instead.
    /// </summary>
    public void SetText(int curScore, int maxScore, int topScore = -1)
    {
        _SetText(curScore, maxScore, topScore);
    }
    private void _SetText(int curScore, int maxScore, int topScore)
    {
        if (txtTopScore != null && topScore >= 0)
        {
            txtTopScore.text = Info.GetScoreSTR(topScore, maxScore);
        }
        if (txtCurScore != null)
        {
            txtCurScore.text = Info.GetScoreSTR(curScore, maxScore);
        }
        if (txtIndicator != null)
        {
            txtIndicator.text = topScore >= 0 ? Info.GetScoreIndicator(curScore, topScore) : Info.GetScoreColorSTR(((float)curScore / (float)maxScore), string.Empty);
        }
    }
}
public class PageScoreResult : PageTiny
{
    public static PageScoreResult obj;
    public UIScoreColumn[] uiScores;
    public UIScoreColumn uiTotalScore;
    
    private void OnEnable()
    {
        obj = this;
    }
    
    protected override void  OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
        {
            obj = null;
        }
    }

    public PageScoreResult()
    {
    }

    public void  SetInfo(JClass.JScoreInfo infoCur, JClass.JScoreInfo infoTop, JClass.JScoreInfo infoMax)
    {
        // Column i gets category i and null entries are skipped, but uiTotalScore must be set.
        for (int i = 0; i < uiScores.Length; i++)
        {
            if (uiScores[i] == null) continue;
            uiScores[i].SetText(i, infoCur, infoTop, infoMax);
        }
        uiTotalScore.SetText(infoCur.m_nTotalScore, infoMax.m_nTotalScore, infoTop.m_nTotalScore);
    }
}
