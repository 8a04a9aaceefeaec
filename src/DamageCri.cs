/*
 * Shows a critical-hit damage number by animating three child Text copies (DamageR, DamageG,
 * DamageB) over the base text. Start copies the string into them and sets a shrinking scale range;
 * each Update then eases the scale over one second of unscaled time, shakes the copies while a
 * wave value decays, fades everything out, and finally unregisters from PagePlay and destroys
 * itself.
 */
using UnityEngine;

using UnityEngine.UI;

public class DamageCri : Damage {
	private Text textR;
	private Text textG;
	private Text textB;
	private float wave = 1;
	private static float LIFE_TIME = 1;
	
	public DamageCri(){
	}
	
	protected override void Start () {
		base.Start();
		// Only covers frames before the first Update, which recomputes this alpha.
		color.a = 0;
		text.color = color;
		
		textR = Any.CHILD<Text>(transform, "DamageR");
		textG = Any.CHILD<Text>(transform, "DamageG");
		textB = Any.CHILD<Text>(transform, "DamageB");
		
		textR.text = text.text;
		textG.text = text.text;
		textB.text = text.text;
		
		scaleStart = 1.2f;
		scaleEnd = 0.8f;
	}
	
	void Update () {
		// Unscaled time ignores Time.timeScale; capping at LIFE_TIME freezes every curve at its
		// end value.
		float time = Mathf.Min(LIFE_TIME, Time.unscaledTime - timeToStart);
		
		RectTransform rect = (RectTransform)transform;
		// Ease-in curve: time 0.5 gives t ≈ 0.29, so scale ≈ 1.08; time 1 gives 0.8.
		float t = (1-Mathf.Cos(time*0.5f*Mathf.PI));
		rect.localScale = Vector3.one * Mathf.Lerp(scaleStart, scaleEnd, t);
		
		if(wave > 0){
			bool high = Info.optionInfo.Get(JOptionInfo.EOptionType.IntensityBattleScreen) == 1;
			// Drops from 1 to 0 by 0.5 seconds; after that the shake block never runs again.
			wave = Mathf.Max(0, 1-time*2);
			if(!high) wave *= 0.5f;
			
			rect = (RectTransform)textR.transform;
			if(high) rect.localRotation = Quaternion.Euler(0, 0, Random.Range(-30f,30f)*wave);
			float random = Mathf.PI*Random.Range(0f,2f);
			float powan = Random.Range(0f, wave*40);
			Vector2 pos = new Vector2(Mathf.Cos(random)*powan, Mathf.Sin(random)*powan);
			Vector3 sca = Vector3.one * Random.Range(1f, 1f + wave);
			rect.anchoredPosition = pos;
			rect.localScale = sca;
			
			// At low intensity G and B copy R's offset and scale, staying stacked.
			if(!high){
				rect = (RectTransform)textG.transform;
				rect.anchoredPosition = pos;
				rect.localScale = sca;
				rect = (RectTransform)textB.transform;
				rect.anchoredPosition = pos;
				rect.localScale = sca;
			}else{
				rect = (RectTransform)textG.transform;
				random = Mathf.PI*Random.Range(0f,2f);
				powan = Random.Range(0f, wave*40);
				rect.anchoredPosition = new Vector2(Mathf.Cos(random)*powan, Mathf.Sin(random)*powan);
				rect.localScale = Vector3.one * Random.Range(1f, 1f + wave);
				rect = (RectTransform)textB.transform;
				random = Mathf.PI*Random.Range(0f,2f);
				powan = Random.Range(0f, wave*40);
				rect.anchoredPosition = new Vector2(Mathf.Cos(random)*powan, Mathf.Sin(random)*powan);
				rect.localScale = Vector3.one * Random.Range(1f, 1f + wave);
			}
		}
		
		if(time > 0.25f){
			// Copies fade from 0.25 to 0.75 seconds; time 0.5 gives alpha 0.5.
			float power = Mathf.Min(1, (time-0.25f)*2);
			float power2 = 1-power;
			Color fff = new Color(1,1,1,power2);
			textR.color = fff;
			textG.color = fff;
			textB.color = fff;
		}
		
		// Stays opaque until 0.6 seconds, then fades; time 0.8 gives 0.5.
		color.a = Mathf.Clamp((1-time)*2.5f, 0, 1);
		text.color = color;
		text.m_BottomColor = new Color(1,1,1,color.a);
		
		if(time >= LIFE_TIME){
			PagePlay.obj.RemoveCriticalDamage(transform);
			Destroy(gameObject);
		}
	}
}
