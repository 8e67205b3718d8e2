using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine;
using SaveManagerScript;

/// <summary>
/// Cette classe permet de gérer les chats trouvés par le joueur.
/// Elle gère à la fois la collection et le jeu en :
/// * Donnant les traits spécifiques (nom, rang, couleur)
/// * Gérant les états de l'objet
/// * Gérant les animations
/// * Gérant les déplacements
/// * Intéragissant avec les touchés
/// * Gérant les repas
/// </summary>
public class CatManager : GridObject
{
    #region Variables

    /// <summary>
    /// Le rang de la carte
    /// </summary>
    public CatRank rank;

    /// <summary>
    /// La couleur de la carte
    /// </summary>
    public CatSuit suit;

    /// <summary>
    /// Le nom de la carte
    /// </summary>
    public string catName;

    /// <summary>
    /// L'effet de particule d'un coeur créé.
    /// </summary>
    public GameObject loveParticle;

    /// <summary>
    /// L'effet de particule d'un coeur brisé.
    /// </summary>
    public GameObject brokenLoveParticle;

    /// <summary>
    /// L'effet de particule d'un combat.
    /// </summary>
    public GameObject fightParticle;

    /// <summary>
    /// L'effet de particule d'un grattement du chat.
    /// </summary>
    public GameObject scratchParticle;
    /// <summary>
    /// La durée pendant lequel le chan sera énervé.
    /// </summary>
    int angryDuration;
    /// <summary>
    /// Checked avant d'envoyer le chat tomber amoureux.
    /// Le chat ne doit pas faire de comportements spéciaux d'un autre coté.
    /// </summary>
    bool canFallInLove;

    /// <summary>
    /// Définit si le chat possède le bonus de nourriture
    /// </summary>
    bool hasFood;

    /// <summary>
    /// La valeur de la nourriture.
    /// </summary>
    [HideInInspector]
    public int diet;

    /// <summary>
    /// La valeur de l'humeur.
    /// </summary>
    [HideInInspector]
    public int mood;

    /// <summary>
    /// La valeur d'affection.
    /// </summary>
    [HideInInspector]
    public int affection;

    /// <summary>
    /// La valeur d'énergie.
    /// </summary>
    [HideInInspector]
    public int energy;

    /// <summary>
    /// Le type d'oeil.
    /// </summary>
    [HideInInspector]
    public int catEyes;

    /// <summary>
    /// Le type de museau.
    /// </summary>
    [HideInInspector]
    public int catMouth;

    /// <summary>
    /// Définit si le chat est un chien.
    /// </summary>
    [HideInInspector]
    public bool isDog;

    /// <summary>
    /// Définit si le chat est énervé.
    /// </summary>
    [HideInInspector]
    public bool isAngry;

    /// <summary>
    /// Définit si le chat est amoureux.
    /// </summary>
    [HideInInspector]
    public bool isLover;

    /// <summary>
    /// Définit le niveau du chat.
    /// </summary>
    [HideInInspector]
    public int level;

    /// <summary>
    /// Définit l'amoureux du chat.
    /// </summary>
    [HideInInspector]
    public CatManager lover;

    /// <summary>
    /// Définit l'état actuel du chat.
    /// </summary>
    [HideInInspector]
    public CatState currentState;

    /// <summary>
    /// Définit le prochain état du chat.
    /// </summary>
    [HideInInspector]
    public CatState nextState;

    /// <summary>
    /// Définit l'état initial du chat.
    /// </summary>
    [HideInInspector]
    public CatState startState = CatState.Idle;

    /// <summary>
    /// Définit si le chat est le premier de la rangée.
    /// </summary>
    [HideInInspector]
    public bool isStartingCat;

    /// <summary>
    /// Définit si le chat est en mouvement.
    /// </summary>
    [HideInInspector]
    public bool isMoving;

    /// <summary>
    /// Définit si le chat est le dernier de la rangée.
    /// </summary>
    [HideInInspector]
    public bool isLast;

    /// <summary>
    /// Définit la durée du bonus de nourriture.
    /// </summary>
    [HideInInspector]
    public DateTime foodBonus_EndTime;

    /// <summary>
    /// Définit si le chat possède le bonus de nourriture.
    /// </summary>
    [HideInInspector]
    public bool bonusActive;

    /// <summary>
    /// Son du ronflement.
    /// </summary>
    AudioObject snoringSound;

    /// <summary>
    /// Dictionnaire comportant le tableau des noms d'animations du squelette.
    /// </summary>
    Dictionary<CatState, string> animationNames = new Dictionary<CatState, string>();

    /// <summary>
    /// Dictionnaire comportant le tableau des noms de rangs d'animations du squelette.
    /// </summary>
    Dictionary<CatRank, string> rankNames = new Dictionary<CatRank, string>();

    /// <summary>
    /// Dictionnaire comportant le tableau des noms de rangs d'animations du squelette.
    /// </summary>
    Dictionary<CatRank, string> crownNames = new Dictionary<CatRank, string>();

    /// <summary>
    /// Dictionnaire comportant le tableau des noms de couleurs d'animations du squelette.
    /// </summary>
    Dictionary<CatSuit, string> suitNames = new Dictionary<CatSuit, string>();

    /// <summary>
    /// L'instance de l'animation.
    /// </summary>
    TrackEntry anim;

    /// <summary>
    /// La nouriture.
    /// </summary>
    Food tempFood;

    /// <summary>
    /// Fournisseur de propriété pour le squelette.
    /// </summary>
    public SkeletonAnimation skeletonAnim { get; private set; }

    /// <summary>
    /// Fournisseur de propriété pour le costume.
    /// </summary>
    public Costume costume { get; private set; }

    #endregion

    #region Fonctions

    /// <summary>
    /// Est appelé avant l'exécution de la fonction Start.
    /// Récupère le squelette du chat.
    /// </summary>
    void Awake()
    {
        skeletonAnim = gameObject.GetComponent<SkeletonAnimation>();
    }

    /// <summary>
    /// Initialise des valeurs de chat en fonction des paramètres du jeu.
    /// </summary>
    public override void Set()
    {
        //init names
        //state
        animationNames[CatState.Idle] = "Idle";
        animationNames[CatState.Dancing] = "Dancing";
        animationNames[CatState.MovingLeft] = "MovingLeft";
        animationNames[CatState.MovingRight] = "MovingRight";
        animationNames[CatState.Sleeping] = "Sleeping";
        animationNames[CatState.Awaking] = "Awaking";
        animationNames[CatState.Jumping] = "Jumping";
        animationNames[CatState.Landing] = "Landing";
        animationNames[CatState.Disagreeing] = "Disagreeing";
        animationNames[CatState.Angry] = "Angry";
        animationNames[CatState.Happy] = "Happy";
        animationNames[CatState.StoppingLeft] = "StoppingLeft";
        animationNames[CatState.StoppingRight] = "StoppingRight";

        //rank
        rankNames[CatRank.Two] = "2";
        rankNames[CatRank.Three] = "3";
        rankNames[CatRank.Four] = "4";
        rankNames[CatRank.Five] = "5";
        rankNames[CatRank.Six] = "6";
        rankNames[CatRank.Seven] = "7";
        rankNames[CatRank.Eight] = "8";
        rankNames[CatRank.Nine] = "9";
        rankNames[CatRank.Ten] = "10";
        // Court letters follow the device language, so the rank attachment names differ for French
        // and other languages.
        if (Application.systemLanguage == SystemLanguage.French)
        {
            rankNames[CatRank.Jack] = "V";
            rankNames[CatRank.Queen] = "D";
            rankNames[CatRank.King] = "R";
        }
        else
        {
            rankNames[CatRank.Jack] = "J";
            rankNames[CatRank.Queen] = "Q";
            rankNames[CatRank.King] = "K";
        }
        rankNames[CatRank.Ace] = "A";

        //crown
        crownNames[CatRank.Jack] = "VALET";
        crownNames[CatRank.Queen] = "REINE";
        crownNames[CatRank.King] = "ROI";

        //suit
        suitNames[CatSuit.Heart] = "COEUR";
        suitNames[CatSuit.Diamond] = "CARREAU";
        suitNames[CatSuit.Spike] = "PIQUE";
        suitNames[CatSuit.Leaf] = "TREFLE";

        canFallInLove = true;
    }

    /// <summary>
    /// Initialise l'apparence du chat (Valeurs, corps, visage).
    /// </summary>
    public override void Init()
    {
        if (isDog)
        {
            canFallInLove = false;
        }
        else
        {
            canFallInLove = true;
        }
        InitFace();
        InitBody();
        InitVal();
        InitStatus();
        InitFood();

        nextState = CatState.Idle;
    }

    /// <summary>
    /// Applique un slot de superposition au chat.
    /// </summary>
    /// <param name="color">La couleur.</param>
    public void SetOverlay(CatOverlay color)
    {
        string col = "OVERLAY_";
        switch(color)
        {
            case CatOverlay.None:
                // A null attachment clears the overlay slot.
                col = null;
                break;
            case CatOverlay.Green:
                col += "GREEN";
                break;
            case CatOverlay.Orange:
                col += "ORANGE";
                break;
            case CatOverlay.Blue:
                col += "BLUE";
                break;
            case CatOverlay.Brown:
                col += "BROWN";
                break;
            case CatOverlay.Purple:
                col += "PURPLE";
                break;
            case CatOverlay.Red:
                col += "RED";
                break;
            case CatOverlay.White:
                col += "WHITE";
                break;
            case CatOverlay.Yellow:
                col += "YELLOW";
                break;
        }
        skeletonAnim.skeleton.SetAttachment("OVERLAY", col);
    }

    /// <summary>
    /// Applique un costume au chat.
    /// </summary>
    /// <param name="cstm">Type du costume.</param>
    public void SetCostume(Costume cstm)
    {
        //Set CostumeType
        costume = cstm;
        // A full Init is needed so tail and costume slots pick up the new suffix.
        Init();
    }

    /// <summary>
    /// Appliquer le costume suivant ou précédent au chat.
    /// </summary>
    /// <param name="forward">Permet d'avancer dans la liste pour appliquer le costume suivant.</param>
    public void ChangeSuit(bool forward)
    {
        int currentIndex = gManager.availableCostumes.IndexOf(costume);
        if (forward)
        {
            currentIndex++;
        }
        else
        {
            currentIndex--;
        }

        // Wraps around at both ends, so going forward from the last costume goes back to the
        // first. If the costume is not in the list, IndexOf gives -1, so forward picks index 0 and
        // back picks the last.
        if (currentIndex > gManager.availableCostumes.Count - 1)
        {
            currentIndex = 0;
        }
        else if (currentIndex < 0)
        {
            currentIndex = gManager.availableCostumes.Count - 1;
        }
        SetCostume(gManager.availableCostumes[currentIndex]);
    }

    /// <summary>
    /// Initialise le visage du chat.
    /// </summary>
    void InitFace()
    {
        string catType = "CHAT";
        if (isDog)
        {
            catType = "CHIEN";
        }

        string eyes = catType + "_YEUX_" + catEyes.ToString();
        if (lover != null)
        {
            eyes += "_LOVE";
        }
        string mouth = catType + "_MUSEAU_";
        // On the roof or with a lover, the mouth uses HAPPY instead of the numbered mouth.
        if (lover != null || cGame.roof.objects.Contains(this))
        {
            mouth += "HAPPY";
        }
        else
        {
            mouth += catMouth;
        }
        skeletonAnim.skeleton.SetAttachment("YEUX", eyes);
        skeletonAnim.skeleton.SetAttachment("MUSEAU", mouth);
       }

    /// <summary>
    /// Initialise le corps du chat. (Niveau, queue levée)
    /// </summary>
    void InitBody()
    {
        string costumeExtend = null;
        if (costume != Costume.Default)
        {
            costumeExtend = "_" + costume.ToString();
        }
        string catType = "CHAT";
        if (isDog)
        {
            catType = "CHIEN";
        }

        string tail = "CHAT_QUEUE_";
        if (currentState == CatState.Awaking)
        {
            tail += "2";
        }
        else
        {
            tail += "1";
        }

        skeletonAnim.skeleton.SetAttachment("CORP", catType + "_CORP");
        // The tail is hidden when the cat is shown in the card inspector.
        if (transform.parent == gManager.collectionMenu.cardInspector.transform)
        {
            skeletonAnim.skeleton.SetAttachment("QUEUE", null);
        }
        else
        {
            skeletonAnim.skeleton.SetAttachment("QUEUE", tail + costumeExtend);
        }

        string lvl = string.Empty;
        // Levels 10..19 show LEVEL_1 and exactly 20 shows LEVEL_2; dogs and levels under 10 show
        // nothing.
        if (level < 20 && level >= 10)
        {
            lvl = "LEVEL_1";
        }
        else if (level == 20)
        {
            lvl = "LEVEL_2";
        }

        if (isDog || level < 10)
        {
            skeletonAnim.skeleton.SetAttachment("LEVEL", null);
        }
        else
        {
            skeletonAnim.skeleton.SetAttachment("LEVEL", lvl);
        }

        if (costume != Costume.Default)
        {
            costumeExtend = "CHAT_COSTUME" + costumeExtend;
        }
        skeletonAnim.skeleton.SetAttachment("COSTUME", costumeExtend);
    }

    /// <summary>
    /// Initialise les valeurs rang, couleur et couronne du chat.
    /// </summary>
    void InitVal()
    {
        //RANGS
        skeletonAnim.skeleton.SetAttachment("RANG", "CHAT_RANG_" + rankNames[rank]);

        string colorVal = "CHAT_COULEUR_" + suitNames[suit];
        // A non-empty colorExtend turns clubs green and adds the suffix to diamonds; other suits
        // never change.
        if (cGame.colorExtend != string.Empty && suit == CatSuit.Leaf)
        {
            colorVal += "_VERT";
        }
        else if (suit == CatSuit.Diamond)
        {
            colorVal += cGame.colorExtend;
        }

        skeletonAnim.skeleton.SetAttachment("COULEUR", colorVal);
        //COURONNE

        if (rank == CatRank.Jack)
        {
            skeletonAnim.skeleton.SetAttachment("COURONNE", "CHAT_COURONNE_VALET");
        }
        else if (rank == CatRank.Queen)
        {
            skeletonAnim.skeleton.SetAttachment("COURONNE", "CHAT_COURONNE_REINE");
        }
        else if (rank == CatRank.King)
        {
            skeletonAnim.skeleton.SetAttachment("COURONNE", "CHAT_COURONNE_ROI");
        }
        else
        {
            skeletonAnim.skeleton.SetAttachment("COURONNE", null);
        }
    }

    /// <summary>
    /// Initialise le statut du chat.
    /// </summary>
    void InitStatus()
    {
        skeletonAnim.skeleton.SetAttachment("STATUS", null);
    }

    /// <summary>
    /// Initialise l'apparence du chat selon ses propres paramètres.
    /// </summary>
    void InitFood()
    {
        string bonus = null;
        if(bonusActive)
        {
            bonus = "BONUS_FOOD";
        }
        skeletonAnim.skeleton.SetAttachment("FOOD", bonus);
    }

    void ResetSkin()
    {
        string type = string.Empty;
        if(isDog)
        {
            type += "CHIEN";
        }
        else
        {
            type += "CHAT";
        }
        skeletonAnim.skeleton.SetAttachment("YEUX", type + "_YEUX_" + catEyes.ToString());
        skeletonAnim.skeleton.SetAttachment("MUSEAU", type + "_MUSEAU_" + catMouth.ToString());
    }

    /// <summary>
    /// Réinitialise les valeurs du chat en TANT QUE GridObject.
    /// </summary>
    public override void Reset()
    {
        // Init runs while the old isDog and lover values are still set; those values are cleared
        // only afterwards.
        Init();
        transform.parent = null;
        roofIndex = -1;
        branchIndex = -1;
        locationMarker = null;
        isOnRoof = false;
        isMoving = false;
        lastPosition = Vector3.zero;
        angryDuration = -1;
        lover = null;
        isLast = false;
        isStartingCat = false;
        LeanTween.cancel(gameObject);
        // Parks the object far below the view until it is reused.
        transform.position = new Vector3(0, -500f, 0);

        isDog = false;
        isLover = false;
        isAngry = false;

        // Goes straight through ChangeState instead of queueing, so Idle starts at once.
        ChangeState(CatState.Idle);
    }

    /// <summary>
    /// Procède au changement d'état du chat.
    /// </summary>
    /// <param name="newState">Nouvel état.</param>
    void ChangeState(CatState newState)
    {
        ExitState(newState);
        currentState = newState;
        EnterState(currentState);
    }

    /// <summary>
    /// Fait entrer le chat dans un nouvel état.
    /// Il faut appeler cette fonction pour changer d'état.
    /// </summary>
    /// <param name="state">Nouvel état du chat</param>
    void EnterState(CatState state)
    {
        switch (state)
        {
            case CatState.None:
                Init();
                skeletonAnim.state.ClearTracks();
                break;
            case CatState.Dancing:
                InitFace();
                anim = skeletonAnim.state.LaunchAnimation(0, "Dancing", true);
                break;
            case CatState.Eating:
                anim = skeletonAnim.state.SetAnimation(0, "Eating", false);
                // The End handlers on the one-shot animations unsubscribe themselves so a reused
                // track does not fire them twice.
                anim.End += OnEatingEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;
            case CatState.Idle:
                InitBody();
                anim = skeletonAnim.state.LaunchAnimation(0, "Idle", true);
                break;
            case CatState.MovingLeft:
                anim = skeletonAnim.state.LaunchAnimation(0, "MovingLeft", false);
                cGame.movingObjects.Add(this);
                // When the tween completes, OnCompleteMoving queues the matching Stopping state by
                // name.
                LeanTween.move(gameObject, locationMarker.position, cGame.catSpeed, new object[] { "ease", LeanTweenType.easeInQuart, "onComplete", "OnCompleteMoving" });
                break;
            case CatState.MovingRight:
                anim = skeletonAnim.state.LaunchAnimation(0, "MovingRight", false);
                cGame.movingObjects.Add(this);
                LeanTween.move(gameObject, locationMarker.position, cGame.catSpeed, new object[] { "ease", LeanTweenType.easeInQuart, "onComplete", "OnCompleteMoving" });
                break;
            case CatState.StoppingLeft:
                anim = skeletonAnim.state.SetAnimation(0, "StoppingLeft", false);
                anim.End += OnStoppingEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;
            case CatState.StoppingRight:
                anim = skeletonAnim.state.SetAnimation(0, "StoppingRight", false);
                anim.End += OnStoppingEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;
            case CatState.Sleeping:
                snoringSound = AudioController.Play("cat_snoring");
                string dog = string.Empty;
                if (isDog)
                {
                    dog += "_CHIEN";
                }
                anim = skeletonAnim.state.LaunchAnimation(0, "Sleeping" + dog, true);
                // Tutorial info is shown only for the first real cat sleeper during play.
                if (!isDog && gManager.firstSleeper && gManager.GetState() == GameState.Game)
                {
                    cGame.FirstInfos(GridObjectType.Sleeper);
                }
                break;
            case CatState.Awaking:
                if (snoringSound != null)
                {
                    snoringSound.Stop();
                }
                anim = skeletonAnim.state.SetAnimation(0, "Awaking", false);
                anim.Start += OnAwakingStart;
                anim.End += OnAwakingEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;
            case CatState.Jumping:
                AudioController.Play("cat_jump");
                InitFace();
                anim = skeletonAnim.state.SetAnimation(0, "Jumping", false);
                anim.End += OnJumpingEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;
            case CatState.Landing:
                anim = skeletonAnim.state.SetAnimation(0, "Landing", false);
                anim.End += OnLandingEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;
            case CatState.Angry:
                canFallInLove = false;
                anim = skeletonAnim.state.SetAnimation(0, "Angry", true);
                anim.End += OnAngryEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;
            case CatState.Happy:
                break;
            case CatState.Disagreeing:
                anim = skeletonAnim.state.SetAnimation(0, "Disagreeing", false);
                anim.End += OnDisagreeingEnd;
                skeletonAnim.state.SetCurrent(0, anim);
                break;
        }
    }

    /// <summary>
    /// Actions à effectuer par le chat à chaque frame.
    /// </summary>
    public override void DoState()
    {
        if (nextState != CatState.None)
        {
            // Copied first because ChangeState may overwrite nextState.
            CatState state = nextState;
            ChangeState(state);
            // Only clear the request if the Enter handler did not queue a new one; otherwise the
            // state set during EnterState would be lost.
            if (state == nextState)
            {
                nextState = CatState.None;
            }
        }

        switch (currentState)
        {
            case CatState.Dancing:
                if (Touch() && !isStartingCat && !cGame.lockHand)
                {
                    Activate();
                }

                //Enter angry state
                if (angryDuration > 0)
                {
                    nextState = CatState.Angry;
                }
                break;
            case CatState.Eating:
                break;
            case CatState.Idle:
                //Enter angry state
                if (angryDuration > 0 && gManager.GetState() == GameState.Game)
                {
                    nextState = CatState.Angry;
                }

                if (Touch() && !isStartingCat)
                {
                    Activate();
                }

                //Reactivate collider if disabled as hand help
                if (!collider.enabled && gManager.GetState() != GameState.HandHelp)
                {
                    collider.enabled = true;
                }
                break;
            case CatState.MovingLeft:
                break;
            case CatState.MovingRight:
                break;
            case CatState.StoppingLeft:
                break;
            case CatState.StoppingRight:
                break;
            case CatState.Sleeping:
                if (Touch() && !isStartingCat)
                {
                    cGame.currentSleepTimeout = Time.time + cGame.sleepTimeout;
                    nextState = CatState.Awaking;
                    cGame.scoreEvtManager.awake++;
                    cGame.scoreEvtManager.ObjectEvent();
                    cGame.UseAction(transform.position);
                }
                break;
            case CatState.Awaking:
                break;
            case CatState.Jumping:
                if(angryDuration > 0)
                {
                    angryDuration = 0;
                }
                break;
            case CatState.Landing:
                break;
            case CatState.Angry:
                if (Touch() && !isStartingCat)
                {
                    Activate();
                }

                //Reactivate collider if disabled as hand help
                if (!collider.enabled)
                {
                    collider.enabled = true;
                }

                //Exit angry state
                if (angryDuration == 0)
                {
                    //Back to roof if cat stay on it
                    if (isOnRoof)
                    {
                        nextState = CatState.Dancing;
                    }
                    else
                    {
                        nextState = CatState.Idle;
                    }

                    //Remove as nearly processed
                    if (cGame.specialObjects.Contains(gameObject.GetComponent<GridObject>()))
                    {
                        cGame.specialObjects.Remove(gameObject.GetComponent<GridObject>());
                    }
                }
                break;
            case CatState.Happy:
                break;
            case CatState.Disagreeing:
                break;
        }
    }

    /// <summary>
    /// Actions à effectuer à la sortie d'un état.
    /// </summary>
    /// <param name="state">Etat actuel.</param>
    void ExitState(CatState state)
    {
        switch (state)
        {
            case CatState.Idle:
                break;
            case CatState.Dancing:
                break;
            case CatState.Eating:
                break;
            case CatState.MovingLeft:
                break;
            case CatState.MovingRight:
                break;
            case CatState.StoppingLeft:
                break;
            case CatState.StoppingRight:
                break;
            case CatState.Sleeping:
                break;
            case CatState.Awaking:
                break;
            case CatState.Jumping:
                break;
            case CatState.Landing:
                break;
            case CatState.Angry:
                break;
            case CatState.Happy:
                break;
            case CatState.Disagreeing:
                break;
        }
    }

    /// <summary>
    /// Action lorsqu'un mouvement est effectué par le chat.
    /// </summary>
    protected override void OnCompleteMoving()
    {
        if (currentState == CatState.MovingLeft)
        {
            nextState = CatState.StoppingLeft;
        }
        else if (currentState == CatState.MovingRight)
        {
            nextState = CatState.StoppingRight;
        }
    }

    /// <summary>
    /// Action à effectuer en fin de stopping.
    /// </summary>
    /// <param name="state"></param>
    void OnStoppingEnd(Spine.AnimationState state, int trackIndex)
    {
        state.End -= OnStoppingEnd;
        if (!isStartingCat)
        {
            if (gManager.GetState() == GameState.Game && angryDuration > 0)
            {
                // Refreshes face and body before Angry so a leftover lover or happy face does not
                // show.
                Init();
                nextState = CatState.Angry;
            }
            else if (gManager.GetState() == GameState.Collection || gManager.GetState() == GameState.HandHelp ||
                (gManager.GetState() == GameState.Game))
            {
                nextState = CatState.Idle;

                if (isLover)
                {
                    TurnInLove();
                }
                if (gManager.GetState() == GameState.Game && isDog && gManager.firstDog)
                {
                    cGame.FirstInfos(GridObjectType.Dog);
                }
            }
        }
        else
        {
            nextState = CatState.Dancing;
            // Index 1 of the roof list is treated as the point where hand setup ends.
            if (this == cGame.roof.objects[1])
            {
                cGame.isManagingHand = false;
            }
        }

        if (gManager.GetState() == GameState.Collection || gManager.GetState() == GameState.HandHelp)
        {
            // Touch comes back on only when this is the last moving cat in these menu states.
            if (cGame.movingObjects.Count == 1 && cGame.movingObjects.Contains(this))
            {
                gManager.touchEnabled = true;
            }
        }
        cGame.movingObjects.Remove(this);
    }

    /// <summary>
    /// Action effectuée lors du début de réveil du chat.
    /// </summary>
    /// <param name="state"></param>
    void OnAwakingStart(Spine.AnimationState state, int trackIndex)
    {
        state.Start -= OnAwakingStart;
        InitBody();
        InitVal();
        InitStatus();
    }

    /// <summary>
    /// Action à effectuer en fin de réveil du chat.
    /// </summary>
    /// <param name="state"></param>
    void OnAwakingEnd(Spine.AnimationState state, int trackIndex)
    {
        state.End -= OnAwakingEnd;
        InitFace();
        nextState = CatState.Idle;
    }

    /// <summary>
    /// Action à effectuer en fin d'manger du chat.
    /// </summary>
    /// <param name="state"></param>
    void OnEatingEnd(Spine.AnimationState state, int trackIndex)
    {
        state.End -= OnEatingEnd;
        InitFood();
        InitFace();
        nextState = CatState.Idle;
    }

    /// <summary>
    /// Action à effectuer en fin d'énervement du chat.
    /// </summary>
    /// <param name="state"></param>
    void OnAngryEnd(Spine.AnimationState state, int trackIndex)
    {
        state.End -= OnAngryEnd;
        canFallInLove = true;
        lover = null;
        InitFace();
        InitStatus();
    }

    /// <summary>
    /// Action à effectuer en fin de refus du chat.
    /// </summary>
    /// <param name="state"></param>
    void OnDisagreeingEnd(Spine.AnimationState state, int trackIndex)
    {
        InitFace();
        nextState = CatState.Idle;
    }

    /// <summary>
    /// Action à effectuer en fin d'animation de saut.
    /// </summary>
    /// <param name="state"></param>
    void OnJumpingEnd(Spine.AnimationState state, int trackIndex)
    {
        if (!isOnRoof)
        {
            lastPosition = transform.position;
        }
        // The ledge position is recorded only before going up; on the way down it must keep the
        // value stored at the upward jump, or the return offset would be wrong.
        LeanTween.moveY(gameObject, gameObject.transform.position.y + 1000, cGame.catJumpSpeed, new object[] { "ease", LeanTweenType.easeOutQuart, "onComplete", "OnCompleteJumpingMove" });
    }

    /// <summary>
    /// Action à effectuer en fin de mouvement lié au saut.
    /// </summary>
    void OnCompleteJumpingMove()
    {

        // Offset between the chosen roof slot and the saved ledge position; added on the way up
        // and subtracted on the way down, so the cat returns exactly to where it jumped from while
        // hidden 1000 units above the screen.
        Vector3 targetPos = cGame.roof.slots[roofIndex].position - lastPosition;
        if (!isOnRoof)
        {
            transform.position += targetPos;
            isOnRoof = true;
        }
        else
        {
            transform.position -= targetPos;
            // Cleared only after the offset is computed, because the line above still reads
            // slots[roofIndex] on the way down.
            roofIndex = -1;
            isOnRoof = false;
        }
        LeanTween.moveY(gameObject, gameObject.transform.position.y - 1000, cGame.catJumpSpeed, new object[] { "ease", LeanTweenType.easeInQuart, "onComplete", "OnCompleteLandingMove" });
    }

    /// <summary>
    /// Action à effectuer en fin de mouvement lié à l'atterrisage.
    /// </summary>
    void OnCompleteLandingMove()
    {
        AudioController.Play("cat_landing");
        nextState = CatState.Landing;
    }

    /// <summary>
    /// Action à effectuer en fin d'animation d'atterrissage.
    /// </summary>
    /// <param name="state"></param>
    void OnLandingEnd(Spine.AnimationState state, int trackIndex)
    {
        collider.enabled = true;
        if (roofIndex >= 0)
        {
            nextState = CatState.Dancing;
            // Runs the queued Dancing change right away so the state is current before the hand is
            // validated or cancelled.
            DoState();

            // Must leave movingObjects before ValidateHand or CancelHand runs, so the hand sees no
            // cat still in motion.
            cGame.movingObjects.Remove(this);

            if (isLast && !isDog)
            {
                cGame.ValidateHand();
            }
            else if (isLast && isDog)
            {
                StartCoroutine(OnDogLanding());
            }
        }
        else
        {
            nextState = CatState.Idle;
            cGame.movingObjects.Remove(this);
        }
    }

    /// <summary>
    /// Action à effectuer lorsque le chien atterrit.
    /// </summary>
    /// <returns></returns>
    IEnumerator OnDogLanding()
    {
        Instantiate(fightParticle, fightParticle.transform.position, fightParticle.transform.rotation);
        AudioController.Play("fight");
        // Waits half a second less than the fight effect lasts before cancelling the hand.
        yield return new WaitForSeconds(fightParticle.GetComponent<ParticleSystem>().duration - 0.5f);
        cGame.CancelHand();
    }

    /// <summary>
    /// Fait énerver le chat et réinit certaines variables.
    /// </summary>
    public void TurnAngry()
    {
        canFallInLove = false;
        // Range(5, 20) gives 5..19, then mood/2 is taken off with integer division; mood 6 gives
        // 2..16. A high mood can make the result zero or negative, and the checks elsewhere only
        // treat angryDuration > 0 as angry.
        angryDuration = UnityEngine.Random.Range(5, 20) - mood / 2;
        if (gManager.firstAngry)
        {
            cGame.FirstInfos(GridObjectType.Angry);
        }
    }

    /// <summary>
    /// Fait tomber le chat amoureux d'un autre chat.
    /// </summary>
    void TurnInLove()
    {
        //Check every cat for a potential match
        //If not enough distance with cat, remove it

        List<GridObject> aroundObjs = cGame.GetVicinity(false, this);
        for (int i = 0; i < aroundObjs.Count; i++)
        {
            if (aroundObjs[i].type != GridObjectType.Cat)
            {
                // The post-decrement removes the current item and steps i back so the element
                // shifted into its place is not skipped.
                aroundObjs.Remove(aroundObjs[i--]);
            }
        }

        //Check moods
        for (int i = 0; i < aroundObjs.Count; i++)
        {
            CatManager target = (CatManager)aroundObjs[i];
            if (target.lover != null || !target.canFallInLove || target.currentState == CatState.Sleeping || target.isAngry)
            {
                aroundObjs.Remove(target);
                i--;
            }
        }

        //Select last cat if chance success
        for (int i = 0; i < aroundObjs.Count; i++)
        {
            CatManager cat = (CatManager)aroundObjs[i];
            int random = UnityEngine.Random.Range(0, 10);
            // A candidate stays only if affection >= a draw in 0..9; affection 0 passes one time
            // in ten, affection 9 or more always passes.
            if (cat.affection < random)
            {
                aroundObjs.Remove(cat);
                i--;
            }
        }

        //Make cats in love
        if (aroundObjs.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so index runs 1..Count and index
            // - 1 picks any candidate.
            int index = UnityEngine.Random.Range(1, aroundObjs.Count + 1);
            CatManager cat = (CatManager)aroundObjs[index - 1];
            lover = cat;

            InitFace();

            cat.lover = this;
            cat.InitFace();

            Vector3 position = Vector3.Lerp(cat.transform.position, cat.lover.transform.position, 0.5f);
            position.z--;
            Instantiate(loveParticle, position, Quaternion.identity);

            if (gManager.firstLove)
            {
                cGame.FirstInfos(GridObjectType.Lover);
            }
        }
    }

    /// <summary>
    /// Brise l'amour partagé entre les deux chats.
    /// </summary>
    public void LoveBreak()
    {
        GameObject particle = Instantiate(brokenLoveParticle, transform.position, brokenLoveParticle.transform.rotation) as GameObject;
        particle.transform.parent = transform;

        Vector3 pos = particle.transform.localPosition;
        pos.y += 70f;
        particle.transform.localPosition = pos;

        // Same rule with a higher floor: Range(10, 20) gives 10..19 minus mood/2.
        angryDuration = UnityEngine.Random.Range(10, 20) - mood / 2;
    }

    /// <summary>
    /// Effectue une variéte d'action à chaque frame consernant la nourriture du chat.
    /// </summary>
    public void ManageFood()
    {
        // The bonus expires only on the first check after its end time; the flag stops this block
        // from running again each frame.
        if (DateTime.Now > foodBonus_EndTime && bonusActive)
        {
            gManager.collectionWarning.SetActive(true);
            bonusActive = false;
            InitFood();
            SaveManager.SetData(name + "_food", false);
            SaveManager.Save();
        }
        else if (gManager.collectionMenu.cardInspector.isUp && gManager.collectionMenu.cardInspector.catManager == this)
        {
            if (bonusActive)
            {
                TimeSpan diff = foodBonus_EndTime.Subtract(DateTime.Now);
                string hours = diff.Hours.ToString();
                string minutes = diff.Minutes.ToString();
                string seconds = diff.Seconds.ToString();
                // Pads each part to two digits, so 1 h 5 min 3 s shows as 01:05:03. Hours are
                // TimeSpan.Hours, so they wrap after a day.
                if (hours.Length < 2)
                {
                    hours = "0" + hours;
                }
                if (minutes.Length < 2)
                {
                    minutes = "0" + minutes;
                }
                if(seconds.Length < 2)
                {
                    seconds = "0" + seconds;
                }
                GameManager.PrintData(gManager.collectionMenu.cardInspector.foodDelayText, hours + ":" + minutes + ":" + seconds);
            }
            else if (gManager.collectionMenu.cardInspector.foodDelayText.text != "00:00:00")
            {
                GameManager.PrintData(gManager.collectionMenu.cardInspector.foodDelayText, "00:00:00");
            }
        }
    }

    /// <summary>
    /// Procédure destinée à donner à manger au chat.
    /// </summary>
    /// <param name="receivedFood">Nourriture.</param>
    public void Feeding(Food receivedFood)
    {
        tempFood = receivedFood;
        // Special food skips the stat cap; other food above the cap goes through the confirm
        // popup, where accepting still starts the bonus but gives no stat.
        if (receivedFood.type == PetFood.Special || CheckEfficiency(receivedFood))
        {
            BoostStat(receivedFood);
            ActiveBonus();
        }
        else
        {
            OverboostPopUp();
        }
    }

    /// <summary>
    /// Vérifie que la stat ciblée ne dépasse pas la valeur maximum.
    /// </summary>
    /// <param name="receivedFood"></param>
    /// <returns></returns>
    bool CheckEfficiency(Food receivedFood)
    {
        bool passCheck = false;
        int statCheck = 0;
        switch (receivedFood.type)
        {
            case PetFood.Energy:
                statCheck = energy;
                break;
            case PetFood.Mood:
                statCheck = mood;
                break;
            case PetFood.Affection:
                statCheck = affection;
                break;
            case PetFood.Diet:
                statCheck = diet;
                break;
        }

        // The stat must be strictly below maxStatValue; at the cap the food counts as overboost.
        if (statCheck < cGame.maxStatValue)
        {
            passCheck = true;
        }
        return passCheck;
    }

    /// <summary>
    /// Action à éffectuer lorsque l'utilisateur refuse le surrégime.
    /// </summary>
    void CancelFeeding()
    {
        // Refusing the popup puts the food item back.
        tempFood.Add(1);
    }

    /// <summary>
    /// Action destinée à activer le bonus de gummies.
    /// </summary>
    void ActiveBonus()
    {
        bonusActive = true;
        tempFood.SaveFood();
        // Both the end time and the flag are saved under the object name so the bonus survives a
        // restart.
        foodBonus_EndTime = DateTime.Now.AddMinutes(cGame.petFoodDuration);
        nextState = CatState.Eating;
        SaveManager.SetData(name + "_food_delay", foodBonus_EndTime.ToString());
        SaveManager.SetData(name + "_food", true);
        SaveManager.Save();
        AudioController.Play("cat_eat");
    }

    /// <summary>
    /// Action destinée à booster les stats du chat.
    /// </summary>
    /// <param name="receivedFood">La nourriture</param>
    void BoostStat(Food receivedFood)
    {
        Color boostColor = Color.white;

        switch (receivedFood.type)
        {
            case PetFood.Energy:
                energy++;
                SaveManager.SetData(name + "_energy", energy);
                boostColor = cGame.energyBoost;
                break;
            case PetFood.Mood:
                mood++;
                SaveManager.SetData(name + "_mood", mood);
                boostColor = cGame.moodBoost;
                break;
            case PetFood.Affection:
                affection++;
                SaveManager.SetData(name + "_affection", affection);
                boostColor = cGame.loveBoost;
                break;
            case PetFood.Diet:
                diet++;
                SaveManager.SetData(name + "_diet", diet);
                boostColor = cGame.dietBoost;
                break;
        }

        Vector3 position = transform.position;
        position.z -= 10;

        if (receivedFood.type != PetFood.Special)
        {
            Feedback notification = cGame.CreateFeedback(cGame.textFeedback, position);
            notification.GetComponent<tk2dTextMesh>().color = boostColor;
            GameManager.PrintData(notification.GetComponent<tk2dTextMesh>(), "+1");
            notification.PopAndUp();
            // The level only rises for non-Special food, matching the +1 popup.
            level++;
        }
    }

    /// <summary>
    /// Procédure appelée en cas de tentative de surrégime.
    /// </summary>
    void OverboostPopUp()
    {
        Vector3 pos = cGame.gameManager.mainAnchor.transform.position;
        pos.z = 50;

        GameObject popUpObject = Instantiate(cGame.gameManager.popUpPrefab, pos, Quaternion.identity) as GameObject;
        popUpObject.transform.parent = cGame.gameManager.mainAnchor.transform;

        PopUp popUpSc = popUpObject.GetComponent<PopUp>();
        popUpSc.HideCloseButton(true);
        popUpSc.HideErrorText(true);
        popUpSc.SetTitle(gManager.GetText("OverFoodTitle"));
        popUpSc.SetMessage(gManager.GetText("OverFoodMsg"));
        popUpSc.SetRedText(gManager.GetText("PopUpNo"));
        popUpSc.SetGreenText(gManager.GetText("PopUpYes"));
        popUpSc.OnGreen = ActiveBonus;
        popUpSc.OnRed = CancelFeeding;
        popUpSc.showMethode = ShowMethode.Up;
        popUpSc.hideMethode = HideMethode.Down;
        popUpSc.Show();
    }

    /// <summary>
    /// Vérifie que le chat sélectionné soit celui qui est modifié par le système de contact.
    /// </summary>
    /// <param name="gesture">Geste provoqué par le doigt.</param>
    public override void OnTap(TapGesture gesture)
    {
        if (!gManager.touchEnabled)
        {
            return;
        }

        // Taps are ignored mid-jump so a cat cannot be sent again while flying.
        if (gesture.Selection == gameObject && currentState != CatState.Jumping)
        {
            isTouch = true;
        }
    }

    /// <summary>
    /// Peut réveiller le chat endormi selon son énergie lorsqu'un chat est activé.
    /// </summary>
    /// <param name="sender"></param>
    public override void OtherActive_Callback(GridObject sender)
    {
        if (sender.type == GridObjectType.Cat)
        {
            if (currentState == CatState.Sleeping)
            {
                int val = UnityEngine.Random.Range(0, 100);
                // Range(0, 100) gives 0..99, so each point of energy adds ten percent wake
                // chance; energy 10 or more always wakes.
                if (val < energy * 10)
                {
                    nextState = CatState.Awaking;
                }
            }
        }
    }

    /// <summary>
    /// Active des étapes (ou actions) du chat lorsque le joueur interagit avec chat.
    /// </summary>
    public void Activate()
    {
        switch (gManager.GetState())
        {
            case GameState.Game:

                cGame.currentSleepTimeout = Time.time + cGame.sleepTimeout;

                // Range(0, 100) is 0..99, so the chance value reads as a percentage.
                if (currentState == CatState.Angry && cGame.actions > 0 &&
                    UnityEngine.Random.Range(0, 100) < cGame.scratchPercentChances)
                {
                    AudioController.Play("cat_angry");
                    Vector3 fxPosition = cGame.gameManager.mainAnchor.transform.position;
                    fxPosition.z = 1f;
                    Instantiate(scratchParticle, fxPosition, Quaternion.identity);
                    cGame.LooseAction(cGame.scratchActionsLose, GameManager.GetRandomPos(gManager.TopLeftAnchor.transform.position, gManager.BottomRightAnchor.transform.position));
                    cGame.scoreEvtManager.scratch++;
                    cGame.scoreEvtManager.ObjectEvent();
                    nextState = CatState.Idle;
                    return;
                }
                else if(currentState == CatState.Angry && cGame.actions > 0)
                {
                    lover = null;
                    InitFace();
                }

                if (cGame.actions > 0)
                {
                    if (!isOnRoof)
                    {
                        SendToRoof();
                    }
                    else
                    {
                        SendToBranch();
                    }
                    // Every other angry cat cools down by one per successful activation; the Angry
                    // state ends when the count reaches exactly 0.
                    foreach (CatManager cat in cGame.cats)
                    {
                        if (cat.angryDuration > 0 && cat != this)
                        {
                            cat.angryDuration--;
                        }
                    }
                }
                break;
            case GameState.Collection:
                cGame.colMenu.cardInspector.Show(this);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Action à effectuer lorsqu'un chat monte sur le toit.
    /// </summary>
    public void SendToRoof()
    {
        // The roof holds at most five cats; the fifth cat, or any dog, is marked last and locks
        // the hand until it is resolved.
        if (cGame.roof.objects.Count < 5 && cGame.actions > 0 && !cGame.isManagingHand && !cGame.lockHand)
        {
            //Checking available roof slot
            for (int i = 0; i < 5; i++)
            {
                if (cGame.roof.availableSlots[i])
                {
                    roofIndex = i;
                    cGame.roof.availableSlots[i] = false;
                    // Frees the ledge slot this cat leaves; SendToBranch reverses both slot flags.
                    branch.availableSlots[branchIndex] = true;
                    transform.parent = cGame.roof.slots[i];
                    break;
                }
            }

            //Check if last
            if (cGame.roof.objects.Count == 4 || isDog)
            {
                isLast = true;
                cGame.lockHand = true;
            }

            //Add the object to roof list and change state
            cGame.roof.objects.Add(this);
            cGame.movingObjects.Add(this);
            nextState = CatState.Jumping;

            cGame.UseAction(transform.position);
            cGame.ObjectActivated(this);
        }
        else
        {
            nextState = CatState.Disagreeing;
        }
    }

    /// <summary>
    /// Action à effectuer lorsqu'un chat redescend de sur le toit.
    /// </summary>
    public void SendToBranch()
    {
        isLast = false;
        cGame.roof.availableSlots[roofIndex] = true;
        branch.availableSlots[branchIndex] = false;
        transform.parent = locationMarker;
        cGame.roof.objects.Remove(this);
        nextState = CatState.Jumping;
        cGame.movingObjects.Add(this);

        cGame.UseAction(transform.position);
    }

    #endregion
}
