/*
 * A one-shot dialog. Show brings it in with the chosen animation and pauses the cat game; Hide
 * plays the reverse animation, resumes the game and destroys the object when the tween completes.
 * Callers fill in the texts and OnRed or OnGreen before showing it. Finger-up events are matched
 * against the three buttons, and green and red wait for the hide to finish before running their
 * callback, unless closeOnGreen is off.
 */
using UnityEngine;

public class PopUp : MonoBehaviour {

    /// <summary>
    /// When this is false, green runs OnGreen at once and leaves the pop-up open.
    /// </summary>
    public bool closeOnGreen = true;

    [Range(0.1f, 1f)]
    public float showingSpeed;                      //Showing time
    [Range(0f, 1000f)]
    public float showingDistance;                   //Showing distance if teleportation

    /// <summary>
    /// True from a Show until the next Hide; OnFingerUp reads it.
    /// </summary>
    bool isUp = false;

    //Inputs
    public tk2dButton closeButton;
    public tk2dButton greenButton;
    public tk2dTextMesh greenText;
    public tk2dButton redButton;
    public tk2dTextMesh redText;
    public tk2dTextMesh titleText;
    public tk2dTextMesh messageText;
    public tk2dTextMesh errorText;

    //Outputs
    public ActionDelegate OnRed;
    public ActionDelegate OnGreen;
    /// <summary>
    /// Set by the red or green handler, and run by HideComplete just before the object is
    /// destroyed.
    /// </summary>
    ActionDelegate OnHideComplete;

    public HideMethode hideMethode;

    public ShowMethode showMethode;

    GameManager gameManager;

	// Use this for initialization
	void Awake ()
    {
        // Requires a GameObject named GlobalRaycaster with a ScreenRaycaster, and one tagged
        // GameController with a GameManager.
        GetComponent<FingerUpDetector>().Raycaster = GameObject.Find("GlobalRaycaster").GetComponent<ScreenRaycaster>();
        gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
	}

    public void SetTitle(string text)
    {
        titleText.text = text;
        // Commit pushes the new text to the tk2d mesh.
        titleText.Commit();
    }

    public void SetMessage(string text)
    {
        messageText.text = text;
        messageText.Commit();
    }

    public void SetGreenText(string text)
    {
        greenText.text = text;
        greenText.Commit();
    }

    public void SetRedText(string text)
    {
        redText.text = text;
        redText.Commit();
    }

    public void HideCloseButton(bool val)
    {
        // Passing true hides the button and false shows it; the other Hide methods below follow
        // the same rule.
        if(val)
        {
            closeButton.gameObject.SetActive(false);
        }
        else
        {
            closeButton.gameObject.SetActive(true);
        }
    }
    
	public void HideRedButton(bool val)
    {
        if(val)
        {
            redButton.gameObject.SetActive(false);
        }
        else
        {
            redButton.gameObject.SetActive(true);
        }
    }

	public void HideGreenButton(bool val)
	{
		if(val)
		{
			greenButton.gameObject.SetActive(false);
		}
		else
		{
			greenButton.gameObject.SetActive(true);
		}
	}

    public void HideErrorText(bool val)
    {
        if(val)
        {
            errorText.gameObject.SetActive(false);
        }
        else
        {
            errorText.gameObject.SetActive(true);
        }
    }
	//A called to show the PopUp
	public void Show()
	{
        gameManager.ShowBackground(true);

		// The cat game is paused only in the Game state, and Hide checks the same state before
		// resuming it.
		if(gameManager.GetState() == GameState.Game)
		{
			gameManager.catGame.isRunning = false;
		}
		switch(showMethode)
		{
		case ShowMethode.Scale:
			ShowScale();
			break;
		// Each case passes a signed distance: the pop-up is first offset by that distance and then
		// tweened back.
		case ShowMethode.Right:
			ShowX(-showingDistance);
			break;
		case ShowMethode.Left:
			ShowX(showingDistance);
			break;
		case ShowMethode.Up:
			ShowY(-showingDistance);
			break;
		case ShowMethode.Down:
			ShowY(showingDistance);
			break;
		}
	}

	//Call to hide it
	public void Hide()
	{
        AudioController.Play("whoosh");

        gameManager.ShowBackground(false);

		if(gameManager.GetState() == GameState.Game)
		{
            // Adds the length of the pause to the sleep timeout. For example, a pause menu opened
            // at 30 s with the pop-up hidden at 42 s adds 12 s.
            gameManager.catGame.currentSleepTimeout += Time.time - gameManager.pauseMenu.startTime;
			gameManager.catGame.isRunning = true;
		}
		switch(hideMethode)
		{
		case HideMethode.Scale:
			HideScale();
			break;
		case HideMethode.Right:
			// The hide tweens move to an absolute local x or y of plus or minus showingDistance,
			// not to an offset from the current spot.
			HideX(showingDistance);
			break;
		case HideMethode.Left:
			HideX(-showingDistance);
			break;
		case HideMethode.Up:
			HideY(showingDistance);
			break;
		case HideMethode.Down:
			HideY(-showingDistance);
			break;
		}
	}

	//Called when the hiding effect has ended
	void HideComplete ()
	{
        // LeanTween calls this when the tween completes, because the onComplete option names it as
        // a string. The callback runs before Destroy, while the object still exists.
        if (OnHideComplete != null)
        {
            OnHideComplete();
        }
		Destroy(gameObject);
	}

    void ShowScale()
    {
        isUp = true;
        LeanTween.scale(gameObject, Vector3.one, showingSpeed);
    }

    void HideScale()
    {
        isUp = false;
        LeanTween.scale(gameObject, Vector3.zero, showingSpeed, new object[] { "onComplete", "HideComplete" });
    }
	
	void ShowY (float distance) 
	{
		isUp = true;
        // Offsets the world position by distance, then tweens local y back by the same amount. For
        // example, Up with a distance of 300 starts 300 lower and rises 300.
        transform.position += new Vector3(0, distance, 0);
		transform.localScale = Vector3.one;
		LeanTween.moveLocalY(gameObject, transform.localPosition.y - distance ,showingSpeed, new object[0]);
	}
	
	void HideY (float distance) 
	{
		isUp = false;
		LeanTween.moveLocalY(gameObject, distance, showingSpeed, new object[] { "onComplete", "HideComplete" });
	}

	void ShowX (float distance) 
	{
		isUp = true;
        transform.position += new Vector3(distance, 0, 0);
        transform.localScale = Vector3.one;
		LeanTween.moveLocalX(gameObject, transform.localPosition.x - distance ,showingSpeed, new object[0]);
	}
	
	void HideX (float distance) 
	{
		isUp = false;
		LeanTween.moveLocalX(gameObject, distance, showingSpeed, new object[] { "onComplete", "HideComplete" });
	}

	void OnPressClose(tk2dButton source)
	{
		Hide();
        // Close also stops the handheld activity indicator and turns game touch back on.
        Handheld.StopActivityIndicator();
        gameManager.touchEnabled = true;
    }

	void OnPressGreen(tk2dButton source)
	{
        if (OnGreen != null)
        {
            if(closeOnGreen)
            {
				// Hide only starts the tween, so OnHideComplete, assigned right after it, is still
				// set by the time HideComplete runs.
				Hide();
                
                OnHideComplete = OnGreen;
            }
			else
			{
				OnGreen();
			}
        }
        else
        {
            Hide();
        }
	}

	void OnPressRed(tk2dButton source)
	{
        if (OnRed != null)
        {
            Hide();
            OnHideComplete = OnRed;
        }
        else
        {
            Hide();
        }
	}

    /// <summary>
    /// Buttons are matched by the raycast selection on finger up, not by tk2dButton events.
    /// Once the popup hides, its buttons no longer answer.
    /// </summary>
    void OnFingerUp(FingerUpEvent evt)
    {
        if (!isUp)
            return;
        // Close is checked first. A selection that matches none of the three buttons does nothing.
        if(evt.Selection == closeButton.gameObject)
        {
            OnPressClose(closeButton);
        }
        else if (evt.Selection == redButton.gameObject)
        {
            OnPressRed(redButton);
        }
        else if (evt.Selection == greenButton.gameObject)
        {
            OnPressGreen(greenButton);
        }

    }



}
