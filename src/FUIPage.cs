/// <summary>
/// A screen-sized page. On stage it lays itself out and gets HandleUpdate each frame. A page
/// closes by leaving the stage: the HUD's page stack is the children of its page layer.
/// </summary>
public class FUIPage : FNode
{
	public enum TransitionStyles
	{
		None,
		Scale
	}

	const float cTransitionTime = 0.25f;
	const float cTransitionScale = 0.01f;

	public FUIPage(string name)
	: base(name)
	{
		SetSize(Futile.Screen.Size);
	}

	/// <summary>Input goes to the top page first and on down while it returns false.</summary>
	public bool Modal { get; set; }

	/// <summary>Whether the HUD dims the pages beneath this one.</summary>
	public bool DarkenLower { get; set; }

	public TransitionStyles TransitionStyle { get; set; }

	/// <summary>Runs when the page comes on stage, after it is sized to the screen.</summary>
	public virtual void LayoutPage()
	{
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();
		SetSize(Futile.Screen.Size);
		LayoutPage();
		Futile.Instance.AddSignalUpdate(HandleUpdate);
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
		Futile.Instance.RemoveSignalUpdate(HandleUpdate);
	}

	/// <summary>Grows the node from small to full size.</summary>
	public void TransitionIn(FNode node)
	{
		Go.killAllAbstractTweensWithTarget(node);
		node.ScaleX = cTransitionScale;
		node.ScaleY = cTransitionScale;
		Go.to(node, cTransitionTime, new GoTweenConfig().floatProp("ScaleX", 1f).floatProp("ScaleY", 1f).setEaseType(GoEaseType.CircOut));
	}

	/// <summary>Shrinks the node away, then closes the page.</summary>
	public void TransitionOut(FNode node)
	{
		Go.killAllAbstractTweensWithTarget(node);
		Go.to(node, cTransitionTime, new GoTweenConfig().floatProp("ScaleX", cTransitionScale).floatProp("ScaleY", cTransitionScale).setEaseType(GoEaseType.CircOut).onComplete(tween => Unparent()));
	}

	/// <summary>Closes the page; by default at once.</summary>
	public virtual void TransitionOut()
	{
		Unparent();
	}

	/// <summary>Handles this frame's keys; true when they are used up.</summary>
	public virtual bool HandleInput(float deltaTime)
	{
		return false;
	}
}
