using System;
using UnityEngine;
using Xunit;

/// <summary>The stage animators, each run from its stage scene.</summary>
public class AnimatorTests
{
	static void Stage(string scene)
	{
		World.Fresh();
		Host.Load(scene);
		Host.Frames(1);
	}

	static Transform At(string path) { return Host.Find(path).transform; }

	// frames until the condition holds; the seconds it took (fails after max seconds)
	static float Until(Func<bool> condition, float max)
	{
		// The condition is checked before each step, so one that is already true gives 0. With max
		// 11 the loop makes 660 checks, the last at 659 / 60 ≈ 10.98 s.
		for (int i = 0; i < max * 60; i++)
		{
			if (condition()) return i / 60f;
			Host.Frames(1);
		}
		// Assert.Fail throws, so the return below only satisfies the method's return type.
		Assert.Fail("condition not met in " + max + " s");
		return -1;
	}

	static bool SameZ(Quaternion q, float degrees)
	{
		Quaternion e = Quaternion.Euler(0, 0, degrees);
		// Only the z and w parts are compared, as for rotations about z alone. Their dot is the
		// cosine of half the angle between them, so 0.9999 allows about 1.6 degrees. The absolute
		// value accepts q and -q, which are the same rotation.
		return Math.Abs(q.z * e.z + q.w * e.w) > 0.9999f;
	}

	static void Pause(bool on)
	{
		if (on) GameBaseController.Instance.Pause(); else GameBaseController.Instance.Resume();
	}

	[Fact]
	public void ClockShowsWallTime()
	{
		while (DateTime.Now.Second > 57) System.Threading.Thread.Sleep(100);
		Stage("west");
		// The loop above waits out the last two seconds of a minute, so this reading and the
		// clock's own, taken while the scene loads, fall in the same minute.
		DateTime now = DateTime.Now;
		Transform hours = At("Stage/Clock/Hours"), minutes = At("Stage/Clock/Minutes");
		Assert.True(SameZ(minutes.localRotation, -now.Minute / 60f * 360f));
		// Hour runs from 0 to 23, so 15:30 gives -465 degrees. That is -105 degrees less a full
		// turn, whose quaternion is the negation, and SameZ's absolute value accepts it.
		Assert.True(SameZ(hours.localRotation, -(now.Hour + now.Minute / 60f) / 12f * 360f));
		// Zeroing the hand and stepping two frames checks that the clock does not rewrite its
		// hands every frame.
		minutes.localRotation = Quaternion.identity;
		Host.Frames(2);
		Assert.True(SameZ(minutes.localRotation, 0));
	}

	[Fact]
	public void TrainCrossesAndStopsWithPause()
	{
		Stage("west");
		Transform train = At("Stage/Train");
		Host.Frames(20 * 60);
		// Precision 0 rounds both values to whole numbers, so after 20 s the train must be within
		// about half a unit of x = 0.
		Assert.Equal(0f, train.localPosition.x, 0);
		Pause(true);
		Host.Frames(2);
		float x = train.localPosition.x;
		Host.Frames(600);
		Assert.Equal(x, train.localPosition.x);
		Pause(false);
		float last = x;
		// last carries the previous frame's x, so the condition turns true on the first frame x
		// drops, when the train jumps back. That jump must come 19.5 to 20.5 s after resuming.
		Assert.InRange(Until(() => { bool wrapped = train.localPosition.x < last; last = train.localPosition.x; return wrapped; }, 21), 19.5f, 20.5f);
		Assert.True(train.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void TumbleweedHopsRollsAndWaits()
	{
		Stage("west");
		Transform roll = At("Stage/Tumbleweed/Roll"), weed = At("Stage/Tumbleweed/Roll/Weed");
		SpriteRenderer shadow = At("Stage/Tumbleweed/Roll/Shadow").GetComponent<SpriteRenderer>();
		Host.Frames(5 * 60 + 20);
		Assert.InRange(roll.localPosition.x, -9f, 9f);
		Assert.InRange(weed.localPosition.y, 0f, 0.5f);
		// Shadow alpha follows the weed's height: at y = 0.25 it is 0.2 + 0.75 × 0.4 = 0.5,
		// compared to four decimals.
		Assert.Equal(0.2f + (1f - weed.localPosition.y) * 0.4f, shadow.color.a, 4);
		Pause(true);
		Host.Frames(2);
		Vector3 at = roll.localPosition; float y = weed.localPosition.y;
		Host.Frames(300);
		Assert.Equal(at, roll.localPosition);
		Assert.Equal(y, weed.localPosition.y);
		Pause(false);
		Host.Frames(9 * 60);	// 14 s of rolling: across
		Assert.Equal(10f, roll.localPosition.x, 0);
		Host.Frames(12 * 60);	// waits at least 17 s
		Assert.Equal(10f, roll.localPosition.x, 0);
		Until(() => roll.localPosition.x < 0f, 35);
	}

	[Fact]
	public void NursingPersonWalksBackAndDies()
	{
		Stage("nursing");
		var person = Host.Find("Stage/Person").GetComponent<OSNursingStagePersonAnimator>();
		Transform walker = At("Stage/Person/Walker"), die = At("Stage/Person/Die");
		// Set to 1 before the walk, so the test expects the die sequence on this pass and waits
		// below for die to leave its start position.
		person.DiePropability = 1f;
		Assert.InRange(Until(() => walker.position.x > -7.99f, 11), 4.9f, 10f);
		Assert.InRange(walker.position.y, -2f, -1.9f);
		Pause(true);
		Host.Frames(2);
		Vector3 at = walker.position;
		Host.Frames(120);
		Assert.Equal(at, walker.position);
		Pause(false);
		Until(() => die.position != person.DieStartLPos, 9);
		Assert.Equal(8f, walker.position.x, 2);
		Until(() => walker.localScale.x < 0, 5);	// die sequence over: flipped, walks back
		Until(() => walker.position.x < 7.9f, 11);
	}

	[Fact]
	public void WindowTogglesAndKeepsOnEmptyRange()
	{
		Stage("nursing");
		var window = Host.Find("Stage/Window").GetComponent<OSNursingStageWindowAnimator1>();
		GameObject light = Host.Find("Stage/Window/Light");
		Pause(true);
		// Thirteen paused seconds must not turn the light on.
		Host.Frames(13 * 60);
		Assert.False(light.activeSelf);
		Pause(false);
		Assert.InRange(Until(() => light.activeSelf, 13), 4.9f, 12f);
		// With the off delay's upper bound at 0, the light must still go off within 2.9 to 8 s and
		// then stay off for a full minute.
		window.MaxDelayWhenOff = 0f;
		Assert.InRange(Until(() => !light.activeSelf, 9), 2.9f, 8f);
		Host.Frames(60 * 60);
		Assert.False(light.activeSelf);
	}

	[Fact]
	public void MoonFacesTheActivePlayer()
	{
		Stage("zombie");
		GameBaseController game = GameBaseController.Instance;
		Transform face = At("Stage/Moon/Face");
		Until(() => !face.gameObject.activeSelf, 16);
		Assert.Equal(-1f, face.localScale.x);	// player 0 plays
		Host.Run("click Canvas/Player0/fin_indeed");
		Host.Frames(2);
		Assert.Equal(1f, face.localScale.x);	// the computer plays
		Until(() => game.IsDuringEndRound(), 2);
		Assert.Equal(-1f, face.localScale.x);	// player 0's sentence is spoken
		Until(() => face.localScale.x == 1f, 3);	// then player 1's
		Until(() => game.IsDuringOutro(), 3);
		Assert.Equal(1f, face.localScale.x);	// the last player
	}

	[Fact]
	public void PresidentFiguresTakeTurns()
	{
		Stage("whitehouse");
		SpriteRenderer[] figures = Host.Find("Stage/President").GetComponentsInChildren<SpriteRenderer>();
		// Every figure starts at y = -1, so the first one found above 0.9 is the one that has
		// risen.
		Func<SpriteRenderer> risen = () => Array.Find(figures, f => f.transform.position.y > 0.9f);
		Assert.All(figures, f => Assert.Equal(-1f, f.transform.position.y));
		Until(() => risen() != null, 14);
		SpriteRenderer first = risen();
		Sprite sprite = first.sprite;
		Until(() => first.transform.position.y == -1f, 9);	// sunk back exactly
		Until(() => risen() != null, 19);
		Assert.NotSame(first, risen());
		Assert.NotSame(sprite, risen().sprite);
	}

	[Fact]
	public void MonsterSmilesThenIdles()
	{
		Stage("petstore");
		SpriteRenderer monster = Host.Find("Stage/Monster").GetComponent<SpriteRenderer>();
		Func<bool> smiling = () => monster.sprite.name.StartsWith("monster_smile");
		Assert.StartsWith("monster_idle", monster.sprite.name);
		Assert.InRange(Until(smiling, 10), 4.9f, 9.1f);
		// Until with 0.5 makes 30 checks, so the smile must end within half a second of showing.
		Until(() => !smiling(), 0.5f);
		Host.Frames(30);
		Assert.StartsWith("monster_idle", monster.sprite.name);
		// The second smile must come 4.4 to 9.1 s after the 30 idle frames above.
		Assert.InRange(Until(smiling, 10), 4.4f, 9.1f);
	}
}
