/*
 * Runs one nest on a branch as a state machine ticked by DoState. Each tap in Idle costs a touch
 * and starts a shake, and when the shake ends with no touches left the nest hatches and pays the
 * reward rolled in Set. A bomb nest also counts down as nearby objects activate, and at zero it
 * explodes and costs actions. The shake end and the move end only queue nextState, which the next
 * DoState applies before it reads taps. Hatching and exploding both take the nest out of the
 * game's lists, free its branch slot and destroy it.
 */
using UnityEngine;
using Spine;
using UnityEngine.SocialPlatforms;
public class NestManager : GridObject
{
    private TrackEntry anim;

    public SkeletonAnimation skeletonAnim { get; private set; }
    public NestReward rewardType { private get; set; }

    /// <summary>
    /// The number of taps needed to hatch; it is copied into touchLeft at Awake and also sets the
    /// crack thresholds in DoState.
    /// </summary>
    public int touchNeeded;
    /// <summary>
    /// Hatch pays this percentage of cGame.scoreToLevel as points.
    /// </summary>
    [Range(0, 100)]
    public int scoreReward;
    public int actionsReward;
    /// <summary>
    /// Must be set before Set, which reads it to show or hide the countdown; it also picks the left
    /// attachment and lets OtherActive_Callback run the countdown.
    /// </summary>
    public bool isBomb { private get; set; }

    public int explosionCooldown;
    /// <summary>
    /// The number of actions passed to cGame.LooseAction when the bomb explodes.
    /// </summary>
    public int explosionLoss;

    public tk2dTextMesh countdown;

    public GameObject touchedParticle;
    public GameObject destroyedParticle;
    public GameObject explosionParticle;
    int touchLeft;
    /// <summary>
    /// Crack stage from 0 to 3, shown on the right attachment. It only rises, because each update
    /// in DoState requires brokeState to be below the new stage.
    /// </summary>
    int brokeState = 0;

    //FEEDBACKS
    public GameObject basicFoodFeedback;
    public GameObject energyFoodFeedback;
    public GameObject moodFoodFeedback;
    public GameObject loveFoodFeedback;
    public GameObject dietFoodFeedback;
    public GameObject packFoodFeedback;

    [HideInInspector]
    public NestState currentState = NestState.None;
    [HideInInspector]
    public NestState nextState = NestState.None;
    [HideInInspector]
    public NestState startState = NestState.Idle;

    AudioObject shakingSound;

    void Awake()
    {
        skeletonAnim = gameObject.GetComponent<SkeletonAnimation>();
        touchLeft = touchNeeded;
    }


    public override void Set()
    {
        transform.Translate(0, 0, -5);
        if (!isBomb)
        {
            countdown.gameObject.SetActive(false);
        }
        else
        {
            GameManager.PrintData(countdown, explosionCooldown.ToString());
        }

        // Random.Range with ints excludes the maximum, so random runs from 0 to 99. 0 to 75 gives
        // None (76%), 76 to 85 Score (10%), 86 to 95 Actions (10%) and 96 to 99 Food (4%).
        int random = UnityEngine.Random.Range(0, 100);
        if (random <= 75)
        {
            rewardType = NestReward.None;
        }
        else if (random <= 85)
        {
            rewardType = NestReward.Score;
        }
        else if (random <= 95)
        {
            rewardType = NestReward.Actions;
        }
        else
        {
            rewardType = NestReward.Food;
        }

        Init();
    }

    public override void Init()
    {
        InitLeft();
        InitRight();
    }

    public override void Reset()
    {
        // Removes this object from cGame.specialObjects if it is listed there, then destroys the
        // GameObject. Hatch and OnExploding call this as their last step.
        if (cGame.specialObjects.Contains(gameObject.GetComponent<GridObject>()))
        {
            cGame.specialObjects.Remove(gameObject.GetComponent<GridObject>());
        }
        Destroy(gameObject);
    }



    public void InitLeft()
    {
        string skin = "OEUF_";

        if (isBomb)
        {
            skin += "BOMBE";
        }
        else
        {
            skin += "GAUCHE";
        }

        skeletonAnim.skeleton.SetAttachment("OEUF_GAUCHE", skin);
    }

    public void InitRight()
    {
        // The attachment name ends with brokeState, so the skeleton needs one attachment for each
        // stage from 0 to 3.
        skeletonAnim.skeleton.SetAttachment("OEUF_DROITE", "OEUF_" + brokeState.ToString());
    }

    void CreateFeedback(GameObject prefab)
    {
        Vector3 pos = Vector3.zero;

        // The type is read from the prefab, and the clone's own Feedback is fetched afterwards to
        // receive cGame and start Zoom. Food feedback spawns at the nest with z set to 10; any
        // other type spawns at the origin.
        Feedback f = prefab.GetComponent<Feedback>();

        if (f.type == FeedbackType.food)
        {
            pos = transform.position;
            pos.z = 10f;
        }

        GameObject feedback = Instantiate(prefab, pos, prefab.transform.rotation) as GameObject;
        f = feedback.GetComponent<Feedback>();
        f.cGame = cGame;
        f.Zoom();
    }

    void RunCountdown()
    {
        // One step for each nearby activation. At 0 or below, the nest is queued to explode on the
        // next DoState.
        explosionCooldown--;
        GameManager.PrintData(countdown, explosionCooldown.ToString());

        if (explosionCooldown <= 0)
        {
            nextState = NestState.Exploding;
        }
    }

    void Hatch()
    {
        switch (rewardType)
        {
            case NestReward.None:
                break;

            case NestReward.Score:
                // Integer math with the field overwritten: 20 percent of a scoreToLevel of 500
                // gives 20 * 500 / 100 = 100 points.
                scoreReward = scoreReward * cGame.scoreToLevel / 100;
                cGame.GainScore(scoreReward);
                break;

            case NestReward.Actions:
                cGame.GainAction(actionsReward);
                break;

            case NestReward.Food:
                int random = UnityEngine.Random.Range(0, 100);

                if (random == 0)                // 1% chance for 5 capsules
                {
                    cGame.GainReward(5, 1);
                    CreateFeedback(packFoodFeedback);
                }
                else if (random <= 75)           // 75% chance for basic capsule
                {
                    cGame.GainReward(0, 1);
                    CreateFeedback(basicFoodFeedback);
                }
                else if (random > 75)            // 24% for normal capsule
                {
                    // Random.Range(1, 5) gives 1 to 4. The same number is both the reward type
                    // passed to GainReward and the choice of feedback below.
                    int type = UnityEngine.Random.Range(1, 5);

                    cGame.GainReward(type, 1);

                    switch (type)
                    {
                        case 1:
                            CreateFeedback(energyFoodFeedback);
                            break;

                        case 2:
                            CreateFeedback(loveFoodFeedback);
                            break;

                        case 3:
                            CreateFeedback(moodFoodFeedback);
                            break;

                        case 4:
                            CreateFeedback(dietFoodFeedback);
                            break;
                    }

                }

                break;
        }

        AudioController.Play("whoosh");

        Instantiate(destroyedParticle, transform.position, destroyedParticle.transform.rotation);

        cGame.scoreEvtManager.nest++;

        cGame.scoreEvtManager.ObjectEvent();

        // After reporting the activation, the nest leaves the grid and branch lists and marks its
        // branchIndex slot as available, then Reset destroys it.
        cGame.ObjectActivated(this);
        cGame.objectInGrid.Remove(this);
        branch.objects.Remove(this);
        branch.availableSlots[branchIndex] = true;
        Reset();
    }

    void OnExploding(Spine.AnimationState state, int trackIndex)
    {
        // Runs when the Shake animation queued by the Exploding state ends. It turns touch back
        // on, charges explosionLoss actions at the nest's position, and removes the nest the same
        // way Hatch does.
        AudioController.Play("explosion");
        Vector3 pos = transform.position;
        pos.z -= 50f;
        Instantiate(explosionParticle, pos, Quaternion.identity);
        gManager.touchEnabled = true;
        cGame.LooseAction(explosionLoss, transform.position);
        cGame.ObjectActivated(this);
        cGame.objectInGrid.Remove(this);
        branch.objects.Remove(this);
        branch.availableSlots[branchIndex] = true;
        Reset();
    }

    void OnShakingEnd(Spine.AnimationState state, int trackIndex)
    {
        // When the shake ends with no touches left, the nest hatches; otherwise it goes back to
        // Idle and waits for the next tap.
        if (touchLeft <= 0)
        {
            nextState = NestState.Hatching;
        }
        else
        {
            nextState = NestState.Idle;
        }
    }

    protected override void OnCompleteMoving()
    {
        if (branch == null || !branch.fromLeft)
        {
            nextState = NestState.StoppingLeft;
        }
        else
        {
            nextState = NestState.StoppingLeft;
        }
        // On arrival, a bomb or a plain nest calls cGame.FirstInfos for its type while the
        // matching gManager flag is set.
        if(isBomb && gManager.firstBomb)
        {
            cGame.FirstInfos(GridObjectType.Bomb);
        }
        else if (!isBomb && gManager.firstNest)
        {
            cGame.FirstInfos(GridObjectType.Nest);
        }
    }

    public override void OtherActive_Callback(GridObject sender)
    {
        // Only a bomb reacts, and only when the sender is in this nest's vicinity as
        // cGame.GetVicinity reports it.
        if(cGame.GetVicinity(true, this).Contains(sender) && isBomb)
        {
            RunCountdown();
        }
    }

     void ChangeState(NestState newState)
    {
        ExitState(newState);
        currentState = newState;
        EnterState(currentState);
    }

    void EnterState(NestState state)
    {
        switch (state)
        {
            case NestState.None:
                Init();
                skeletonAnim.state.ClearTracks();
                break;

            case NestState.Idle:
                anim = skeletonAnim.state.LaunchAnimation(0, "Idle", true);
                break;

            case NestState.Shaking:
                
                shakingSound = AudioController.Play("nest_shaking");
                
                // The shake does not loop, and its End handler chooses between Hatching and Idle.
                anim = skeletonAnim.state.SetAnimation(0, "Shake", false);
                anim.End += OnShakingEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;

            case NestState.Hatching:

                // Stops the sound that Shaking started, if there is one, before the break sound
                // plays.
                if(shakingSound != null)
                {
                    shakingSound.Stop();
                }

                shakingSound = AudioController.Play("nest_break");

                AudioController.Play("cat_jump");

                Hatch();
                break;

            case NestState.Exploding:
                gManager.touchEnabled = false;
                anim = skeletonAnim.state.SetAnimation(0, "Shake", false);
                anim.End += OnExploding;
                skeletonAnim.state.SetCurrent(0, anim);
                break;

            case NestState.MovingLeft:
                // The onComplete option names OnCompleteMoving as a string, so that method must
                // keep its name. The tween takes cGame.catSpeed seconds to reach the marker's x.
                LeanTween.moveX(gameObject, locationMarker.position.x, cGame.catSpeed, new object[] { "ease", LeanTweenType.easeInQuart, "onComplete", "OnCompleteMoving" });
                break;

            case NestState.MovingRight:
                LeanTween.moveX(gameObject, locationMarker.position.x, cGame.catSpeed, new object[] { "ease", LeanTweenType.easeInQuart, "onComplete", "OnCompleteMoving" });
                break;
            case NestState.StoppingLeft:
                nextState = NestState.Idle;
                break;

            case NestState.StoppingRight:
                nextState = NestState.Idle;
                break;
        }
    }

    public override void DoState()
    {
        if (nextState != NestState.None)
        {
            // nextState is copied first. If EnterState queues a new state, it differs from the
            // copy and is kept for the next call instead of being cleared. For example,
            // StoppingLeft queues Idle, so Idle is entered one DoState later.
            NestState state = nextState;
            ChangeState(state);

            if (state == nextState)
            {
                nextState = NestState.None;
            }
        }

        switch (currentState)
        {
            case NestState.Idle:
                // A tap in Idle costs one touch, may advance the crack stage and starts a shake.
                if (Touch())
                {
                    touchLeft--;

                    //Update anim
                    if(touchLeft <= touchNeeded /4  && brokeState < 3)
                    {
                        brokeState = 3;
                        InitRight();
                    }
                    else if (touchLeft <= touchNeeded / 4f * 2 && brokeState < 2)
                    {
                        brokeState = 2;
                        InitRight();
                    }
                    else if (touchLeft <= touchNeeded / 4f * 3 && brokeState < 1)
                    {
                        brokeState = 1;
                        InitRight();
                    }

                    nextState = NestState.Shaking;
                }
                break;

            case NestState.Shaking:

                // Taps during the shake still count down and crack the shell but start no new
                // shake; OnShakingEnd picks the next state.
                if (Touch())
                {
                    touchLeft--;

                    //Update anim
                    if (touchLeft <= touchNeeded / 4 && brokeState < 3)
                    {
                        brokeState = 3;
                        InitRight();
                    }
                    else if (touchLeft <= touchNeeded / 4f * 2 && brokeState < 2)
                    {
                        brokeState = 2;
                        InitRight();
                    }
                    else if (touchLeft <= touchNeeded / 4f * 3 && brokeState < 1)
                    {
                        brokeState = 1;
                        InitRight();
                    }
                }
                break;

            case NestState.Hatching:
                break;

            case NestState.Exploding:
                break;
        }
    }

    void ExitState(NestState state)
    {
        switch (state)
        {
            case NestState.Idle:
                break;

            case NestState.Shaking:
                break;

            case NestState.Hatching:
                break;

            case NestState.Exploding:
                break;
        }
    }

    public override void OnTap(TapGesture gesture)
    {
        // Taps are ignored while touch is disabled, as during an explosion. A tap on this nest
        // only sets isTouch, which DoState consumes through Touch.
        if(!gManager.touchEnabled)
        {
            return;
        }

        if (gesture.Selection == gameObject)
        {
            isTouch = true;
        }
    }

}
