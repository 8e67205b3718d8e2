using UnityEngine;

//This script stops a looped particle after a certain time.

[RequireComponent(typeof(ParticleSystem))]
public class CFX3_AutoStopLoopedEffect : MonoBehaviour {

	public float effectDuration = 2.5f;
	private float myTimer;
	
	/// <summary>
	/// Restarting the countdown on each enable lets a reused effect stop again after effectDuration
	/// seconds.
	/// </summary>
	void OnEnable () {
		myTimer = effectDuration;
	}
	
	void Update () {
		if (myTimer>0)
		{
			myTimer-=Time.deltaTime;
			if (myTimer<=0)
			{
				particleSystem.Stop(true);
				CFX3_Demo_Translate scr = gameObject.GetComponent<CFX3_Demo_Translate>();
				if (scr!=null) scr.enabled = false;
			}
		}
	}
}
