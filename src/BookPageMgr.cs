/*
 * Runs a timed sequence over the pages array. Awake turns timeNext into cumulative deadlines and
 * raises each page's render queue, giving earlier pages larger values. Update turns the next page
 * when its deadline passes and eases this object's tilt and scale over the whole run. It also
 * drives a bloom pulse with a one-time sound after 6.9 s and a blur curve.
 */
using UnityEngine;

public class BookPageMgr : MonoBehaviour
{
    static float TIME_BLOOM = 6.9f;
    static float FADE_BLOOM = 1.2f;

    float elapsed;
    float timeEnd;

    public BookPage[] pages;
    public float[] timeNext;
    public BlurFade blur;
    public FastBloom bloom;

    int idx;
    bool evtCung = true;

	void Awake()
	{
        for( int i=0 ; i<timeNext.Length ; ++i )
        {
            timeEnd += timeNext[ i ];
            // For example, {1, 2, 0.5} becomes {1, 3, 3.5}, and timeEnd becomes 3.5.
            timeNext[ i ] = timeEnd;
        }

        int order = 0;
        foreach( var page in pages )
        {
            var m = page.GetComponent<Renderer>().material;
            // The first page gets +Length and the last gets +1.
            m.renderQueue += pages.Length - order;
            ++order;
        }
	}

	void Start()
	{
        if( Info.quality_shadow < 2 )
            blur.enabled = false;
	}

    void Update()
    {
        elapsed += Time.deltaTime;

        // 폭발하는 도중에는 하이라이트가 강해지도록 조정해 준다
        if( elapsed > TIME_BLOOM )
        {
            if( evtCung && elapsed > (TIME_BLOOM +0.25f) )
            {
                evtCung = false;
                ContainerSys.SoundContainer.single.Play( "cungbig" );
            }
            // Over the 1.2 s fade, fadei rises to 1 at 0.6 s and falls back to 0, so the threshold
            // goes 1, 0, 1. Bloom is re-enabled during the fade only when Info.quality_shadow is
            // above 0.
            float rate = Mathf.Min( 1f, (elapsed - TIME_BLOOM) / FADE_BLOOM );
            float fadei = Mathf.Sin( rate * Mathf.PI );
            bloom.threshhold = Mathf.Max( 0f, 1f - fadei );
            if( rate >= 1f )
            {
                if( bloom.enabled == true )
                {
                    bloom.enabled = false;
                }
            }
            else
            {
                if( bloom.enabled == false && Info.quality_shadow > 0 )
                {
                    bloom.enabled = true;
                }
            }
        }

        // 포인터 이동
        float rate2 = Mathf.Min( 1f, elapsed / timeEnd );
        const float PI = Mathf.PI;
        // A cosine ease from 0 to 1 across timeEnd moves the tilt from -10 to -2 degrees and the
        // scale from 2.2 to 2.07.
        float fade = 0.5f - Mathf.Cos( rate2 * PI ) * 0.5f;
        transform.localEulerAngles = new Vector3( 0f, 0f, Mathf.Lerp( -10f, -2f, fade ) );
        transform.localScale = Vector3.one * Mathf.Lerp( 2.2f, 2.07f, fade );

        if( blur.enabled == true )
        {
            rate2 = Mathf.Min( 1f, elapsed / (timeEnd + 1.6f) );
            // cos(3πx) makes blurSize go 5, 0, 5, 0 over timeEnd plus 1.6 s. After that the blur
            // is switched off.
            float blurRate = Mathf.Cos( rate2 * 3f * Mathf.PI ) * 0.5f + 0.5f;
            if( elapsed >= (timeEnd + 1.6f) )
            {
                blur.enabled = false;
            }
            else
            {
                blur.blurSize = blurRate * 5f;
            }
        }

        // idx 페이지가 넘겨야할 페이지인데
        if( idx > timeNext.Length -1 )
            return;

        // At most one page turns per frame, even when several deadlines have already passed.
        if( elapsed < timeNext[ idx ] )
            return;

        // 페이지넘김
        pages[ idx ].NextPage();
        ++idx;

        // idx 페이지가 적어도 하나는 넘겨진 상태니까 그 뒷페이지를 건드려주고 있어야함
        if( idx < pages.Length )
        {
            pages[ idx ].gameObject.SetActive( true );
        }
    }
}
