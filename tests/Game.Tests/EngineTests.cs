/*
 * Builds small scenes from indented view text with ViewLoader.Parse, clones them through Spawn,
 * and drives them with the Engine's clock. Engine.Reset clears the engine first, RunFor and
 * RunFrames step time, and Execute sends a scripted click. The tests cover a coroutine-timed
 * self-destroy, a toggle callback that starts a rotation which advances while timeScale is 0, and
 * a button press handled by the button rather than by its TooltipCreator parent.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// First-commit MonoBehaviours run by the engine stand-in (lifecycle, coroutines, views, touch screen).
[CleanLog]
public class EngineTests
{
	static GameObject Spawn(string view)
	{
		GameObject go = Object.Instantiate(ViewLoader.Parse(view, "test"));
		go.name = "Root";
		return go;
	}

	[Fact]
	public void CountDownDelayWaitsInACoroutineThenDestroysItself()
	{
		Engine.Reset();
		GameObject go = Spawn("Root\n  @CountDown\n    objShadow: &Shadow\n  Shadow\n");
		CountDown cd = go.GetComponent<CountDown>();
		Assert.Same(cd, CountDown.obj);
		cd.SetDelay(1f);
		Assert.False(go.transform.Find("Shadow").gameObject.activeSelf);
		// 0.9 s in 0.1 s steps stays short of the 1 s delay, so the component must still exist;
		// the next 0.2 s crosses it, and the static obj must clear along with it.
		Engine.RunFor(0.9f, 0.1f);
		Assert.True(cd);
		Engine.RunFor(0.2f, 0.1f);
		Assert.False(cd);
		Assert.Null(CountDown.obj);
	}

	[Fact]
	public void ClickedToggleCallsToggleAutoWhoseUpdateSpinsOnUnscaledTime()
	{
		Engine.Reset();
		GameObject go = Spawn(@"Root
  @RectTransform
  @ToggleAuto
    shine: &Shine
    effect: &Effect
    rt: &
  Shine
    @Image
      enabled: false
  Effect
    @Image
  Tgl
    @Toggle
      isOn: false
      onValueChanged: &:ToggleAuto.SetAuto()
");
		Transform effect = go.transform.Find("Effect");
		Time.timeScale = 0f;
		Engine.RunFrames(3, 0.05f);
		// With timeScale 0 and the toggle off, three frames must leave the effect unrotated, so
		// any later turn comes from the click.
		Assert.Equal(0f, effect.eulerAngles.z);
		Engine.Execute("click Root/Tgl");
		Engine.RunFor(0.5f, 0.05f);
		Assert.True(go.GetComponentInChildren<Toggle>().isOn);
		Assert.True(go.transform.Find("Shine").GetComponent<Image>().enabled);
		// Half a second of unscaled time must have turned the effect to 90 degrees, compared to
		// one decimal place.
		Assert.Equal(90f, effect.eulerAngles.z, 1);
	}

	[Fact]
	public void ClickedButtonTakesThePressFromATooltipCreatorParent()
	{
		Engine.Reset();
		GameObject go = Spawn(@"Root
  @RectTransform
  Panel
    @RectTransform
    @TooltipCreator
    Btn
      @RectTransform
      @Image
      @Button
        onClick: &Flag.SetActive(false)
  Flag
");
		Engine.RunFrames(1);
		Engine.Execute("click Root/Panel/Btn");
		Engine.RunFrames(2);
		Assert.False(go.transform.Find("Flag").gameObject.activeSelf);
	}
}
