/*
 * Shows an inspector panel for one cat. A clone of the cat is spawned at a fixed spot, its name
 * and four stats are printed, and finger-up events route to skin changes, stat descriptions,
 * apply-to-all and close. Show(CatManager) opens the panel, or, when it is already open, rebuilds
 * it only for a cat with a different name. The description panel slides down on the first stat tap
 * and back up on a repeated tap of the same stat or when the inspector hides. The isUp and
 * descIsUp flags gate each transition.
 */
using UnityEngine;
using System;

public class CardInspector : MonoBehaviour {
	public CollectionMenu colMenu;
	public tk2dTextMesh nameText;
	public tk2dTextMesh foodDelayText;
	public tk2dButton nextSkinButton;
	public tk2dButton previousSkinButton;
	public tk2dButton energyStatButton;
	public tk2dButton moodStatButton;
	public tk2dButton affectionStatButton;
	public tk2dButton dietStatButton;
	public tk2dButton closeButton;
	public tk2dButton applyAllButton;
	private tk2dTextMesh energyText;
	private tk2dTextMesh moodText;
	private tk2dTextMesh affectionText;
	private tk2dTextMesh dietText;
	public GameObject descriptionPanel;
	public GameObject copyCatPosition;
	public tk2dTextMesh descriptionText;
	[Range(0.1f,1f)] public float descPanelSpeed;
	[Range(0.1f,1f)] public float inspectorScalingSpeed;
	private GameObject copyCat;
	public CatManager catManager { get; private set; }
	public bool isUp { get; private set; }
	private bool descIsUp = false;
	/// <summary>
	/// previousId and newId hold the last two stat ids passed to SetDescPanel; ShowDescPanel closes
	/// an open panel only when they are equal.
	/// </summary>
	private int previousId;
	private int newId;

	void Start() {
		GetComponent<FingerUpDetector>().Raycaster = GameObject.Find("GlobalRaycaster").GetComponent<ScreenRaycaster>();
		// Stat labels are found as children of their buttons, so each stat button needs a
		// tk2dTextMesh child.
		energyText = energyStatButton.GetComponentInChildren<tk2dTextMesh>();
		moodText = moodStatButton.GetComponentInChildren<tk2dTextMesh>();
		affectionText = affectionStatButton.GetComponentInChildren<tk2dTextMesh>();
		dietText = dietStatButton.GetComponentInChildren<tk2dTextMesh>();
	}

	public void Show(CatManager cat) {
		if(!isUp) {
			isUp = true;
			SetInspector(cat);
			Show();
		}
		else {
			// Cats are compared by name with the clone, so a cat sharing the shown cat's name is
			// not re-rendered.
			if(cat.catName != copyCat.GetComponent<CatManager>().catName)
				SetInspector(cat);
		}
	}

	public void Show() {
		// With a single costume there is nothing to cycle or spread, so the skin and apply-all
		// buttons are hidden.
		if(colMenu.gameManager.availableCostumes.Count==1) {
			previousSkinButton.gameObject.SetActive(false);
			nextSkinButton.gameObject.SetActive(false);
			applyAllButton.gameObject.SetActive(false);
		}
		else {
			previousSkinButton.gameObject.SetActive(true);
			nextSkinButton.gameObject.SetActive(true);
			applyAllButton.gameObject.SetActive(true);
		}
		// Scale starts at zero so the tween grows the panel in, and the Z move to -50 brings it
		// forward; Hide sends it back to 105.
		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, Vector3.one, inspectorScalingSpeed);
		LeanTween.moveLocalZ(gameObject, -50f, 0.01f);
		if(colMenu.gameManager.collectionMenuLayer.activeInHierarchy) {
			StopCoroutine("HideInfos");
			colMenu.gameManager.collectionMenuLayer.SetActive(false);
		}
		if(colMenu.gameManager.firstInspector) {
			colMenu.gameManager.ShowInfos();
			SaveManagerScript.SaveManager.SetData("Tuto_FirstInspector", false);
			colMenu.gameManager.firstInspector = false;
		}
	}

	public void Hide() {
		if(isUp) {
			AudioController.Play("chip_click");
			if(copyCat!=null) Destroy(copyCat);
			if(colMenu.gameManager.inspectorLayer.activeInHierarchy)
				colMenu.gameManager.inspectorLayer.SetActive(false);
			isUp = false;
			LeanTween.moveLocalZ(gameObject, 105f, 0.01f);
			// isUp is already false here, so ShowDescPanel takes its closing branch and plays no
			// sound.
			if(descIsUp) ShowDescPanel();
		}
	}

	private void SetInspector(CatManager cat) {
		// With the inspector and panel both up, this slides the panel away only when the last two
		// stat ids are equal.
		if(descIsUp) ShowDescPanel();
		if(copyCat!=null)
			Destroy(copyCat);
		AudioController.Play("chip_close");
		copyCat = Instantiate(cat.gameObject, copyCatPosition.transform.position, Quaternion.identity) as GameObject;
		copyCat.transform.parent = transform;
		copyCat.transform.localScale = Vector3.zero;
		CatManager tmpCat = copyCat.GetComponent<CatManager>();
		// The clone is reinitialised with Set, then given the source cat's costume; its collider
		// is disabled below so raycasts no longer hit it.
		tmpCat.Set();
		tmpCat.SetCostume(cat.costume);
		LeanTween.scale(copyCat,Vector3.one,0.4f);
		copyCat.collider.enabled = false;
		catManager = cat;
		SetName(cat.catName);
		SetStats();
	}

	private void SetName(string name) {
		GameManager.PrintData(nameText,name);
	}

	private void SetStats() {
		GameManager.PrintData(energyText, catManager.energy.ToString());
		GameManager.PrintData(moodText, catManager.mood.ToString());
		GameManager.PrintData(affectionText, catManager.affection.ToString());
		GameManager.PrintData(dietText, catManager.diet.ToString());
	}

	private void SetDescPanel(int id, string value) {
		previousId = newId;
		newId = id;
		GameManager.PrintData(descriptionText,value);
	}

	private void ApplyAll() {
		// Copies the inspected cat's costume onto every cat in the game's cat list.
		foreach(CatManager cat in colMenu.gameManager.catGame.cats) 
			cat.SetCostume(catManager.costume);
	}

	private void ShowDescPanel() {
		if(!descIsUp && isUp) {
			AudioController.Play("cat_jump");
			descIsUp = true;
			LeanTween.moveLocalY(descriptionPanel,-300f,0.25f);
		}
		else {
			// Example: tapping energy (id 1) then mood (id 2) leaves previousId 1 and newId 2, so
			// the panel stays down showing mood text; tapping mood again makes both 2 and slides
			// it back.
			if(previousId == newId || !isUp) {
				if(isUp) AudioController.Play("cat_jump");
				descIsUp = false;
				LeanTween.moveLocalY(descriptionPanel,0f,descPanelSpeed);
			}
		}
	}

	public void OnClose(tk2dButton source) {
		if(isUp) Hide();
	}

	private void OnFingerUp(FingerUpEvent evt) {
		if(evt.Selection == closeButton.gameObject) OnClose(closeButton);
		else if (evt.Selection == previousSkinButton.gameObject) {
			// Both the real cat and its clone are stepped, so the preview shows the same skin
			// change.
			if(catManager!=null)
				catManager.ChangeSuit(false);
			copyCat.GetComponent<CatManager>().ChangeSuit(false);
		}
		else if(evt.Selection == nextSkinButton.gameObject) {
			if(catManager!=null)
				catManager.ChangeSuit(true);
			copyCat.GetComponent<CatManager>().ChangeSuit(true);
		}
		else if(evt.Selection == energyStatButton.gameObject) {
			// Ids 1 to 4 tie each stat button to its description for the repeat-tap test in
			// ShowDescPanel.
			SetDescPanel(1, colMenu.gameManager.GetText("EnergyDesc"));
			ShowDescPanel();
		}
		else if(evt.Selection == moodStatButton.gameObject) {
			SetDescPanel(2, colMenu.gameManager.GetText("MoodDesc"));
			ShowDescPanel();
		}
		else if(evt.Selection == affectionStatButton.gameObject) {
			SetDescPanel(3, colMenu.gameManager.GetText("LoveDesc"));
			ShowDescPanel();
		}
		else if(evt.Selection == dietStatButton.gameObject) {
			SetDescPanel(4, colMenu.gameManager.GetText("DietDesc"));
			ShowDescPanel();
		}
		else if(evt.Selection == applyAllButton.gameObject) ApplyAll();
	}
}
