/*
 * Wraps a season-ranking button for the guild page; its label depends on whether it was built for
 * the current or the previous season. A click asks PageGuildInfo to switch, passing the opposite
 * of that flag. Show slides the button down to a slot set by its index, and Hide slides it back
 * up.
 */
using UnityEngine;
using UnityEngine.UI;

public class JGuildRankSeason
{

	UnityEngine.UI.Text m_txtName;
	GameObject m_obj;
    bool cur_season = true;

	public JGuildRankSeason(GameObject _obj, bool _cur_season)
	{
        cur_season = _cur_season;
		m_obj = _obj;

		m_obj.GetComponent<Button>().onClick.AddListener(() => {

			_on_click();

		});

		
		m_txtName = m_obj.transform.CHILD<Text>("Text");
        m_txtName.text = cur_season ? STR.Get("UI1525") : STR.Get("UI1524");// "이번주 랭킹" : "지난주 랭킹";
	}


	void _on_click()
	{
        if (PageGuildInfo.obj) {
            PageGuildInfo.obj.ChangeSeasonRank(!cur_season);
        }
    }

	/// <summary>
	/// Inactive buttons are skipped. Each call adds a self-removing tween; idx 0 ends at y = -65
	/// and idx 2 at y = -195.
	/// </summary>
	public void Show(int idx)
	{
        if (!m_obj.activeSelf) {
            return;
        }

        TweenUIPosition twn = m_obj.AddComponent<TweenUIPosition>();
		twn.autoDestory = true;
        twn.Add(new TweenPoint(0, -65 * (idx + 1), 0.3f ));
		twn.algType = TweenUI.Alg.Slower;
		twn.BeginTween();
	}
	public void Hide()
	{
        if (!m_obj.activeSelf) {
            return;
        }

        TweenUIPosition twn = m_obj.AddComponent<TweenUIPosition>();
		twn.autoDestory = true;
        twn.Add(new TweenPoint(0, 0, 0.2f ));
		twn.algType = TweenUI.Alg.Faster;
		twn.BeginTween();
	}
}
