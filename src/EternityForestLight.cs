/*
 * Loops a UI image through a fade-in, rise and stretch cycle on unscaled time, so it keeps running
 * when the time scale is zero. Each cycle waits delay seconds, animates for four seconds, then
 * restarts.
 */
using UnityEngine;
using UnityEngine.UI;

public class EternityForestLight : MonoBehaviour {

	const float FIRST_TIME		= 1f;
	const float SECOND_TIME		= 3f;
	const float CHANGE_SCALE	= 0.5f;
	public	float delay;
	public	float pos_y;

	Image		img;
	RectTransform	rt;
	float	timeToStart;
	float	timeToDelay;
	Vector2	ori_pos;

	void Awake() {
	
		img	= GetComponent<Image>();
		rt	= (RectTransform)transform;
		this.ori_pos	= this.rt.anchoredPosition;
	}
	void Start() {
	
		timeToStart	= Time.unscaledTime;
		timeToDelay	= Time.unscaledTime;
	}
	void Update() {
	
		if ( ( Time.unscaledTime - timeToDelay ) < delay ) {
		
			return;
		}
		float sub_val	= Time.unscaledTime - timeToStart - delay;
		Color color		= img.color;
		// Alpha climbs from 0 to 1 over the first second, then falls back to 0 over three; at
		// sub_val 2.5 it is 1 - 1.5/3 = 0.5.
		color.a			= sub_val <= FIRST_TIME ? sub_val / FIRST_TIME : 1f - ( sub_val - FIRST_TIME ) / SECOND_TIME;
		img.color		= color;

		Vector2 pos	= rt.anchoredPosition;
		float posy	= sub_val <= FIRST_TIME ? 50f : this.pos_y;
		pos.y		= this.ori_pos.y + posy * ( ( sub_val - FIRST_TIME ) / SECOND_TIME );
		rt.anchoredPosition	= pos;

		float scale_x		= sub_val <= FIRST_TIME ? 1f :  1f - ( ( sub_val - FIRST_TIME ) / SECOND_TIME * CHANGE_SCALE );
		float scale_y		= sub_val <= FIRST_TIME ? 1f : 1f + ( ( sub_val - FIRST_TIME ) / SECOND_TIME * CHANGE_SCALE );
		rt.localScale		= new Vector3( scale_x, scale_y, 1f );

		// Restamping both times restarts the cycle, including its delay.
		if ( ( sub_val - FIRST_TIME ) > SECOND_TIME ) {
		
			timeToStart	= Time.unscaledTime;
			timeToDelay	= Time.unscaledTime;
		}
	}
}
