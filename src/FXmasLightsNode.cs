/*
 * Proximity indicator made of three colored light sprites stacked along the node's long side,
 * horizontally on widescreen and vertically otherwise. While attached to the stage, the node
 * registers an update handler. At most once per second, unless the world is logic-paused, it
 * measures the distance from the player's tile to the nearest secret start data in any room. The
 * nearer a secret within 15 units is, the more lights turn red, yellow and green; the rest stay
 * gray.
 */
using System.Linq;
using UnityEngine;

public class FXmasLightsNode : FNode
{
	protected static Color[] cLightColors = new Color[]
	{
		Color.red,
		Color.yellow,
		Color.green
	};
	protected const float cTimeBetweenUpdates = 1.0f;
	protected const float cMaxSecretDistance = 15;

	protected FSprite[] mLights;
	protected FNodeStack mLightStack;
	protected FSprite mBG;
	protected float mLastUpdate;

	public FXmasLightsNode(string name)
	: base(name)
	{
		mBG = new FSprite(Name + ".BG", "BlackSquare.png");
		mBG.ExpandToFill(this);
		mBG.SetParent(this);

		mLightStack = new FNodeStack(Name + ".LightStack", Futile.Screen.IsWidescreen ? FNodeStack.Modes.RightToLeft : FNodeStack.Modes.TopDownDescending, 16f);
		mLightStack.SetParent(mBG);
	}
	protected void Layout()
	{
		float padding = 16;
		// Each light is a square whose side is the long dimension minus 16.
		float dim = (Futile.Screen.IsWidescreen ? Extents.width : Extents.height) - padding;
		// Lights are created and stacked only on the first layout. Later layouts only re-dock the
		// stack.
		if (mLights == null)
		{
			mLights = new FSprite[cLightColors.Length];
			for(int i = 0; i < mLights.Length; ++i)
			{
				mLights[i] = new FSprite(Name + ".Light_" + i, "WhiteSquare.png");
				mLightStack.StackChild(mLights[i], new Vector2(dim, dim));
			}
		}

		if (Futile.Screen.IsWidescreen)
		{
			mLightStack.DockInside(mBG, InnerDock.MIDDLE_CENTER, dim, Extents.height - padding*2, 0f, 0f);
		}
		else
		{
			mLightStack.DockInside(mBG, InnerDock.MIDDLE_CENTER, Extents.width - padding*2, dim, 0f, 0f);
		}
	}

	public override void SelfResizeExtents()
	{
		base.SelfResizeExtents();
		Layout();
	}

	public override void HandleAddedToStage()
	{
		base.HandleAddedToStage();

		Layout();
		if (Futile.Instance != null)
		{
			Futile.Instance.AddSignalUpdate(HandleUpdate);
		}
	}

	public override void HandleRemovedFromStage()
	{
		base.HandleRemovedFromStage();
		if (Futile.Instance != null)
		{
			Futile.Instance.RemoveSignalUpdate(HandleUpdate);
		}
	}

	protected override void HandleUpdate()
	{
		base.HandleUpdate();
		if (FApp.World != null && FApp.World.State == FWorld.GameState.LOGIC_PAUSED)
		{
			return;
		}
		// When the world is null, UpdateLights returns before mLastUpdate is set, so it is tried
		// again on the next frame.
		if ((UnityEngine.Time.time - mLastUpdate) >= cTimeBetweenUpdates)
		{
			UpdateLights();
		}
	}
	protected void UpdateLights()
	{
		if (FApp.World == null)
		{
			return;
		}

		float maxDist = cMaxSecretDistance;
		bool foundSecret = false;
		foreach(FRoom room in FApp.World.Rooms)
		{
			foreach(FProtoUnitStartData sd in room.ActiveStartDatas.Where(data => data.IsSecret()))
			{
				float dist = sd.Position.DistanceTo(FWorld.Player.TilePosition);
				// Only distances strictly under 15 count. A secret at exactly 15 leaves
				// foundSecret false.
				if (dist < maxDist)
				{
					maxDist = dist;
					foundSecret = true;
				}
			}
		}

		// This maps distance 15 to 0 and distance 2 or closer to 1. For example, a distance of 8.5
		// gives 0.5.
		float val = Mathf.InverseLerp(cMaxSecretDistance, 2.0f, maxDist);
		// With three lights this step is 0.5, giving thresholds of 0, 0.5 and 1. At val 0.5 the
		// red and yellow lights are on and the green one is gray.
		float lerp = 1.0f / (mLights.Length - 1);
		for (int i = 0; i < mLights.Length; ++i)
		{
			FSprite light = mLights[i];
			float maxVal = lerp*i;
			// The foundSecret check matters because val is 0 when nothing is found, which would
			// otherwise still meet the first threshold of 0.
			if (foundSecret && maxVal <= val)
			{
				light.Color = cLightColors[i];
			}
			else
			{
				light.Color = Color.gray;
			}
		}

		mLastUpdate = UnityEngine.Time.time;
	}
}
