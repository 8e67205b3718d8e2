/// <summary>
/// The states of the game; the game starts in the menu.
/// </summary>
public enum GameState
{
	Menu,
	Countdown,
	Game,
	GameOver,
	Collection,
	HandHelp,
	Transition,
	Debug
}

/// <summary>
/// The states of a cat; None means no state change is asked for.
/// </summary>
public enum CatState
{
	None,
	Idle,
	Dancing,
	Eating,
	MovingLeft,
	MovingRight,
	StoppingLeft,
	StoppingRight,
	Sleeping,
	Awaking,
	Jumping,
	Landing,
	Angry,
	Happy,
	Disagreeing
}

/// <summary>
/// The rank of a card, numbered as its value: Two is 2 and Ace is 14.
/// </summary>
public enum CatRank
{
	Two = 2,
	Three,
	Four,
	Five,
	Six,
	Seven,
	Eight,
	Nine,
	Ten,
	Jack,
	Queen,
	King,
	Ace
}

public enum CatSuit
{
	Heart,
	Diamond,
	Spike,
	Leaf
}

public enum CatOverlay
{
	None,
	Green,
	Orange,
	Blue,
	Brown,
	Purple,
	Red,
	White,
	Yellow
}

/// <summary>
/// The costumes; None and Default both mean no costume.
/// </summary>
public enum Costume
{
	None,
	Default = None,
	BILLYTHECAT,
	SUPERCAT,
	CATSPARROW,
	SANTACAT,
	GENGISCAT
}

/// <summary>
/// The colour modes of the cards; Lock means the colours are not unlocked.
/// </summary>
public enum ColorMod
{
	Normal,
	Orange,
	Bleu,
	Lock
}

/// <summary>
/// The kinds of food; Special is the basic food, which gives no stat.
/// </summary>
public enum PetFood
{
	Energy,
	Mood,
	Affection,
	Diet,
	Special
}

public enum FeedbackType
{
	central,
	standard,
	actions,
	bonus,
	food
}

/// <summary>
/// The kinds of objects on the grid, and the special kinds that have a first-time help.
/// </summary>
public enum GridObjectType
{
	Cat,
	Nest,
	Bomb,
	Dog,
	Lover,
	Angry,
	Sleeper
}

public enum NestState
{
	None,
	Idle,
	Shaking,
	Hatching,
	Exploding,
	MovingLeft,
	MovingRight,
	StoppingLeft,
	StoppingRight
}

public enum NestReward
{
	None,
	Score,
	Actions,
	Food
}

public enum HideMethode
{
	Scale,
	Right,
	Left,
	Up,
	Down
}

public enum ShowMethode
{
	Scale,
	Right,
	Left,
	Up,
	Down
}

public enum InAppPurchaseType
{
	NonConsumable,
	Consumable
}

public delegate void ActionDelegate();
