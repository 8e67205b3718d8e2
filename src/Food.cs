using UnityEngine;

public class Food : MonoBehaviour {

	public PetFood type;
	public int stock;
	public tk2dTextMesh counter;
	public GameObject foodCan;
	public Food source {get; private set;}

	public bool Add (int quantity) {
		bool clean = true;
		stock += quantity;
		// Stock is capped at 99, and false is returned when it reaches the cap.
		if(stock >= 99) { stock = 99; clean = false; }
		GameManager.PrintData(counter, stock.ToString());

		return clean;
	}

	public bool Remove (int quantity) {
		bool clean = true;
		stock -= quantity;
		// Stock may go negative here; false means the requested quantity was zero or less.
		if(quantity <= 0) { quantity = 0; clean = false; }
		GameManager.PrintData(counter, stock.ToString());

		return clean;
	}

	public void SetSource (GameObject src) {
		source = src.GetComponent<Food>();
	}

	public void SaveFood () {
		// The save key is made from the food type name, so renaming an enum member orphans its
		// saved stock.
		SaveManagerScript.SaveManager.SetData("PetFood" + type.ToString(), stock);
	}

	public void LoadFood (int def) {
		stock = (int)SaveManagerScript.SaveManager.GetData("PetFood" + type.ToString(), def);
		GameManager.PrintData(counter, stock.ToString());
	}
}
