/*
 * Lays out the branch list as a vertical stack and fills it either as the card collection or as
 * hand help. It records the menu's resting position, with topY 1200 units above it, and shows the
 * tutorial info the first time each view opens. CleanCollection clears every branch and puts the
 * menu back where the last launch found it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CollectionMenu : MonoBehaviour {

	public List<CatBranch> branches = new List<CatBranch>();
	public GameManager gameManager;
	public CardInspector cardInspector;
	public GameObject petFood;
	[HideInInspector]
	public float topY;
	[HideInInspector]
	public float downY;

	private Vector3 initPos;

	public void Launch () {
		int height = 0;
		int branchCount = branches.Count;
		int roundPos = 0;

		while(branchCount > 0) {
			Vector2 pos = new Vector2(0, 50);
			// Branches are stacked from the last one down: the last sits at y 50, the one before
			// it at -110, and with 13 branches the first lands at -1870.
			pos.y -= (160 * roundPos) + height;

			branches[branchCount - 1].transform.localPosition = pos;
			branchCount -= 1;
			roundPos += 1;
		}

		// Branches 0 to 12 receive collection values 2 to 14, so the list needs at least 13
		// entries.
		for(int i=2; i<15; i++) {
			branches[i-2].catGame = gameManager.catGame;
			branches[i-2].helpHandName.gameObject.SetActive(false);
			branches[i-2].InitializeCollection(i);
		}

		initPos = gameManager.collectionMenu.transform.localPosition;
		downY = initPos.y;
		topY = downY + 1200;

		if(gameManager.firstCollection) {
			gameManager.ShowInfos();
			SaveManagerScript.SaveManager.SetData("Tuto_FirstCollection", false);
			gameManager.firstCollection = false;
		}

		EnablePetFood(true);
	}

	public void LaunchHelp () {
		int height = 0;
		int branchCount = branches.Count;
		int roundPos = 0;
		
		while(branchCount > 0) {
			Vector2 pos = new Vector2(0, 50);
			pos.y -= (210 * roundPos) + height;
			
			branches[branchCount - 1].transform.localPosition = pos;
			branchCount -= 1;
			roundPos += 1;
		}

		int fill = 12;
		// Fills from index 12 downward: help entry 0 goes to branch 12 and entry 9 to branch 3,
		// leaving branches 0 to 2 unchanged.
		for(int i=0; i<10; i++) {
			branches[fill].catGame = gameManager.catGame;
			branches[fill].helpHandName.gameObject.SetActive(true);
			branches[fill].InitializeHelp(i);
			fill -= 1;
		}

		initPos = gameManager.collectionMenu.transform.localPosition;
		downY = initPos.y;
		topY = downY + 1200;

		if(gameManager.firstHandHelp) {
			gameManager.ShowInfos();
			SaveManagerScript.SaveManager.SetData("Tuto_FirstHandHelp", false);
			gameManager.firstHandHelp = false;
		}
	}

	public void EnablePetFood (bool val) {
		if(val)
			LeanTween.moveLocalX(petFood, -252, 0.5f, "ease", LeanTweenType.easeOutSine);
		else
			LeanTween.moveLocalX(petFood, -400, 0.5f, "ease", LeanTweenType.easeInSine);
	}

	public void CleanCollection (float time) {
		foreach(CatBranch branche in branches) {
			branche.Clean();
		}
	
		gameManager.collectionMenu.transform.localPosition = initPos;
	}
}
