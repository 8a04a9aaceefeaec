/*
 * Drives a unit HP bar by resizing m_imgHP. SetHPRate turns a health fraction into a fill target,
 * and the AnimateHP coroutine moves the bar's width toward it: rises move at a fixed speed, and
 * drops follow a cosine curve with a fading bright overlay. For raid bosses, SetRaidBoss splits HP
 * into m_multiply lines, with idxBase as the current line, so the bar shows only the part inside
 * that line and a base image beneath it marks the line below. The start of each animation is read
 * back from the bar's width, so that width must stay in step with hpGaugeWidth.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using JDict;
using JClass;

public class UIUnitHPFrame : MonoBehaviour {
	/// <summary>
	/// Width in pixels of a full bar, chosen by frame type. Normal frames use HP_GAUGE_WIDTH index
	/// 0 when main and index 1 otherwise, and every fill rate is a width divided by this value.
	/// </summary>
	private float	hpGaugeWidth {
		get {
			switch(frametype) {
			case EHPFrame.RaidBoss:		return PagePlayDungeon.HP_GAUGE_BOSS;
			case EHPFrame.RaidParty:	return PagePlayDungeon.HP_GAUGE_RAID_PARTY;
			default:
				return (m_mainFrame? PagePlayDungeon.HP_GAUGE_WIDTH[0] : PagePlayDungeon.HP_GAUGE_WIDTH[1]);
			}
		}
	}
	private long	m_nNetCharUID;
	private bool	m_mainFrame;
	public bool		mainFrame {
		set {m_mainFrame = value;}
	}
	public	long	netCharUID {
		get {return m_nNetCharUID;}
	}
	private EHPFrame	m_type;
	public EHPFrame		frametype {
		get {return m_type;}
		set {m_type = value;}
	}
	public Image 		m_imgHPBase;
	public Image		m_imgHP;
	public Image 		m_imgHPBright;
	public Image 		m_imgChar;
	
	public GUIMagicEffect	m_magicEffects;
	
	public Text			m_txtHP;
	public Text			m_txtLv;
	public Text			m_txtName;
	private Color colBaseFill;
	private Color colBaseEmpty;
	/// <summary>
	/// Zero-based index of the HP line now shown. With 10 lines at full HP it is 9, and the text
	/// shows "x 10".
	/// </summary>
	private int idxBase;
	private float m_rateHPToStart;
	private float m_rateHPToTarget;
	private float m_timeHPDropToStart;
	private bool m_onAnimatingHP;
	/// <summary>
	/// Number of HP lines the bar is split into; 1 means a plain bar, and every line step below is
	/// skipped.
	/// </summary>
	private int m_multiply = 1;

	public void SetUnit(JUnitInfo infoUnit, short sDBIdx) {
		// A negative DB index is replaced with the current world's index when a world exists.
		if(World.single && sDBIdx < 0) sDBIdx = World.single.DBIdx;
		SetPortrait((short)infoUnit.m_sUnitID, infoUnit.GetNetCharUID(sDBIdx));
	}
	public void SetPortrait(short sUnitID, long nNetCharUID) {
		m_nNetCharUID = nNetCharUID;

		var tmpUnitInfo = Info.Unit.GetUnit(sUnitID);
		if(tmpUnitInfo == null) {
			return;
		}
		m_imgChar.sprite = ContainerSys.TexContainer.single.GetSprite(tmpUnitInfo.m_strIcon + "_R");
	}
	public void SetRaidBoss(short unitID) {
		frametype = EHPFrame.RaidBoss;
		// 기본 10배.
		m_multiply = 10;
		// Starts on the top line, for example 9 of 10.
		int current = m_multiply - 1;
		if(World.single) {
			switch(World.single.m_eWorldType) {
			case World.Type.GuildRaid: {
				// 비율이 들어옴.
				var remainHP = PageSelectZone.curGuildRaidRemainHP;
				// 소수점 이하만 날림.
				var left = Mathf.CeilToInt(World.single.guildRaidHpLines * remainHP);
				// Example: with 10 lines and a remaining ratio of 0.35, Ceil(3.5) gives 4 lines
				// left, so the bar starts on line index 3.
				current = left - 1;
				m_multiply = World.single.guildRaidHpLines;
				break;
			}
			case World.Type.WorldRaid:
				m_multiply = 10000;
				current = m_multiply - 1;
				break;
			}
		}
		m_imgHP.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, PagePlayDungeon.HP_GAUGE_BOSS);
		if(m_imgHPBase) m_imgHPBase.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, PagePlayDungeon.HP_GAUGE_BOSS);
		var tmpInfo = Info.Unit.GetMonster(unitID);
		m_imgChar.sprite = ContainerSys.TexContainer.single.GetSprite(tmpInfo.m_strIcon + "_R");
		if(m_multiply > 1) {
			idxBase = current;
			if(m_imgHPBase) {
				m_imgHPBase.gameObject.SetActive(true);
				// The base image's own colour is kept as its full colour and the main bar's colour
				// as its empty colour; AnimateHP blends between the two.
				colBaseFill = m_imgHPBase.color;
				colBaseEmpty = m_imgHP.color;
			}
		}
		if(World.single != null && World.single.raidBoss != null) {
			if(m_magicEffects != null) m_magicEffects.owner = World.single.raidBoss;
		}
	}
	public void SetUser(short lv, string userNick) {
		if(m_txtLv != null) {   
			m_txtLv.text = STR.Get("UI0135", lv.ToString());
		}
		if(m_txtName != null) {
			m_txtName.text = userNick;
		}
	}
	public void RefreshBuff() {
	}
	public void SetHPRate(float rate, EPotEff effType = global::EPotEff.None) {
		float realRate = rate;
		if(m_multiply > 1) {
			// Example: with 10 lines, idxBase 3 and a rate of 0.35, (0.35 - 0.3) * 10 gives 0.5,
			// which is half of the fourth line. A result above 1 or below 0 means a line must be
			// crossed, and AnimateHP does that.
			rate = (rate - (float)idxBase / (float)m_multiply) * m_multiply;
		}
		// Only the start, target and start time are reset, so a coroutine that is already running
		// picks up the new target from the bar's current width.
		m_rateHPToStart = m_imgHP.rectTransform.sizeDelta.x / hpGaugeWidth;
		m_rateHPToTarget = rate;
		m_timeHPDropToStart = Time.unscaledTime;
		// While the resurrection page is shown, the bar jumps straight to the new size.
		if(PageRessurection.obj && PageRessurection.obj.gameObject.activeSelf) {
			SetHPSizeWithCurrentAnchor(rate);
		} else if(!m_onAnimatingHP && gameObject.activeSelf) {
			// With the UI turned off, the method returns here, so the text, portrait and effect
			// steps below are skipped too.
			if(PageSystemOption.isOffUI) {
				return;
			}
			StartCoroutine(AnimateHP());
		}
		if(m_txtHP != null) {
			string str = string.Empty;
			if(World.single && World.single.m_eWorldType == World.Type.WorldRaid) {
				str = "<size=60>" + STR.Get("UI1685") + "</size>";
			} else {
				if(idxBase > 0) {
					str = string.Concat("x ", (idxBase + 1).ToString());
				}
			}
			m_txtHP.text = str;
		}
		if(realRate <= 0) {
			// A rate of zero or less greys the portrait with a newly created material. A later
			// positive rate removes the material again.
			m_imgChar.material = new Material(Shader.Find("UI/Grey"));
			m_imgChar.color = Color.white;
		}
		// 다시 살아났으면..
		else if(m_imgChar.material != null) {
			m_imgChar.material = null;
			m_imgChar.color = Color.white;
		}
		// UI 밖에서 열심히 한다.
		if(effType != global::EPotEff.None && m_imgChar != null && gameObject.activeSelf) {
			switch(effType) {
			case global::EPotEff.DotDmg:
				Any3D.AddGUIQuake(gameObject, 16, 0);
				Any3D.AddGUIEffect(m_imgChar.transform.parent, "guibuffdot");
				break;
			case global::EPotEff.Heal:
				Any3D.AddGUIEffect(m_imgChar.transform.parent, "guibuffheal");
				break;
			}
		}
	}
	private IEnumerator AnimateHP() {
		m_onAnimatingHP = true;
		while(true) {
			if(m_rateHPToStart < m_rateHPToTarget) {
				float rate = m_imgHP.rectTransform.sizeDelta.x / hpGaugeWidth;
				// A rise moves at half a gauge width per unscaled second.
				rate = Mathf.MoveTowards(rate, m_rateHPToTarget, Time.unscaledDeltaTime * 0.5f);
				if(m_multiply > 1) {
					if(rate > 1.0f) {
						idxBase++;
						if(idxBase == 1 && m_imgHPBase) {
							m_imgHPBase.gameObject.SetActive(true);
						}
						rate--;
						m_rateHPToTarget--;
						m_rateHPToStart = 0;
					} 
					if(m_imgHPBase) {
						// The base image keeps its full colour while the fill is 0.5 or more, and
						// is halfway to the empty colour at a fill of 0.25.
						m_imgHPBase.color = Color.Lerp(colBaseEmpty, colBaseFill, Mathf.Min(1.0f, rate * 2.0f));
					}
				}
				SetHPSizeWithCurrentAnchor(rate);
				m_imgHPBright.enabled = false;
				// MoveTowards returns the target exactly when it arrives there, so this equality
				// test does end the loop.
				if(rate == m_rateHPToTarget) break;
			} else if(m_rateHPToStart > m_rateHPToTarget) {
				float elapsed = Time.unscaledTime - m_timeHPDropToStart;
				// 0에서 1이 되면 끝난 것.
				float rate = Mathf.Clamp(elapsed * 3, 0, 1);
				// 0에서 1로 1이 지났을 때 1이 되는 곡선.
				// cos(pi(x-1)/2)은 x=0 일 때 0이 되고 x=1 일 때 1이 되는 아름다운 식.
				float rateHP = Mathf.Cos(Mathf.PI*(rate-1)/2);
				float rateInvHP = 1 - rateHP;
				// The fill equals the start at rate 0 and the target at rate 1.
				float fill = m_rateHPToStart * rateInvHP + m_rateHPToTarget * rateHP;
				if(m_multiply > 1) {
					if(fill < 0) {
						idxBase--;
						if(idxBase == 0 && m_imgHPBase) {
							m_imgHPBase.gameObject.SetActive(false);
						}
						fill++;
						m_rateHPToTarget++;
						m_rateHPToStart = 1;
					} 
					if(m_imgHPBase) {
						m_imgHPBase.color = Color.Lerp(colBaseEmpty, colBaseFill, Mathf.Min(1.0f, fill * 2.0f));
					}
				}
				SetHPSizeWithCurrentAnchor(fill);
				m_imgHPBright.enabled = true;
				// The overlay's alpha goes from 1 at the start of the drop to 0 at its end.
				m_imgHPBright.color = new Color(1.0f, 1.0f, 1.0f, rateInvHP);
				if(rate >= 1.0f) break;
			} else break;
			yield return null;
		}
		m_onAnimatingHP = false;
		yield break;
	}
	private void OnDisable() {
		// Deactivation stops running coroutines, so the animation flag is cleared here.
		m_onAnimatingHP = false;
	}
	private void SetHPSizeWithCurrentAnchor(float rate) {
		// A negative rate is drawn as an empty bar.
		rate = Mathf.Max(0, rate);
		if(m_imgHP != null) {
			m_imgHP.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rate * hpGaugeWidth);
		}
	}
}
