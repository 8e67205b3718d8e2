/*
 * A pause menu built on PopingMenu. Awake hands the base class its start, open and close handlers.
 * Opening records the time, gives the menu button its back sprites, and moves and scales the menu
 * to openLoc; closing restores the pause sprites, the starting position and a scale of 0.6.
 */
using UnityEngine;

public class PauseMenu : PopingMenu {

    public float startTime { get; private set; }
    public LeanTweenType menuOpenTweenType;
    public LeanTweenType menuCloseTweenType;
    [Range(0.1f , 1f)]
    public float openDelay;

    public tk2dButton menuButton;

    public Transform openLoc;

    Vector3 startPos;
    Vector3 openPos;

    void Awake()
    {
        OnStart = DoOnStart;
        OnClose = OnCloseMenu;
        OnOpen = OnOpenMenu;
    }

    void DoOnStart()
    {
        // Both positions are captured here, so openLoc and the menu's resting spot must be in
        // place when the start hook runs.
        openPos = openLoc.position;
        startPos = transform.position;
        Init();
        SetAllActive(false); 
    }

    void OnOpenMenu()
    {
        // PopUp.Hide adds the time since this moment to the cat game's sleep timeout.
        startTime = Time.time;
        menuButton.buttonDownSprite = "Retour_patte_active";
        menuButton.buttonPressedSprite = "Retour_patte_active";
        menuButton.buttonUpSprite = "Retour_patte";
        menuButton.UpdateSpriteIds();
        menuButton.GetComponent<tk2dSprite>().SetSprite("Retour_patte");

		LeanTween.move(gameObject, openPos, openDelay, new object[] { "ease", menuOpenTweenType });
		LeanTween.scale(gameObject, Vector3.one, 0.2f);
    }

    void OnCloseMenu()
    {
        menuButton.buttonDownSprite = "Pause_active";
        menuButton.buttonPressedSprite = "Pause_active";
        menuButton.buttonUpSprite = "Pause";
        menuButton.UpdateSpriteIds();
        menuButton.GetComponent<tk2dSprite>().SetSprite("Pause");

		LeanTween.move(gameObject, startPos, openDelay, new object[] { "ease", menuCloseTweenType });
		LeanTween.scale(gameObject, new Vector3(0.6f,0.6f,0.6f), 0.2f);
    }

}
