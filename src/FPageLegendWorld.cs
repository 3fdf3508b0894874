using UnityEngine;

/// <summary>
/// The in-game HUD: the lights that tell how near a secret is. Escape opens the options page as the
/// pause menu.
/// </summary>
public class FPageLegendWorld : FUIPage
{
	protected FXmasLightsNode mLights;

	public FPageLegendWorld(string name) : base(name)
	{
		mLights = new FXmasLightsNode(Name + ".Lights");
		mLights.SetParent(this);
	}

	public override void LayoutPage()
	{
		base.LayoutPage();

		if (Futile.Screen.IsWidescreen)
		{
			mLights.DockInside(this, InnerDock.TopRight, 96f, 288f, -16f, -16f);
		}
		else
		{
			mLights.DockInside(this, InnerDock.TopRight, 288f, 96f, -16f, -16f);
		}
	}

	public override bool HandleInput(float deltaTime)
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			FApp.HUD.PushPage(FApp.HUD.PagePregameOptions);
			return true;
		}
		return false;
	}

	public void HidePauseMenu()
	{
		if (FApp.HUD.PagePregameOptions.OnStage)
		{
			FApp.HUD.PopPage(FApp.HUD.PagePregameOptions);
		}
	}
}
