/*
 * A Unity component that owns one DictMgrCommon and loads each of its Dict tables. Awake fills
 * dictToLoad in a fixed order, then loads either at once through Parse or frame by frame through
 * the ParseAync coroutine when the active scene is "Home". Dictionaries fetch their raw text from
 * the assigned TextAssets through GetData. Only the first instance survives: it persists across
 * scene loads and is reachable through single or DictMgr. On destruction an initialised instance
 * shuts down the network clients.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

using JDict;

namespace JDictSys
{
    // 클라이언트 처럼 UnityEngine 에 의존하는 DictMgr 의 wrapper 입니다
    public class DictMgrUnity : MonoBehaviour
    {
        /// <summary>
        /// Text sources searched by GetData; names are compared without regard to case.
        /// </summary>
        public TextAsset[] tas;
        /// <summary>
        /// Written only by ParseAync, rising from 0 toward 1 across all dictionaries; the
        /// synchronous path leaves it at 0.
        /// </summary>
        [HideInInspector]
        public float        progress;

        /// <summary>
        /// Set only by an instance that got through Awake as the singleton, so a duplicate
        /// destroyed in Awake never clears the network clients in OnDestroy.
        /// </summary>
        protected bool      m_bInit = false;
        private DictMgrCommon _data = new DictMgrCommon();
        /// <summary>
        /// Load order for both loading paths and the set checked by IsCompleteLoad.
        /// </summary>
        private List<Dict>  dictToLoad = new List<Dict>();

        // singleton
        public static DictMgrUnity single = null;

        /// <summary>
        /// Each Info property passes straight through to the matching DictMgrCommon member, so they
        /// are only useful once that dictionary reports full progress.
        /// </summary>
        public DictMgrCommon   Parent  { get { return _data;                    } }
        public DictStatic      InfoStatics { get { return _data.jDataStatics;   } }
        public DictAccount     InfoAccount { get { return _data.jDataAccount;   } }
        public DictSkill       InfoSkill   { get { return _data.jDataSkill;     } }
        public DictUnit        InfoUnit    { get { return _data.jDataUnit;      } }
        public DictDungeon     InfoDungeon { get { return _data.jDataDungeon;   } }
        public DictRandomBox   InfoRandomBox   { get { return _data.jDataRandomBox;   } }
        public DictGroupBox    InfoGroupBox    { get { return _data.jDataGroupBox;    } }
        public DictLabyrinth   InfoLabyrinth   { get { return _data.jDataLabyrinth;   } }
        public DictItem        InfoItem        { get { return _data.jDataItem;        } }
        public DictConsumeItem InfoConsumeItem { get { return _data.jDataConsumeItem; } }
        public DictArena       InfoArena       { get { return _data.jDataArena; } }
        public DictReward      InfoReward      { get { return _data.jDataReward; } }
        public DictGuild       InfoGuild       { get { return _data.jDataGuild; } }
        public DictAbyss       InfoAbyss       { get { return _data.jDataAbyss; } }
        public DictMine        InfoMine        { get { return _data.jDataMine; } }
        public DictMagicEffect InfoMagicEff    { get { return _data.jDataMagicEff; } }
        public DictQuest       InfoQuest       { get { return _data.jDataQuest; } }
        public DictAttend      InfoAttend      { get { return _data.jDataAttend; } }
        public DictShop        InfoShop        { get { return _data.jDataShop; } }
        public DictVIP         InfoVIP         { get { return _data.jDataVIP; } }
        public DictTalkBox     InfoTalkBox     { get { return _data.jDataTalkBox; } }
        public DictHelp        InfoHelp        { get { return _data.jDataHelp; } }
        public DictCharge      InfoCharge      { get { return _data.jDataCharge; } }
        public DictGoogleService InfoGoogleService { get { return _data.jDataGoogleService; } }
        public DictRaid        InfoRaid        { get { return _data.jDataRaid; } }
        public DictTraining    InfoTraining    { get { return _data.jDataTraining; } }
        public DictTranscend   InfoTranscend   { get { return _data.jDataTranscend; } }
        public DictCostume     InfoCostume     { get { return _data.jDataCostume; } }
        public DictTower       InfoTower       { get { return _data.jDataTower; } }
        public DictLuckyEvent  InfoLuckyEvent  { get { return _data.jDataLuckyEvent; } }
        public DictRelationShip  InfoRelationShip  { get { return _data.jDataRelationShip; } }
        public DictLettiArena    InfoLettiArena    { get { return _data.jDataLettiArena; } }
        public DictSpirit        InfoSpirit        { get { return _data.jDataSpirit; } }
        public DictAchieve       InfoAchieve       { get { return _data.jDataAchieve; } }
        public DictHeltantDef    InfoHeltantDef    { get { return _data.jDataHeltantDef; } }
        public DictRanking       InfoRanking       { get { return _data.jDataRanking; } }
        public DictEternityForest  InfoEternityForest  { get { return _data.jDataEternityForest; } }
        public DictMaking          InfoMaking          { get { return _data.jDataMaking; } }
        public DictTodayHeroBuff   InfoTodayHeroBuff   { get { return _data.jDataTodayHeroBuff; } }

        void Awake()
        {
            // A second instance removes its own GameObject and returns before loading anything;
            // m_bInit stays false, so its OnDestroy leaves the network clients alone.
            if(single)
            {
                Destroy(gameObject);
                return;
            }

            single  = this;
            // Keeps the loaded tables alive when scenes change; Awake is the only place loading
            // starts, so a reload would need a new instance.
            DontDestroyOnLoad(gameObject);

            // 공통 - ActionInfo 로딩
            ActionInfo.single.Read();

            // Dictionaries load in this order, one after another.
            dictToLoad.Add( _data.jDataStatics );
            dictToLoad.Add( _data.jDataAccount );
            dictToLoad.Add( _data.jDataSkill );
            dictToLoad.Add( _data.jDataUnit );
            dictToLoad.Add( _data.jDataDungeon );
            dictToLoad.Add( _data.jDataRandomBox );
            dictToLoad.Add( _data.jDataGroupBox );
            dictToLoad.Add( _data.jDataLabyrinth );
            dictToLoad.Add( _data.jDataItem );
            dictToLoad.Add( _data.jDataConsumeItem );
            dictToLoad.Add( _data.jDataReward );
            dictToLoad.Add( _data.jDataGuild );
            dictToLoad.Add( _data.jDataAbyss );
            dictToLoad.Add( _data.jDataMine );
            dictToLoad.Add( _data.jDataMagicEff );
            dictToLoad.Add( _data.jDataQuest );
            dictToLoad.Add( _data.jDataAttend );
            dictToLoad.Add( _data.jDataShop );
            dictToLoad.Add( _data.jDataVIP );
            dictToLoad.Add( _data.jDataTalkBox);
            dictToLoad.Add( _data.jDataHelp);
            dictToLoad.Add( _data.jDataCharge);
            dictToLoad.Add( _data.jDataGoogleService);
            dictToLoad.Add( _data.jDataRaid);
            dictToLoad.Add( _data.jDataTraining);
            dictToLoad.Add( _data.jDataTranscend);
            dictToLoad.Add( _data.jDataCostume);
            dictToLoad.Add( _data.jDataTower);
            dictToLoad.Add( _data.jDataLuckyEvent);
            dictToLoad.Add( _data.jDataRelationShip);
            dictToLoad.Add( _data.jDataLettiArena);
            dictToLoad.Add( _data.jDataSpirit);
            dictToLoad.Add( _data.jDataAchieve);
            dictToLoad.Add( _data.jDataHeltantDef);
            dictToLoad.Add( _data.jDataRanking);
            dictToLoad.Add( _data.jDataEternityForest);
            dictToLoad.Add( _data.jDataMaking);
            dictToLoad.Add( _data.jDataTodayHeroBuff);

	        // 비동기
            if( SceneManager.GetActiveScene().name == "Home" )
                StartCoroutine( ParseAync() );        // with coroutine, will support all platform
            // 동기
            else
                Parse();        // will support all platform

            // Set as soon as loading has started, even while the coroutine is still running, so it
            // does not mean the data is ready; IsCompleteLoad answers that.
            m_bInit     = true;
        }

        /// <summary>
        /// Calls LoadInfo on each dictionary in turn within the same frame.
        /// </summary>
        private void Parse()
        {
            foreach( Dict d in dictToLoad )
                d.LoadInfo( this );

            // 릴리스 문제
            Info.dict_loading = true;
        }

        /// <summary>
        /// An empty list counts as not loaded, and every dictionary must report progress of at
        /// least 1.
        /// </summary>
        public bool IsCompleteLoad()
        {
            if( dictToLoad.Count == 0 )
                return false;

            foreach( Dict d in dictToLoad )
                if( d.GetProgress() < 1f )
                    return false;

            return true;
        }

        /// <summary>
        /// Loads one dictionary at a time, waiting a frame between progress checks. It does not
        /// start until PageLoading.obj is cleared. Each dictionary owns an equal slice of progress.
        /// With 38 dictionaries, the third one (cnt 2) at half progress gives (2 + 0.5) / 38, about
        /// 0.066.
        /// </summary>
        private IEnumerator ParseAync()
        {
            // wait PageLoading
            while( PageLoading.obj )				yield return null;

            // pafr progress value
            float   part_progress = (1f/ dictToLoad.Count);
            // pass count
            int     cnt = 0;
            // logging
            string  log = string.Empty;

            foreach( Dict d in dictToLoad )
            {
                // 소요 시간
                float timeToLoad = Time.realtimeSinceStartup;

                // loading Info
                d.LoadInfo( this );
                float p = 0;
                // The next dictionary does not begin until this one reports a progress of 1, so
                // one that never reaches it holds the whole sequence.
                while( p < 1f )
                {
                    p = d.GetProgress();
                    progress = (cnt + p) * part_progress;
                    yield return null;
                }

                // check
                string strType = d.GetType().ToString();
                // Substring(6) drops the first six characters of the full type name, which turns
                // "JDict.DictMine" into "DictMine".
                if( strType.Length > 7 )
                {
                    strType     = strType.Substring(6);

                    // Log lines are paired: the first line is held, the second is appended and
                    // both are printed together, and an odd line left over is printed after the
                    // loop.
                    bool pick_log = (log.Length > 0);
                    if( pick_log )
                        log     += "\n";
                    log         += "Load <color='#ffffff'>" + strType + "</color>" + "(<color='#ffcc44'>" + (Time.realtimeSinceStartup - timeToLoad).ToString("0.00") + "</color>sec, "
                                   + "<color='#cc44ff'>" + d.totalProgress.ToString() + "</color>line)";
                    if( pick_log )
                    {
                        Debug.Log(log);
                        log     = string.Empty;
                    }
                }

                cnt++;
            }

            if( log.Length > 0 )
                Debug.Log(log);

            // 릴리스 문제
            Info.dict_loading = true;
        }

        /// <summary>
        /// Lower-cases the requested name and each asset name, then returns the text of the first
        /// match. When nothing matches it logs an error and returns an empty string.
        /// </summary>
        public string GetData( string asset_name )
        {
            asset_name  = asset_name.ToLower();

            foreach( var ta in tas )
                if( asset_name == ta.name.ToLower() )
                    return ta.text;

            Debug.LogError( "Cannot found TextAsset - " + asset_name );
            return string.Empty;
        }

        public static DictMgrUnity DictMgr
        {
            get { return single; }
        }

        /// <summary>
        /// Only the initialised singleton shuts down the network clients, and single is cleared
        /// only if it still points at this instance.
        /// </summary>
        void OnDestroy()
        {
            if( m_bInit )
            {
                Debug.Log("All Network shudown");
                FenviDex.JNetClient.Clear();
                FenviDex.JP2PClient.Clear();
                FenviDex.JChatClient.Clear();
                FenviDex.JGuildClient.Clear();
                FenviDex.JBossClient.Clear();
            }

            if( single == this )
            {
                single = null;
            }
        }
    }
}
