/*
 * Plays a one-shot visual effect: each public effect method tilts the object randomly and tweens
 * its scale or position over delay seconds. On completion it either plays the first child particle
 * system and destroys the object duration seconds later, or, for the EnterAndOut exit, destroys it
 * at once. Destruction also removes it from the game's central feedback list when a game is set.
 */
using UnityEngine;
using System.Collections;

public class Feedback : MonoBehaviour {

	public FeedbackType type;
	[HideInInspector]
	public CatGame cGame;
	[Range(0.1f, 5.0f)]
	public float duration;
	[Range(0.1f, 1.0f)]
	public float delay;
	public LeanTweenType easeType1;
	public LeanTweenType easeType2;
	public int distance;
	[Range(0f, 90f)]
	public float rotationRange;
	[HideInInspector]
	public bool isRunning = false;

	private float launchTime;
	private float endTime;
	private ParticleSystem[] systems;
	private float minDuration;

	// Use this for initialization
	void Start () {
		systems = gameObject.GetComponentsInChildren<ParticleSystem>();
		
		// Raises duration to at least the longest child particle system duration, so the object is
		// not destroyed before its particles finish.
		foreach(ParticleSystem system in systems) {
			if(minDuration < system.duration)
				minDuration = system.duration;

			if(duration < minDuration)
				duration = minDuration;
		}

		if (type == FeedbackType.actions)
			transform.Translate(10, Random.Range(-10, 10), -5);
	}

	private void OnDestroy () {
		if(cGame != null && cGame.centralFeedbacks.Contains(gameObject))
			cGame.centralFeedbacks.Remove(gameObject);
	}

	private void Set () {
		transform.Rotate(0, 0, Random.Range(-rotationRange, rotationRange));
	}

	public void Zoom () {
		Set ();
		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, Vector3.one, delay, "ease", easeType1, "onComplete", "EffectComplete");
	}

    public void Falling() {
        Set();
        transform.localScale = new Vector3(2f, 2f, 2f);
        LeanTween.scale(gameObject, Vector3.one, delay, "ease", LeanTweenType.easeOutBounce, "onComplete", "EffectComplete");
    }

	public void PopAndDown () {
		Set ();
		LeanTween.moveLocalY(gameObject, transform.position.y - distance, delay, "ease", easeType1, "onComplete", "EffectComplete");
	}
	
	public void PopAndUp () {
		Set ();
		LeanTween.moveLocalY(gameObject, transform.position.y + distance, delay, "ease", easeType1, "onComplete", "EffectComplete");
	}

	public void DropDown () {
		Set ();
		transform.Translate(0, 500, 0);
		LeanTween.moveLocalY(gameObject, -500, delay, "ease", easeType1, "onComplete", "EffectComplete");
	}

	public void PopUp () {
		Set ();
		transform.Translate(0, -1000, 0);
		LeanTween.moveLocalY(gameObject, 1000, delay, "ease", easeType1, "onComplete", "EffectComplete");
	}

	public void EnterAndOut (bool goToRight) {
		Set ();
		// Starts 1000 units on the side opposite the exit: going right starts at -1000, so
		// EnterComplete sees a negative offset and calls OutRight, while going left starts at
		// +1000 and leaves by OutLeft.
		int decal = 0;
		if(goToRight)
			decal -= 1000;
		else
			decal += 1000;
		
		transform.Translate(decal, 0, 0);
		LeanTween.moveLocalX(gameObject, 0, delay, "ease", easeType1, "onComplete", "EnterComplete", "onCompleteParam", decal);
	}

	private void EnterComplete (float decal) {
		if(decal > 0)
			StartCoroutine(OutLeft(duration));
		else
			StartCoroutine(OutRight(duration));
	}

	private IEnumerator OutRight (float waitTime) {
		yield return new WaitForSeconds(waitTime);
		LeanTween.moveLocalX(gameObject, 1000, delay, "ease", easeType2, "onComplete", "EffectCompleteInstant");
	}

	private IEnumerator OutLeft (float waitTime) {
		yield return new WaitForSeconds(waitTime);
		LeanTween.moveLocalX(gameObject, -1000, delay, "ease", easeType2, "onComplete", "EffectCompleteInstant");
	}

	private void EffectComplete () {
		// Plays the particles here only when they did not already start on awake.
		if(systems.Length > 0 && !systems[0].playOnAwake)
			systems[0].Play();
		
		StartCoroutine(Reset (duration));
	}

	private void EffectCompleteInstant () {
		Destroy(gameObject);
	}

	private IEnumerator Reset (float waitTime) {
		yield return new WaitForSeconds(waitTime);
		Destroy(gameObject);
	}
}
