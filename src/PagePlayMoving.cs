/*
 * Turns a touch near an on-screen pad into a run flag and heading for the main hero. Each frame
 * Update calls the static UpdateMoving, which keeps following one finger or claims a new one near
 * the pad center. It then sends the resulting run flag and angle to the hero. SetMoving starts a
 * single AnimateMoving coroutine that scales and fades the pad and moves its knob. With the
 * dynamic pad option, the coroutine drags the pad after the finger and eases it back on release.
 * Finger id, drag center and the current instance are static and shared across frames.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class PagePlayMoving : PagePlay
{
	private static bool DYNAMIC_PAD = true;

	/// <summary>
	/// -1 means no finger is currently driving the pad.
	/// </summary>
	private static int idMovingTouch = -1;
	/// <summary>
	/// Screen-space center that the current drag is measured from; it moves away from centerMoving
	/// when the dynamic pad is dragged.
	/// </summary>
	private static Vector2 centerMovingTouch = Vector2.zero;
	public static float distValideMoving = 0;			// valid   dist with MovingPanel in moving
	public static float distInvalideMoving = 0;		// invalid dist with MovingPanel in moving
	
	public Image imgMoving;
	public RectTransform trMoving;
	public RectTransform trPoint;
	private bool pushMoving;
	private bool animatingMoving;
	private float rateAniMoving;

	[HideInInspector]
	public Vector2 scrTouchPos = Vector2.zero;
	public static Vector2 centerMoving;


	//--------------

    public static PagePlayMoving obj;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		obj = this;
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if( obj == this ){
			obj = null;
		}
	}

	protected override void Awake ()
	{
		DYNAMIC_PAD = Info.optionInfo.Get( JOptionInfo.EOptionType.ControlPad ) == 1;
		base.Awake(); 
	}

	protected override void Start ()
	{
		if( trMoving ){
	        centerMoving = new Vector2(trMoving.localPosition.x * Info.UI2SCR, trMoving.localPosition.y * Info.UI2SCR);
	        centerMovingTouch = centerMoving;
	        // The 2% of screen width is a dead zone for running; a touch must start within 21% of
	        // screen height of the center, e.g. 226.8 pixels on a 1080-pixel-high screen.
	        distInvalideMoving = Info.widthScreen * 0.02f;
	        distValideMoving = Info.heightScreen * 0.21f;
		}

		base.Start();
	}

	public void SetMoving(bool moving)
	{
		// Repeated calls with the same state do nothing. The animatingMoving flag keeps it to one
		// coroutine, and a state change mid-animation just reverses the running loop.
		if (pushMoving == moving)
		{
			return;
		}

		pushMoving = moving;
        
		if (animatingMoving == false)
		{
			StartCoroutine(AnimateMoving());
		}
	}

	private IEnumerator AnimateMoving()
	{
		animatingMoving = true;

		float rateAdjust = -1;
		Vector2 lastAnchoredPos = Vector2.zero;
		Vector2 lastCenterMoving = centerMoving;
		while (true)
		{
			float spd = pushMoving ? Time.unscaledDeltaTime : -Time.unscaledDeltaTime;

			// The rate changes by 6 per second of unscaled time, so a press or release finishes in
			// about 1/6 second even when the game is paused.
			rateAniMoving = Mathf.Clamp(rateAniMoving + spd * 6, 0, 1);

			// rateAdjust starts at -1 so the first frame always applies scale and colour; later
			// frames skip this when the rate has not changed.
			if (rateAdjust != rateAniMoving)
			{
				rateAdjust = rateAniMoving;
				
				// At full press the pad grows to 1.1, the knob to 1.2, and the image alpha rises
				// from 0.5 to 1.
				float scale=1.0f + rateAniMoving * 0.1f;
				
				this.trMoving.localScale = Vector3.one * scale;
				scale=1.0f+rateAniMoving*0.2f;
				this.trPoint.localScale=Vector3.one*scale;
				this.imgMoving.color=new Color(1,1,1, (rateAniMoving * 0.5f) + 0.5f );
				
				
			}

			if (pushMoving)
			{
				Vector2 dir = scrTouchPos - centerMovingTouch;
				dir *= Info.SCR2UI;

				float dist = dir.magnitude;

				// The knob offset is in UI units and stays within a 100-unit radius of the pad
				// center.
				dir = Vector2.ClampMagnitude(dir, 100);

				trPoint.anchoredPosition = dir;

				lastAnchoredPos = dir;

				if( DYNAMIC_PAD ){
					if (dist > 100)
					{
						// A finger 130 units out moves the pad 30 units toward it, clamped to x
						// 140-500 and y 140-350. The drag center is then recomputed so the next
						// frame measures from the pad's new place.
						Vector2 movePad = dir.normalized * (dist - 100);
						Vector2 padPos = trMoving.anchoredPosition + movePad;

						padPos.x = Mathf.Clamp(padPos.x, 140, 500);
						padPos.y = Mathf.Clamp(padPos.y, 140, 350);

						trMoving.anchoredPosition = padPos;

						centerMovingTouch =  new Vector2(trMoving.localPosition.x * Info.UI2SCR, trMoving.localPosition.y * Info.UI2SCR);

			            lastCenterMoving = centerMovingTouch;
					}
				}
			}
			else
			{
				// On release the knob shrinks back with the falling rate. The dynamic pad slides
				// from its last dragged center back home, and the loop ends at rate 0.
				trPoint.anchoredPosition = lastAnchoredPos * rateAniMoving;

				if( DYNAMIC_PAD ){
		            centerMovingTouch = Vector2.Lerp(centerMoving, lastCenterMoving, rateAniMoving);
		            trMoving.localPosition = (Vector3)(centerMovingTouch * Info.SCR2UI);
				}

				if (rateAniMoving == 0)
				{
					break;
				}
			}

			yield return null;
		}

		animatingMoving = false;
	}

    protected override void Update()
    {
        base.Update();

        UpdateMoving();
    }

	public static void UpdateMoving()
	{
		if( Time.timeScale <= 0 )
		{
			return;
		}

		if (World.mainHero == null)
		{
			return;
		}
        if (World.single != null)
        {
            if (!World.single.show_battle_title)                // 인트로
                return;
            if (World.single.result_decided)               // 퀘스트 보상
                return;
            if (World.single.IsWorldTypeBattle() && World.single.GetIsLastZoneEvent() == false )  // 대장 이벤트
                return;
        }
		if( Info.CheckBattleTitle() ||
			PageLoading.obj != null ||
           PageChangeScene.obj != null ||
           PageMsgBox.obj != null )				// ex) 허리띠 업데이트
        {
            return;
        }
            
        // With no page instance, the pad checks and visuals are skipped but the hero still gets
        // touch input.
        if (obj)
		{
			if (obj.trMoving == null || !obj.trMoving.gameObject.activeInHierarchy)
			{
                return;
			}
		}

		bool push = false;
		bool run = false;		
		float dir = 0;

		// 잠자는 정보창일 경우 소통불가
		if( !World.enableUnitBrain )
		{
		    World.mainHero.InputFromPad(false, 0);
		    return;
		}

		KeyCode[] vk = new KeyCode[] { KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow };
		
		bool isTouchMovingIn = false;

		Vector2 touchMovingIn = Vector2.zero;

		foreach (Touch touch in Input.touches)
		{
			
			// The tracked finger stays in control wherever it moves. A new finger is claimed only
			// inside the valid radius, and claiming resets the drag center to the pad's home.
			if (touch.fingerId == idMovingTouch)
			{
				isTouchMovingIn = true;
				
				touchMovingIn = touch.position;
			}
			else if( Vector2.Distance(touch.position, centerMoving) < distValideMoving && !isTouchMovingIn )
			{
				isTouchMovingIn = true;
				
				
				touchMovingIn = touch.position;
				idMovingTouch = touch.fingerId;
				
				centerMovingTouch = centerMoving;
			}
				
			
		}
		
		if( isTouchMovingIn )
		{
			if (obj)
			{
				obj.scrTouchPos = touchMovingIn;
			}

			Vector2 move = touchMovingIn - centerMovingTouch;
			
			float dist = move.magnitude;
			
			move.Normalize();
			
			// Acos of the normalized y gives 0 for up and 180 for down; the x sign makes right
			// positive and left negative, so (1,0) gives 90 and (-1,0) gives -90.
			float deg = Mathf.Acos(move.y) * Mathf.Rad2Deg;
			
			// Inside the dead zone the hero gets run=false even though a direction is still
			// computed.
			run = dist > distInvalideMoving;
			
			dir = move.x > 0 ? deg : -deg;
			
			push = true;
		}
		else
		{
			// Forgetting the finger means the next touch must start inside the valid radius again.
			idMovingTouch = -1;
		}
		



        if (obj)
        {
            obj.SetMoving(push);
        }

        // This is sent every frame that passes the guards, so lifting the finger sends run=false.
        World.mainHero.InputFromPad(run, dir);
	}

	public override void HideUI ()
	{
		base.HideUI ();

		// Deactivating the pad also stops UpdateMoving from sending input while a page instance
		// exists.
		trMoving.gameObject.SetActive( false );
	}

	public override void ShowUI ()
	{
		base.ShowUI ();

		trMoving.gameObject.SetActive( true );
	}

}
