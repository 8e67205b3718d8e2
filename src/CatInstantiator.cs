/*
 * Builds the game's cats, one for every pairing of a CatSuit value with a CatRank value, and keeps
 * their looks in SaveManager. Load refills a pool of names from the game's text, destroys any cats
 * already in the list, then instantiates the prefab per pairing. SetCat fills each cat from saved
 * keys prefixed with the object's name, drawing a name or a random look where nothing is saved.
 * Cats with new data are written back, and the store is saved once.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using SaveManagerScript;

///=====================================================================
///
/// Class handling instnatiating all the cats in the game.
///
///=====================================================================
public class CatInstantiator : MonoBehaviour
{

    public GameObject catPrefab;

    public CatGame catGame;

    private List<string> nameList = new List<string>();

    //***************************************************
    //** Save list ************************************
    //***************************************************
    public void SaveAll(List<CatManager> list)
    {
        foreach (CatManager manager in list)
        {
            // Writes only name, eyes and mouth; the food, energy, mood, affection and diet keys
            // that SetCat reads are not written here.
            Save(manager);
        }
    }

    public void Save(CatManager cat)
    {
        // Keys use the GameObject name, so they match only once Load has set it to "Cat" + suit +
        // rank.
        SaveManager.SetData(cat.name + "_name", cat.catName);
        SaveManager.SetData(cat.name + "_eyes", cat.catEyes);
        SaveManager.SetData(cat.name + "_mouth", cat.catMouth);
    }

    //***************************************************
    //** Load ***** ***********************************
    //***************************************************
    public List<CatManager> Load(List<CatManager> list) 
    {
        // The pool is refilled on every call, so a second Load starts again from the 52 names.
        nameList.Clear();
        for (int i = 0; i < 52; i++)
        {
            nameList.Add(catGame.gameManager.GetText("CatName_" + i));
        }

        //Destroy original cats, if any
        if (list.Count > 0)
        {
            // The entry is removed from the list before its GameObject is destroyed, so the loop
            // ends when the list is empty.
            while (list.Count > 0)
            {
                GameObject go = list[0].gameObject;
                list.Remove(list[0]);
                GameObject.Destroy(go);
            }
        }

        // Set when any cat lacked saved data, so the store is written once after all cats exist
        // instead of once per cat.
        bool newData = false;


        // Every new cat appears at y = -500.
        Vector3 pos = new Vector3(0, -500, 0);
        foreach (CatSuit cSuit in Enum.GetValues(typeof(CatSuit)))
        {
            foreach (CatRank cRank in Enum.GetValues(typeof(CatRank)))
            {
                GameObject newCat = Instantiate(catPrefab, pos, Quaternion.identity) as GameObject;
                CatManager manager = newCat.GetComponent<CatManager>();
                manager.cGame = catGame;
                manager.gManager = catGame.gameManager;
                list.Add(manager);
                manager.suit = cSuit;
                manager.rank = cRank;
                newCat.name = "Cat" + cSuit.ToString() + cRank.ToString();
                if (SetCat(manager, newCat.name))
                {
                    newData = true;
                    Save(manager);
                }
            }
        }

        if (newData)
            SaveManager.Save();

        return list;
    }

    private bool SetCat(CatManager cat, string name)
    {
        bool newData = false;

        // NAME
        string savedName = (string)SaveManager.GetData(name + "_name", "none");
        // "none" marks a missing name. A saved name is taken out of the pool so that later random
        // draws skip it.
        if (savedName != "none") {
            cat.catName = savedName;
            nameList.Remove(savedName);
        }
        // If the previous step failed
        else
        {
            cat.catName = GetName(name);
            newData = true;
        }


        //EYES
        int savedEyes = (int)SaveManager.GetData(name + "_eyes", 0);
        // Zero marks a missing value, which is why generated looks start at 1.
        if (savedEyes != 0)
        {
            cat.catEyes = savedEyes;
        }
        // If the previous step failed
        else
        {
            // The upper bound of Random.Range is exclusive for ints, so eyes fall in 1–3 and mouth
            // in 1–5.
            cat.catEyes = UnityEngine.Random.Range(1, 4);
            newData = true;
        }

        // MOUTH
        int savedMouth = (int)SaveManager.GetData(name + "_mouth", 0);
        if (savedMouth != 0)
        {
            cat.catMouth = savedMouth;
        }
        // If the previous step failed
        else
        {
            cat.catMouth = UnityEngine.Random.Range(1, 6);
            newData = true;
        }


        //-- FOOD BONUS DELAY
        string dateAsString = (string)SaveManager.GetData(name + "_food_delay", "none");
        if (dateAsString != "none")
        {
            // DateTime.Parse throws if the stored text is not a date it can read.
            cat.foodBonus_EndTime = DateTime.Parse(dateAsString);
        }
        else 
        {
            cat.foodBonus_EndTime = DateTime.Now;
        }
        // --

        cat.bonusActive = (bool)SaveManager.GetData(name + "_food", false);
        cat.energy = (int)SaveManager.GetData(name + "_energy", 0);
        cat.mood = (int)SaveManager.GetData(name + "_mood", 0);
        cat.affection = (int)SaveManager.GetData(name + "_affection", 0);
        cat.diet = (int)SaveManager.GetData(name + "_diet", 0);


        // Level is the sum of the four stats; for example, energy 2, mood 1, affection 3 and diet
        // 0 give level 6.
        cat.level = cat.energy + cat.mood + cat.affection + cat.diet;

        cat.Set();
        cat.Init();

        return newData;
    }

    /// <summary>
    /// Gets a random name from the NameList
    /// </summary>
    /// <returns>Name</returns>
    private string GetName(string name)
    {
        // The pool must hold at least one name: an empty pool gives index 0 and an out-of-range
        // exception. A drawn name is removed so that no later cat receives it.
        int index = UnityEngine.Random.Range(0, nameList.Count);
        string drawnName = nameList[index];
        nameList.Remove(drawnName);
        return drawnName;
    }
}
