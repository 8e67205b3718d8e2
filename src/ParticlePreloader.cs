/*
 * Instantiates each listed particle prefab once at z 5000, far from the play area, and turns
 * looping off on the copy.
 */
using UnityEngine;

public class ParticlePreloader : MonoBehaviour {

    public GameObject[] particlesSystems;

    public void LoadAll()
    {
        foreach(GameObject o in particlesSystems)
        {
            GameObject tParticle = Instantiate(o, new Vector3(0, 0, 5000), Quaternion.identity) as GameObject;
            tParticle.GetComponent<ParticleSystem>().loop = false;
        }
    }
}
