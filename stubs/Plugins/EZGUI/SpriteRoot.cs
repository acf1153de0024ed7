// Stand-in for EZ GUI: SpriteRoot and AutoSpriteBase, the sprite a control is drawn with (size, colour, state index, hidden or shown; nothing is drawn).
using UnityEngine;

public abstract class SpriteRoot : MonoBehaviour
{
	// Size of the sprite in world units.
	public float width = 1f;
	public float height = 1f;

	// The camera that renders this sprite.
	public Camera renderCamera;

	[SerializeField]
	protected bool m_hidden;

	public Camera RenderCamera
	{
		get { return renderCamera; }
		set { renderCamera = value; }
	}

	public bool IsHidden()
	{
		return m_hidden;
	}
}

public abstract class AutoSpriteBase : SpriteRoot
{
	// Index of the sprite's current state (animation).
	[SerializeField]
	protected int m_StateNum;

	public int StateNum
	{
		get { return m_StateNum; }
	}

	public virtual void SetState(int s)
	{
		m_StateNum = s;
	}
}
