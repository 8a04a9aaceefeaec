/*
 * Runs the labyrinth play page on top of the touch-pad movement page. On start it shows the floor
 * name and plays music. It looks up the labyrinth record for the current floor and builds effect
 * icons from that record's positive effect IDs plus the floor's current buff list. While a
 * labyrinth battle is running it redirects one navigation command. When the page is destroyed it
 * adds the real time spent on it to a running log total.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class PagePlayMaze : PagePlayMoving
{
	public GameObject prefab_minimap;
	public GameObject prefab_reveal;

	List<short> m_fieldBuffs = new List<short>();
	List<MagicEffectElt> m_eltFieldBuffs = new List<MagicEffectElt>();

	Text m_textName;
	private Transform m_trBuffList;
	private Transform m_trEnemyBuffList;

	private JDict.JDictLabyrinthInfo m_infoLby;

	private float m_timestart_for_log;


	private static Dictionary<string, int> apd;

	//--------------

	public static PagePlayMaze obj;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		obj = this;
	}


	protected override void Awake ()
	{
		base.Awake ();

		Smart.BeginSearch(this);

		Smart.IN("ClipRU");
		m_trBuffList = Smart.CHILD("BuffList");
		m_textName = Smart.CHILD<Text>("FrameFieldName/FieldName");
		Smart.OUT();

		Smart.OUT();
	}

	protected override void Start ()
	{
        base.Start();

		m_textName.text = Info.GetLbyFloorName(Info.lbyFieldProg.m_sLbyID);

		ContainerSys.MusicContainer.single.Play("defcon");

		m_infoLby = Info.Labyrinth.GetLabyrinInfo(Info.lbyFieldProg.m_sLbyID );

		if( m_infoLby == null ){
			return;
		}

		// Only IDs above zero after the Int16 cast are kept, so zero or negative entries produce
		// no icon.
		if( (Int16)m_infoLby.m_sEnemyEffID > 0 ){
			m_fieldBuffs.Add( (Int16)m_infoLby.m_sEnemyEffID );
		}

		foreach( Int16 buff in m_infoLby.m_listFieldEffID ){
			if( buff > 0 ){
				m_fieldBuffs.Add( buff );
			}
		}

		RefreshUIBuffList();

		m_timestart_for_log = Time.realtimeSinceStartup;
	}



	public void RefreshUIBuffList()
	{
		// Icons are created only when the needed count exceeds the existing ones, so the icon list
		// only grows.
		int total_count = m_fieldBuffs.Count + Info.lbyFieldProg.m_listCurBuff.Count;

		for( int i = 0; i < total_count; i++ ){
			if( i >= m_eltFieldBuffs.Count ){
				_create_elt( i );
			}
		}

		// Icons are filled from the highest index down. Field buffs come first, then current
		// buffs. With 2 field buffs and 1 current buff, the field buffs take indices 2 and 1 and
		// the current buff takes index 0.
		int index = total_count-1;
		foreach( Int16 buff in m_fieldBuffs ){
			MagicEffectElt elt = m_eltFieldBuffs[ index ];
			
			elt.SetEffID( index, buff, (Byte)m_infoLby.m_sFieldLv, 1, 1.0f );
			index--;
		}

		foreach( Int16 buffid in Info.lbyFieldProg.m_listCurBuff ){

			JDict.JDictLbyBuffInfo buffinfo = Info.Labyrinth.GetLbyBuffInfo( buffid );
			if( buffinfo == null ){
				Debug.LogWarning("Invalid Labyrinth BuffID: "+buffid );
				continue;
			}
		
                
			MagicEffectElt elt = m_eltFieldBuffs [index];

			elt.SetEffID (index, (Int16)buffinfo.m_sMagicEffID, (Byte)m_infoLby.m_sFieldLv, 1, 1.0f);
			
			index--;
		}
    }

    private MagicEffectElt _create_elt(int idx)
    {
        // Each icon is 72x72 and sits 85 units further left per index, so index 0 is at x=0 and
        // index 2 at x=-170.
        GameObject obj = (GameObject)GameObject.Instantiate(UIContainer.single.Get("MagicEffectElt"));
        obj.name = "Buff_" + idx;
        var xf = (RectTransform)obj.transform;

        xf.SetParent(m_trBuffList);

        UtilSys.JUtil.InitTransform(xf);
        xf.sizeDelta = new Vector2(72, 72);

        xf.localPosition = new Vector3(-85 * idx, 0, 0);

        var elt = obj.GetComponent<MagicEffectElt>();

        // Icons are created in index order, so an icon's position in this list matches the idx in
        // its name.
        m_eltFieldBuffs.Add(elt);

        return elt;
    }

    public override void ExcuteCommand(string cmd)
    {
        // While the labyrinth battle has started, ">SelectZone" is passed to the base page as
        // ">GreatMazeField". Every other command passes through unchanged.
        if (Info.curLbyBattle.isStart)
        {
            switch (cmd)
            {
                case ">SelectZone":
                    cmd = ">GreatMazeField";
                    break;
            }
        }

        base.ExcuteCommand(cmd);
    }

    protected override void OnDestroy()
	{
        base.OnDestroy();
		
		// The static reference is cleared only if it still points here, so a newer enabled
		// instance is kept.
		if( obj == this ){
			obj = null;
		}
		
		Info.lbyPlayTime_for_log += (Time.realtimeSinceStartup - m_timestart_for_log);
	}



	public override void HideUI ()
	{
		base.HideUI ();

		// The base HideUI deactivates the pad. Reactivating it fully transparent keeps
		// UpdateMoving accepting touches, since that method stops when the pad is inactive.
		if( PageSystemOption.isOffUI )
		{
			// 배경 열리게
			trMoving.gameObject.AddComponent<CanvasGroup>().alpha = 0;
            trMoving.gameObject.SetActive(true);
			transform.FindChild("ClipRU").gameObject.SetActive( false );
		}



	}

}
