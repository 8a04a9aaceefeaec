/*
 * Plays a hammering animation for making an item, then shows the success and fail counts and the
 * reward slot. Awake builds a table of hammer frames and works out the total number of ticks the
 * progress gauge fills toward. SetInfo loads the counts and the reward into the hidden slot ahead
 * of time. Each UpdateFocus tick moves the hammer frames, the spark sprites and the gauge forward,
 * and frames shorten as hammering goes on. After the last cycle it starts the coroutine that
 * reveals the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;


public class PageAnimMakingItem : PageTiny
{
    /// <summary>
    /// One animation step: which hammer sprite to show and how many ticks it lasts before the speed
    /// factor is applied.
    /// </summary>
    class AnimFrameInfo
    {
        public int index;
        public float count;
        public AnimFrameInfo( int _indexTo, float _countTo )
        {
            index = _indexTo;
            count = _countTo;
        }
    }

    /// <summary>
    /// Base frame lengths in ticks: 6 for each lifting frame and 3 for each striking frame.
    /// </summary>
    const float HAMMERDOWN_COUNT = 3f;
    const float HAMMERUP_COUNT = 6f;

    const int SHOW_EFFECT_COUNT = 3;
    const int NUM_FRAME = 8;
    const int MAX_HAMMERING = 7;

    /// <summary>
    /// Holds the last enabled instance; OnDestroy clears it only if it still points to this one.
    /// </summary>
    public static PageAnimMakingItem obj;
    public Text textSuccess;
    public Text textFail;
    public Text textStat;

    public Image imgHammer;
    public Image imgSpark;

    public Sprite[] sprite_hammers;
    public Sprite[] sprite_sparks;
    public Sprite sprite_hammers_back;

    public RectTransform rtPanel;
    public RectTransform rtGauge;

    public GameObject objResultBlack;

    DynamicSlot slot;
    List<AnimFrameInfo> listAnimInfo = new List<AnimFrameInfo>();
    /// <summary>
    /// Starts at -1 so that the first advance shows spark sprite 0.
    /// </summary>
    short spark_idx = -1;
    int remain_hammering;
    int max_hammering;
    int frame;
    int max_frame;
    /// <summary>
    /// count holds the ticks spent in the current frame, total_count adds up the finished frames,
    /// and max_count is the total for the whole run, which is the gauge's full value.
    /// </summary>
    int count;
    int total_count;
    int max_count;
    int spark_counter;
    bool play_sound;
    bool show_effect;

    int success;
    int fail;

    void OnEnable()
    {
        obj = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (obj == this)
            obj = null;
    }

    protected override void Awake()
    {
        base.Awake();
        // The table has 8 lifting frames (sprites 0 to 7) followed by 7 striking frames (sprites 7
        // down to 1), so one cycle is 15 frames.
        for (int i = 0; i < NUM_FRAME; ++i)
        {
            AnimFrameInfo info = new AnimFrameInfo(i, HAMMERUP_COUNT);
            listAnimInfo.Add(info);
        }

        for (int i = MAX_HAMMERING; i > 0; --i)
        {
            AnimFrameInfo info = new AnimFrameInfo(i, HAMMERDOWN_COUNT);
            listAnimInfo.Add(info);
        }

        max_frame = listAnimInfo.Count;

        max_hammering = MAX_HAMMERING;
        remain_hammering = MAX_HAMMERING;
        // Uses the same per-frame threshold as UpdateFocus, with 7 down to 1 hammers left, so the
        // gauge ends exactly full. With 7 left the factor is 0.8, so a lifting frame is 4 ticks
        // and a striking frame is 2, which gives 8*4+7*2 = 46 ticks. The whole run is
        // 46+46+31+31+23+23+23 = 223.
        for(int i = 0; i < max_hammering; ++i)
        {
            for (int j = 0; j < listAnimInfo.Count; ++j )
            {
                int val = (int)(listAnimInfo[j].count * _get_decrease_val(max_hammering - i));
                // A frame never counts as less than one tick, because count is at least 1 when it
                // is compared.
                max_count += val > 1 ? val : 1;
            }
        }

        slot = Any.CHILD<DynamicSlot>(this, "Board/Panel/DynamicSlot");
        slot.SetBtnEnable(false);
        slot.gameObject.SetActive(false);
        textSuccess.text = string.Empty;
        textFail.text = string.Empty;
        textStat.text = "N O W  M A K I N G";
        objResultBlack.SetActive(false);
        rtGauge.SetSizeWithCurrentAnchors( RectTransform.Axis.Horizontal, 0f);
    }

    public void SetInfo(JClass.JDropInfo jResultDrop, int making_cnt, int success_cnt)
    {
        success = success_cnt;
        // The fail count is derived here; a making_cnt smaller than success_cnt gives a negative
        // value.
        fail = making_cnt - success_cnt;
        // 결과 세팅.
        List<JClass.JResultRandomBoxInfo> list = new List<JClass.JResultRandomBoxInfo>();
        Info.ArrangeItemList(ref list, jResultDrop, false);
        // Every reward entry is written to the same single slot. Reward types not listed in the
        // switch set no ID but still update showPiece and the tooltip.
        for (int i = 0; i < list.Count; ++i)
        {
            JClass.JResultRandomBoxInfo jInfo = list[i];
            JDict.ERandomBoxRewardType eType = (JDict.ERandomBoxRewardType)list[i].m_byRewardType;
            switch (eType)
            {
                case JDict.ERandomBoxRewardType.eItem:
                case JDict.ERandomBoxRewardType.eItemPiece:
                    {
                        slot.SetItemID(jInfo.m_sRewardID, jInfo.m_nCount);
                    }
                    break;

                case JDict.ERandomBoxRewardType.eUnit:
                case JDict.ERandomBoxRewardType.eUnitPiece:
                    {
                        slot.SetUnitID(jInfo.m_sRewardID, jInfo.m_nCount);
                    }
                    break;

                case JDict.ERandomBoxRewardType.eConsumeItem:
                    {
                        slot.SetConsumeItemID(jInfo.m_sRewardID, jInfo.m_nCount);
                    }
                    break;

                case JDict.ERandomBoxRewardType.eSpiritStone:
                    {
                        slot.SetSpiritStoneID(jInfo.m_sRewardID, jInfo.m_nCount);
                    }
                    break;
            }

            slot.showPiece = (eType == JDict.ERandomBoxRewardType.eUnitPiece || eType == JDict.ERandomBoxRewardType.eItemPiece);
            TooltipCreator.Add(slot);

            if (eType == JDict.ERandomBoxRewardType.eItem || eType == JDict.ERandomBoxRewardType.eItemPiece)
                slot.AddNeedItemAlarmIcon(jInfo.m_sRewardID, 40f);
        }
    }

    public override void UpdateFocus()
    {
        base.UpdateFocus();

        if (remain_hammering <= 0)
            return;

        // The GUI effect starts only once, when three hammer cycles remain.
        if (remain_hammering == SHOW_EFFECT_COUNT && !show_effect)
        {
            show_effect = true;
            Any3D.AddGUIEffect(this.transform, "makingitem");
        }

        ++count;
        // Frame length depends on how many hammers remain, so early cycles run slower. With 7 left
        // a lifting frame takes 4 ticks; with 1 left it takes 2.
        if (count >= (int)(listAnimInfo[frame].count * _get_decrease_val(remain_hammering)))
        {
            imgHammer.sprite = sprite_hammers[listAnimInfo[frame].index];
            ++frame;

            // Once per cycle, when frame reaches 7, the strike sound plays and the spark sequence
            // restarts.
            if (!play_sound && frame >= MAX_HAMMERING)
            {
                // 치는 소리.
                ContainerSys.SoundContainer.single.Play("armordef");
                play_sound = true;
                spark_idx = -1;
                imgSpark.gameObject.SetActive(true);
            }

            total_count += count;
            count = 0;
            // At the end of a cycle the frame and the sound flag are reset. After the last cycle
            // the result is shown, and later ticks return early.
            if (frame >= max_frame)
            {
                frame = 0;
                --remain_hammering;
                play_sound = false;
                if (remain_hammering <= 0)
                {
                    StartCoroutine( _show_result() );
                    return;
                }
            }
        }

        if (imgSpark.gameObject.activeSelf)
        {
            // spark_counter is never reset, so the first spark step after a restart can come
            // sooner than three ticks.
            if (spark_counter % 3 == 0)
            {
                ++spark_idx;
                if (sprite_sparks.Length <= spark_idx)
                {
                    imgSpark.gameObject.SetActive(false);
                }
                else
                {
                    imgSpark.sprite = sprite_sparks[(int)spark_idx];
                }
            }
            ++spark_counter;
        }

        // The gauge counts finished ticks plus the ticks in the current frame. Its width is the
        // parent's width minus the left inset taken twice.
        float fPercent = (float)(total_count + count) / (float)max_count;
        float _w = fPercent * (rtGauge.parent.GetComponent<RectTransform>().rect.width - (rtGauge.anchoredPosition.x * 2));
        rtGauge.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _w);
    }

    /// <summary>
    /// Speed factor from the number of hammers left, compared with max_hammering (7): 7 or 6 give
    /// 0.8, 5 or 4 give 0.6, and anything lower gives 0.4.
    /// </summary>
    float _get_decrease_val(int val)
    {
        if ((max_hammering - 1) <= val) return 0.8f;
        if ((max_hammering - 3) <= val) return 0.6f;
        if ((max_hammering - 5) <= val) return 0.4f;
        return 0.4f;
    }

    IEnumerator _show_result()
    {
        // A short pause keeps the last strike frame visible before the result replaces it.
        yield return new WaitForSeconds(0.2f);
        imgHammer.sprite = sprite_hammers_back;
        textStat.text = "C O M P L E T E";
        textSuccess.text = success.ToString() + " " + STR.Get("UI2163");
        textFail.text = fail.ToString() + " " + STR.Get("UI2164");
        slot.gameObject.SetActive(true);
        objResultBlack.SetActive(true);
    }

    bool _is_playing()
    {
        return remain_hammering > 0;
    }
}
