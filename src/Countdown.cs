/*
 * Shows a scaled-in countdown on a text mesh, then switches the game to its play state.
 * LaunchCountdown shows the first value at once, and Update then calls Tic every unitDuration plus
 * 0.2 seconds until the value drops below zero. For 3 the screen reads 3, 2, 1, then the GO text,
 * and the fifth tick stops and changes state.
 */
using UnityEngine;

public class Countdown : MonoBehaviour {

	[Range(0.1f,1f)]
	public float unitDuration;
	[HideInInspector]
	public CatGame catGame;
	private tk2dTextMesh counter;
	private bool counting = false;
	private float nextTic = 0;
	private int printTime;
	private float variation;

	private void Awake () {
		counter = GetComponent<tk2dTextMesh>();
	}

	// Update is called once per frame
	void Update () {
		if(nextTic < Time.time && counting)
			Tic ();
	}
	
	public void LaunchCountdown (int seconds) {
		printTime = seconds;
		GameManager.PrintData(counter, printTime.ToString());
		Tic ();
	}

	private void Tic () {
		// The final tick returns before the scale tween, so the text stays at zero scale once the
		// countdown ends.
		counter.transform.localScale = Vector3.zero;
		nextTic = Time.time + unitDuration + 0.2f;

		if(printTime > 0) {
			counter.text = printTime.ToString();
			AudioController.Play("chip_click");
		}
		else if(printTime == 0) {
			counter.text = catGame.gameManager.GetText("CountGO");
		}
		else {
			StopCountdown();
			catGame.gameManager.ChangeState(GameState.Game);
			return;
		}

		counter.Commit ();
		LeanTween.scale(counter.gameObject, Vector3.one, unitDuration, "ease", LeanTweenType.easeOutBack);
		printTime -= 1;

		if(!counting)
			counting = true;
	}

	public void StopCountdown () {
		nextTic = float.PositiveInfinity;
		counting = false;

		counter.Commit();
	}
}
