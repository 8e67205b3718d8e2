using UnityEngine;

public class Parallaxer : MonoBehaviour {

    public float distance;

    bool isPlaying = false;
    float placedY;

    /// <summary>
    /// Starts one distance below its placed position, so Play brings it up to where it was placed.
    /// </summary>
    public void Awake()
    {
        placedY = transform.position.y;
        transform.Translate(Vector3.down * distance);
    }

    public void Play(float duration)
    {
        // isPlaying keeps repeated Play or Pause calls from stacking offsets. The targets are fixed
        // heights, and a move still running is cancelled first.
        if(!isPlaying)
        {
            LeanTween.cancel(gameObject);
            LeanTween.moveY(gameObject, placedY, duration);
            isPlaying = true;
        }
    }

    public void Pause(float duration)
    {
        if (isPlaying)
        {
            LeanTween.cancel(gameObject);
            LeanTween.moveY(gameObject, placedY - distance, duration);
            isPlaying = false;
        }
    }
}
