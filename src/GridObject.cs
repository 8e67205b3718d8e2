/*
 * Base for objects that sit on a branch of the grid. CatGame and GameManager drive each one
 * through Set, Init and DoState, and pass it taps and other objects' activations.
 */
using UnityEngine;

public abstract class GridObject : MonoBehaviour {

    public GridObjectType type;
    protected Vector3 lastPosition;

    //Cached values. Do not touch
    [HideInInspector] public CatGame cGame;
    [HideInInspector] public GameManager gManager;
    [HideInInspector] public Transform locationMarker;
    [HideInInspector] public CatBranch branch;
    [HideInInspector] public int roofIndex;
    [HideInInspector] public int branchIndex;

    public bool isOnRoof { get; protected set; }
    public bool isTouch { protected get; set; }

    /// <summary>
    /// Reads and clears the tap flag, so one tap set by OnTap makes Touch return true only once.
    /// </summary>
    protected bool Touch()
    {
        bool result = isTouch;
        isTouch = false;
        return result;
    }

    //Set the object
    public abstract void Set();

    public abstract void Init();

	public abstract void Reset();

	public abstract void DoState();

	public abstract void OtherActive_Callback(GridObject sender);

    public abstract void OnTap(TapGesture gesture);

    protected abstract void OnCompleteMoving();

    
}
