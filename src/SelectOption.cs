/*
 * Turns a group of toggles into the selector for one game option. In Awake each instance registers
 * itself in a static table keyed by its inspector-set type and val. The static Select(t, v) uses
 * that table to turn on the matching toggle from outside. Start turns the toggle on when the
 * stored option already equals val. The instance Select runs only on the toggle that became on: it
 * repaints every SelectOption under the toggle's group, then hands the pair to ChangeOption, which
 * stores it and applies that option type's side effect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Toggle))]
public class SelectOption : MonoBehaviour
{
    Text text;
    Outline outline;
    Toggle toggle;

    public JOptionInfo.EOptionType type;
    public int val;

    /// <summary>
    /// Static, so it is shared by every instance. A later Awake with the same type and val
    /// overwrites the earlier entry, leaving one component per pair.
    /// </summary>
    private static Dictionary<JOptionInfo.EOptionType, Dictionary<int, SelectOption>> dicSelectOption = new Dictionary<JOptionInfo.EOptionType, Dictionary<int, SelectOption>>();

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        text = Any.CHILD<Text>(transform, "Text");
        outline = text.GetComponent<Outline>();
        if (!dicSelectOption.ContainsKey(type))
        {
            dicSelectOption.Add(type, new Dictionary<int, SelectOption>());
        }
        if (!dicSelectOption[type].ContainsKey(val))
        {
            dicSelectOption[type].Add(val, this);
        }
        else
        {
            dicSelectOption[type][val] = this;
        }
    }

    void OnDestroy()
    {
        // Drops this pair's entry so the static Select stops reaching a destroyed component.
        if (dicSelectOption.ContainsKey(type) && dicSelectOption[type].ContainsKey(val))
        {
            dicSelectOption[type].Remove(val);
        }
    }

    public static void Select(JOptionInfo.EOptionType t, int v)
    {
        if (dicSelectOption.ContainsKey(t) && dicSelectOption[t].ContainsKey(v))
        {
            // Unity's Toggle raises onValueChanged when isOn actually changes, so any listeners on
            // that toggle run as well.
            dicSelectOption[t][v].toggle.isOn = true;
        }
    }

    void Start()
    {
        int cur = Info.optionInfo.Get(type);
        if (cur == val)
        {
            toggle.isOn = true;
        }
    }

    public void Refresh()
    {
        // A selected option gets white text and an outline; an unselected one gets light grey
        // (0.8) and no outline.
        text.color = toggle.isOn ? Color.white : new Color(0.8f, 0.8f, 0.8f);
        outline.enabled = toggle.isOn;
    }

    void RefreshSibling()
    {
        // Needs toggle.group to be set. It collects every SelectOption below the group's object,
        // the calling one included.
        var sibligns = toggle.group.GetComponentsInChildren<SelectOption>();
        for (int i = 0; i < sibligns.Length; ++i)
        {
            sibligns[i].Refresh();
        }
    }

    public void Select()
    {
        // Within a toggle group, turning one option on turns another off, and both fire. This
        // guard lets only the option turned on do the work.
        if (!toggle.isOn) return;
        RefreshSibling();
        ChangeOption(type, val);        
    }

    public static void ChangeOption(JOptionInfo.EOptionType type, int val)
    {        
        // If Set returns false, none of the side effects below run.
        if (!Info.optionInfo.Set(type, val)) return;

        switch (type)
        {
            case JOptionInfo.EOptionType.Music: // 음악 설정
                {
                    // Only 1 resumes music; any other value stops it.
                    if (val == 1)
                    {
                        ContainerSys.MusicContainer.single.Recover();
                    }
                    else
                    {
                        ContainerSys.MusicContainer.single.Stop();
                    }
                }
                break;
            case JOptionInfo.EOptionType.Graphic: // 그래픽 품질 설정
                {
                    // The shadow setting runs opposite to val: val 0 gives 3 and val 2 gives 1.
                    Info.quality_shadow = 3 - val;
                    PageMgr.obj.RefreshQuality();
                }
                break;
            case JOptionInfo.EOptionType.PushAlarm: // 푸쉬 알림 설정
                {
                    PageMgr.Add("PopupWaiting");
                    // Only 1 enables push. Any other value disables it and also cancels scheduled
                    // local pushes.
                    VBPlugin.Obj.IgaEnablePushService(val == 1);
                    if (val != 1) LocalPush.CancelPush();
                }
                break;
            case JOptionInfo.EOptionType.PublicInfo: // 비공개/공개 설정
                // Cast to byte, so only values 0 to 255 pass through unchanged.
                FenviDex.JNetClient.Obj.AnotherUnitInfo_REQ((byte)val);
                break;
        }
    }
}
