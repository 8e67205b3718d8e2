// Stand-in for the 2D Toolkit plug-in: text meshes, sprites and buttons keep their state for the host's view (they are the renderer here).
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text;
	public Color color = Color.white;
	[SerializeField] string committed = string.Empty;

	/// <summary>The committed text is the one that shows.</summary>
	public string shownText { get { return committed; } }

	public void Commit()
	{
		committed = text;
	}
}

public class tk2dSprite : MonoBehaviour
{
	public string spriteName;
	public Vector3 scale = Vector3.one;

	public int SetSprite(string name)
	{
		spriteName = name;
		return 0;
	}
}

public class tk2dButton : MonoBehaviour
{
	public string buttonDownSprite;
	public string buttonUpSprite;
	public string buttonPressedSprite;

	/// <summary>The sprite names are kept as they are; there are no sprite ids to look up here.</summary>
	public void UpdateSpriteIds() { }
}

public class tk2dAnimatedSprite : MonoBehaviour { }
