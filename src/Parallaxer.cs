using UnityEngine;

public class Parallaxer : MonoBehaviour {

    public float distance;

    bool isPlaying = false;

    /// <summary>
    /// Starts one distance below its placed position, so Play brings it up to where it was placed.
    /// </summary>
    public void Awake()
    {
        transform.Translate(Vector3.down * distance);
    }

    public void Play(float duration)
    {
        // isPlaying keeps repeated Play or Pause calls from stacking offsets.
        if(!isPlaying)
        {
            LeanTween.moveY(gameObject, transform.position.y + distance, duration);
            isPlaying = true;
        }
    }

    public void Pause(float duration)
    {
        if (isPlaying)
        {
            LeanTween.moveY(gameObject, transform.position.y - distance, duration);
            isPlaying = false;
        }
    }
}
