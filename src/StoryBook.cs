/*
 * Runs an animated storybook. Until ShowBookStart, the camera drifts back and forth toward the
 * book. After it, the camera zooms in, the cover swings open, and pages are turned by Next, either
 * on Space or every TIME_GAP seconds. DownloadImage fills m_listBookPages with textures in
 * shuffled-name order, and Next takes them from the front. Two BookPage objects take turns: each
 * turn the spread page gets the new texture, then the two swap roles. obj holds the enabled
 * instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryBook : MonoBehaviour {

    static Vector3  POS_S_CAM = new Vector3(-3, -4.5f, -2.5f);
    static Vector3  POS_E_CAM = new Vector3(0, 0, -1.52f);
    static Vector3  POS_REAL_S = POS_S_CAM;
    static float TIME_GAP = 6.5f;
    static float TIME_S_OPEN = 4.5f;
    static float TIME_L_OPEN = 1.5f;
    static float TIME_ZOOM = 6;
    static int IMG_BUFFER_COUNT = 1;
    
    public static StoryBook obj;
    
    public BlurFade blur;
    public Transform trCover;
    public Transform trCoverFront;
    public BookPage pageCross;
    public BookPage pageSpread;
    
    int renderQbase;
    float timeToStart;
    float timeToZoom;
    float timeToBreath;
    bool opened;
    bool m_showBook;
    Vector3 dirCam2Book;
    bool m_onCrossPage;

    [HideInInspector]
    public bool isManual = true;

    List<string> m_filenames = new List<string>();
    public List<Texture> m_listBookPages = new List<Texture>();


    void OnEnable()
    {
        obj = this;
    }

    void Awake()
    {
        // Scaled to 0.3 of the camera-to-book vector. Since breath peaks at 0.8, the idle camera
        // drifts at most 24% of the way.
        dirCam2Book = transform.localPosition - POS_S_CAM;
        dirCam2Book *= 0.3f;
    }

    void Start()
    {
        // The ratio is 0 at aspect Info.RATIO_04_03 and 1 at Info.RATIO_16_10. After taking 1
        // minus it and flooring at 0, the end camera sits 0.1 higher and 0.08 further back at the
        // first aspect, and gets no offset at the second aspect or wider.
        float overRatio = (Camera.main.aspect - Info.RATIO_04_03) / (Info.RATIO_16_10 - Info.RATIO_04_03);
        overRatio = Mathf.Max(0, 1 - overRatio);
        POS_E_CAM = new Vector3(0, 0.1f * overRatio, -1.52f - 0.08f * overRatio);
    }

    public void ShowBookStart()
    {
        // Read before any change, because Next sets the pages to this base plus 1 and plus 2.
        renderQbase = pageCross.GetComponent<Renderer>().material.renderQueue;

        pageCross.Init();
        pageSpread.Init();

        List<string> tempNames = new List<string>();
        tempNames.AddRange(Info._strBookPages);
        // Shuffles the names by moving a random remaining entry into m_filenames until none are
        // left.
        while (tempNames.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, tempNames.Count);
            m_filenames.Add(tempNames[index]);
            tempNames.RemoveAt(index);
        }
        
        StartCoroutine( DownloadImage() );    
        m_showBook = true;
    }
    IEnumerator DownloadImage()
    {
        while( !m_showBook )
            yield return null;

        int name_idx = 0;
        while (m_showBook)
        {
            // With IMG_BUFFER_COUNT at 1, a download starts only when at most one texture is
            // waiting, so the queue peaks at two.
            while( m_listBookPages.Count > IMG_BUFFER_COUNT )
            {
                if ( !m_showBook )
                    yield break;
                yield return null;
            }

            string url = Info._strPathBookInfo + m_filenames[name_idx];
            Debug.Log("load( " + m_listBookPages.Count.ToString() + "pages ) - " + url );
        	WWW wwwPage = new WWW(url);
        	yield return wwwPage;

            // On error, name_idx does not advance, so the same URL is requested again on the next
            // pass.
            if (!string.IsNullOrEmpty(wwwPage.error))
            {
                Debug.Log("failed to download background - " + url );
            }
            else
            {
                m_listBookPages.Add( wwwPage.texture );

                name_idx++;
                // Wraps around, so the shuffled names repeat for as long as the book is shown.
                if (name_idx >= m_filenames.Count)
                    name_idx = 0;
            }
        }
    }
    public void StopDownloadBook()
    {
        m_showBook = false;
    }

    void Update()
    {
        if (m_showBook)
        {
            _update_cover();
            _update_page();
        }
        else
        {
            // Unscaled time keeps the motion going when timeScale is 0. Breath swings between 0
            // and 0.8.
            timeToBreath += Time.unscaledDeltaTime * 0.5f;
            float breath = 0.4f - Mathf.Cos(timeToBreath) * 0.4f;
            POS_REAL_S = POS_S_CAM + Vector3.Lerp(Vector3.zero, dirCam2Book, breath);//Camera, book
            Camera.main.transform.localPosition = POS_REAL_S;
        }
    }

    void _update_cover()
    {
        if (!trCover.gameObject.activeSelf)
            return;
        
        timeToZoom += Time.unscaledDeltaTime;
        float ratio = Mathf.Clamp(timeToZoom / TIME_ZOOM, 0, 1);
        // Cosine ease: 0 stays 0, 0.5 stays 0.5 and 1 stays 1, moving slowly at both ends over
        // TIME_ZOOM seconds.
        ratio = 0.5f - Mathf.Cos(ratio * Mathf.PI) * 0.5f;
        Camera.main.transform.localPosition = Vector3.Lerp(POS_REAL_S, POS_E_CAM, ratio);//Camera
        // Blending the up vector from back to up rolls the camera upright as it closes in.
        Camera.main.transform.LookAt(transform.position, Vector3.Lerp(Vector3.back, Vector3.up, ratio));

        if (timeToZoom < TIME_S_OPEN)
        {
            trCoverFront.localEulerAngles = new Vector3(270, 0, 0);
            return;
        }

        // The first page turn fires once, as the cover starts to open.
        if (!opened)
        {
            opened = true;
            StartCoroutine(Next());
        }

        // The cover swings from 0 to 180 degrees over TIME_L_OPEN. At 5.25 s it reaches
        // (5.25-4.5)/1.5 = 0.5, which is 90 degrees.
        float zeroToOne = Mathf.Clamp((timeToZoom - TIME_S_OPEN) / TIME_L_OPEN, 0, 1);
        trCoverFront.localEulerAngles = new Vector3(270, zeroToOne * 180, 0);
        if( zeroToOne == 1 )
            trCover.gameObject.SetActive(false);
    }
    void _update_page()
    {
        // No turns happen until at least IMG_BUFFER_COUNT textures are queued.
        if (!m_showBook || m_listBookPages.Count < IMG_BUFFER_COUNT)
            return;
      
        if (isManual)
        {
            if( Input.GetKeyDown(KeyCode.Space)&& !m_onCrossPage )
                StartCoroutine(Next());
            return;
        }

        if( opened )
        {
        	timeToStart += Time.unscaledDeltaTime;
        	if( timeToStart >= TIME_GAP )
        	{
        		// Subtracting keeps the overshoot, so turns stay on a steady TIME_GAP rhythm.
        		timeToStart -= TIME_GAP;
        		StartCoroutine( Next() );
        	}
        }
    }

    IEnumerator Next()
    {
        // m_onCrossPage blocks overlapping turns and stays set while this waits for a texture.
        if (m_onCrossPage || !m_showBook)
            yield break;
        m_onCrossPage = true;

        while (m_listBookPages.Count ==0 )
        {
            if (!m_showBook)
                yield break;
            yield return null;
        }

        // Draws the crossing page above the spread page.
        pageCross.GetComponent<Renderer>().material.renderQueue = renderQbase + 2;
        pageSpread.GetComponent<Renderer>().material.renderQueue = renderQbase + 1;

        //delete cross page ---> spread page
        if (pageCross.GetComponent<Renderer>().material.mainTexture != null)
            pageCross.NextPage();
        // The old spread texture is destroyed before this page takes the next queued one.
        if (pageSpread.GetComponent<Renderer>().material.mainTexture != null)
            DestroyImmediate(pageSpread.GetComponent<Renderer>().material.mainTexture, true);


        //Spread
        Texture curPage = m_listBookPages[0];
        pageSpread.Spread(curPage);
        m_listBookPages.RemoveAt(0);


        //switch
        BookPage temp = pageSpread;
        // After the swap, the page just spread becomes the crossing page for the next turn.
        pageSpread = pageCross;
        pageCross = temp;
        
        m_onCrossPage = false;
    }

        
    void OnDestroy()
    {
        // Destroys the textures still on either page when the book goes away.
        if (pageCross != null && pageCross.GetComponent<Renderer>().material.mainTexture != null)
            DestroyImmediate(pageCross.GetComponent<Renderer>().material.mainTexture, true);
        if (pageSpread != null && pageSpread.GetComponent<Renderer>().material.mainTexture != null)
            DestroyImmediate(pageSpread.GetComponent<Renderer>().material.mainTexture, true);
        obj = null;
    }
}
