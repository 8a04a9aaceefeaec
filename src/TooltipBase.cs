using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the tooltip views. A tooltip is one object with a "Frame" child holding "Name", "Level",
/// "Line" and an optional "Arrow"; TooltipCreator makes it, sets owner and creator, and calls a
/// ShowTooltip overload of the derived class, which fills the texts and calls SetPosition.
/// </summary>
public class TooltipBase : MonoBehaviour
{
	public enum AttachDir
	{
		Up,
		Down,
		Left,
		Right,
	}

	const float GAP = 10f;

	[HideInInspector] public GameObject owner;		// object the tooltip belongs to; the tooltip hides when it is gone
	[HideInInspector] public TooltipCreator creator;

	protected Text m_textName;
	protected Text m_textLevel;
	protected RectTransform m_rtFrame;
	protected GameObject m_objLine;
	protected GameObject m_objArrow;

	protected virtual void Awake()
	{
		m_rtFrame = Any.CHILD<RectTransform>(transform, "Frame");
		m_textName = Any.CHILD<Text>(transform, "Frame/Name");
		m_textLevel = Any.CHILD<Text>(transform, "Frame/Level");
		m_objLine = Any.CHILD(transform, "Frame/Line").gameObject;
		Transform trArrow = m_rtFrame.FindChild("Arrow");
		if (trArrow != null)
			m_objArrow = trArrow.gameObject;
	}

	/// <summary>Clears the shared texts and shows the tooltip; every ShowTooltip overload calls this first.</summary>
	protected virtual void ShowTooltip()
	{
		gameObject.SetActive(true);
		transform.SetAsLastSibling();
		m_textName.text = string.Empty;
		m_textLevel.text = string.Empty;
	}

	/// <summary>Puts the frame beside tran on the side dir. maxSize is the widest frame the derived class allows.</summary>
	protected virtual void SetPosition(Transform tran, AttachDir dir, bool showArrow = false, float maxSize = 620)
	{
		if (m_objArrow != null)
			m_objArrow.SetActive(showArrow);

		Vector2 pivot;
		Vector2 dirVec;
		switch (dir)
		{
			case AttachDir.Up:		pivot = new Vector2(0.5f, 0f);	dirVec = Vector2.up;	break;
			case AttachDir.Down:	pivot = new Vector2(0.5f, 1f);	dirVec = Vector2.down;	break;
			case AttachDir.Left:	pivot = new Vector2(1f, 0.5f);	dirVec = Vector2.left;	break;
			default:				pivot = new Vector2(0f, 0.5f);	dirVec = Vector2.right;	break;
		}

		m_rtFrame.pivot = pivot;
		m_rtFrame.position = tran.position;

		// Moves out from the target's centre by half its size and a gap, in the frame's own units.
		RectTransform rtTarget = tran as RectTransform;
		Vector2 half = rtTarget != null ? rtTarget.rect.size * 0.5f : Vector2.zero;
		Vector3 local = m_rtFrame.localPosition;
		local.x += dirVec.x * (half.x + GAP);
		local.y += dirVec.y * (half.y + GAP);
		m_rtFrame.localPosition = local;
	}
}
