/*
 * Exercises the UI layer on a bare Futile stage without the game: docking, stacks, touch routing,
 * timed actions, pages and a few composite widgets. UITest.Stage gives each test a new 1920x1080
 * stage centred on the origin. Positions are checked in stage coordinates through StageRect, so
 * the worked numbers below run from -960 to 960 across and -540 to 540 up. Frames are stepped by
 * hand with Engine.Frame, or through UITest.Tap and Touch at one sixtieth of a second each, so
 * tweens and transitions can be checked at exact times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class UITests
{
	// ========================================================================
	//  Jobs
	// ========================================================================
	[Fact]
	public void InventoryContainerShowsItsTilesAndAnswersTaps()
	{
		FNode stage = UITest.Stage();
		List<string> calls = new List<string>();
		// Each tile's callback logs its kind and index. The plain item and the quest item get
		// calls.Add, which logs the string passed to them.
		FUIFilmItem film = new FUIFilmItem(0, true, false, i => calls.Add("film" + i));
		FUIFilmItem missingFilm = new FUIFilmItem(1, false, false, i => calls.Add("film" + i));
		FUIGnomeItem gnome = new FUIGnomeItem(4, true, true, i => calls.Add("gnome" + i));
		FUIWaffleItem waffle = new FUIWaffleItem(2, true, false, i => calls.Add("waffle" + i));
		FUIHeartPieceItem heart = new FUIHeartPieceItem(0, false);
		FUIInventoryItem item = new FUIInventoryItem(0, "Unknown.png", "Key", "A key", calls.Add);
		FUIInventoryQuestItem quest = new FUIInventoryQuestItem(1, 7, "HUDFilm.png", "Map", "A map", calls.Add);
		List<FUIScrollListItem> tiles = new List<FUIScrollListItem> { film, missingFilm, gnome, waffle, heart, item, quest };
		FPageInventoryContainer container = new FPageInventoryContainer("Inventory", "Inventory.Title");
		container.SetParent(stage);
		container.DockInside(stage, InnerDock.Center, 800, 600);
		// A 700x400 grid centred in the 800x600 container starts at x -350 with its top at 200.
		// With 100-square tiles, the first tile sits at -350 with its bottom at 100.
		container.Layout(new Vector2(800, 600), new Vector2(700, 400), new Vector2(200, 32), new Vector2(100, 100), tiles);

		// The collected waffle shows its icon (a HUD sprite), not its number.
		Assert.Matches(@"^HUD\w+\.png$", UITest.Shown(waffle));
		// What each other tile draws: found and missing tiles differ, and the gnome's second flag
		// gives its Selected sprite.
		Assert.Equal(new[] { "HUDFilm.png", "2", "HUDGnome.Selected.png", "1", "BlackSquare.png Key Key", "HUDFilm.png Map Map" }, tiles.Where(tile => tile != waffle).Select(UITest.Shown));
		Assert.Equal("-350 100 100 100", UITest.Rect(film));
		Assert.Equal(tiles, container.GridItems);

		string printed = UITest.Printed(() =>
		{
			// The quest tile is left out, and the heart and missing film log nothing. So the four
			// calls come from four tiles, each playing a button sound.
			foreach (FUIScrollListItem tile in new FUIScrollListItem[] { film, missingFilm, gnome, waffle, heart, item })
			{
				UITest.Tap(tile);
			}
		});
		// The plain item passes its description, "A key", rather than its name.
		Assert.Equal(new[] { "film0", "gnome4", "waffle2", "A key" }, calls);
		Assert.Equal(4, printed.Split('\n').Count(line => line.StartsWith("[audio] play UIButton")));

		// Updating status swaps what a tile draws; an item updated with false draws nothing.
		missingFilm.UpdateStatus(true, true);
		film.UpdateStatus(false, false);
		item.UpdateStatus(true, "HUDGnome", "Gnome", true);
		Assert.Equal("HUDFilm.Selected.png 1 HUDGnome.Selected.png Gnome Gnome", UITest.Shown(missingFilm) + " " + UITest.Shown(film) + " " + UITest.Shown(item));
		item.UpdateStatus(false, "HUDGnome", "Gnome", false);
		Assert.Equal(string.Empty, UITest.Shown(item));
	}

	[Fact]
	public void DropShadowLabelShowsItsTextTwiceAndKeepsBothMatched()
	{
		FNode stage = UITest.Stage();
		FLabelDropshadow label = new FLabelDropshadow("Title", "DefaultStyle", "Hello", 24f);
		label.SetParent(stage);
		label.DockInside(stage, InnerDock.Center, 200, 50, 10, 20);
		FLabel shadow = (FLabel)label.Children[0];
		FLabel front = (FLabel)label.Children[1];
		Assert.Equal("Hello Hello", UITest.Shown(label));
		// Centred, 200x50 would be at -100 -25. The offset 10, 20 moves the front copy to -90 -5,
		// and the shadow sits 2 right of and 2 below it.
		Assert.Equal("-90 -5 200 50", UITest.Rect(front));
		Assert.Equal("-88 -7 200 50", UITest.Rect(shadow));

		label.Text = "Bye";
		// Text, wrap and justification set on the label reach both copies.
		label.Wrap(true);
		label.Justify(FNode.Sides.Left, FNode.Sides.Top);
		foreach (FLabel part in new[] { shadow, front })
		{
			Assert.Equal(("Bye", true, FNode.Sides.Left, FNode.Sides.Top), (part.Text, part.Wrap, part.JustifyX, part.JustifyY));
		}
	}

	// ========================================================================
	//  Rules
	// ========================================================================
	[Fact]
	public void DocksFollowTheirTargetAndKeepTheUserOffset()
	{
		FNode stage = UITest.Stage();
		FNode panel = new FNode("Panel");
		panel.SetParent(stage);
		panel.DockInside(stage, InnerDock.TopLeft, 200, 100, 10, -10);
		// Top-left, 200x100 with offset 10, -10: x is -960 + 10 = -950, the top is 540 - 10 = 530,
		// and the bottom is 530 - 100 = 430.
		Assert.Equal("-950 430 200 100", UITest.Rect(panel));

		// The target is not the parent, and the parent is moved.
		FNode holder = new FNode("Holder");
		holder.SetParent(stage);
		holder.x = 300;
		FNode below = new FNode("Below");
		below.SetParent(holder);
		// Docked under the panel though parented to the moved holder. The panel's centre x of -850
		// minus 25 gives -875, and 430 minus 20 and the 5 gap gives 405; the holder's x of 300
		// does not shift it.
		below.DockOutside(panel, OuterDock.Bottom, 50, 20, 0, -5);
		FNode fill = new FNode("Fill");
		// Set before it has a parent, so the fill must still follow the panel once attached.
		fill.ExpandToFill(panel);
		fill.SetParent(below);
		Assert.Equal("-875 405 50 20", UITest.Rect(below));

		// Moving the node by hand adds a user offset of 7 that survives re-docking. The centred
		// panel puts below at -25, and -175 + 7 = -168.
		below.y += 7;
		panel.DockInside(stage, InnerDock.Center, 300, 300);
		Assert.Equal("-25 -168 50 20", UITest.Rect(below));
		Assert.Equal("-150 -150 300 300", UITest.Rect(fill));
		// Clearing the user offset drops the 7.
		below.ClearUserPosition();
		Assert.Equal("-25 -175 50 20", UITest.Rect(below));
	}

	[Theory]
	[InlineData(FNodeStack.Modes.LeftToRight, "-150 -9 | -90 -30 | -30 -25")]
	[InlineData(FNodeStack.Modes.RightToLeft, "100 -9 | 40 -30 | -20 -25")]
	[InlineData(FNodeStack.Modes.AlignCenter, "-85 -9 | -25 -30 | 35 -25")]
	[InlineData(FNodeStack.Modes.TopDownDescending, "-25 66 | -25 -20 | -25 -80")]
	public void StacksLayOutTheirChildrenInOrder(FNodeStack.Modes mode, string expected)
	{
		FNode stage = UITest.Stage();
		FNodeStack stack = new FNodeStack("Stack", mode, 10);
		stack.SetParent(stage);
		FNode[] nodes = { new FNode("A"), new FNode("B"), new FNode("C") };
		// A is 50x50 raised 16, B is 60 tall and C is 50, with 10 between them. LeftToRight uses
		// 170 of the 300 width, starting at -150, so the x values are -150, -90 and -30. Centring
		// on the 200 height gives y values of -25 + 16, -30 and -25. RightToLeft starts at 150 -
		// 50 = 100, AlignCenter starts at -85, and TopDownDescending stacks down from the top at
		// 100.
		stack.StackChild(nodes[0], new Vector2(50, 50), new Vector2(0, 16));
		stack.StackChild(nodes[1], new Vector2(50, 60));
		stack.StackChild(nodes[2], new Vector2(50, 50));
		stack.DockInside(stage, InnerDock.Center, 300, 200);
		Assert.Equal(expected, string.Join(" | ", nodes.Select(n => n.StageRect.x + " " + n.StageRect.y)));
	}

	[Fact]
	public void TouchesGoToTheTopmostDrawnColliderInsideItsClipping()
	{
		FNode stage = UITest.Stage();
		List<string> log = new List<string>();
		// Makes a centred square collider of the given size, shifted by x, that logs its presses
		// and releases.
		Func<string, float, float, float, FUICollider> make = (name, x, size, _) =>
		{
			FUICollider collider = new FUICollider(name);
			collider.SetParent(stage);
			collider.DockInside(stage, InnerDock.Center, size, size, x, 0);
			collider.AddSignalPress((c, t) => log.Add(name + " press"));
			collider.AddSignalRelease((c, t) => log.Add(name + " release " + t.Position));
			return collider;
		};
		FUICollider back = make("back", 0, 2000, 0);
		FUICollider box = make("box", 0, 200, 0);
		FUICollider inner = make("inner", 100, 100, 0);
		// Inner spans 50 to 150 but is clipped to box, which spans -100 to 100.
		inner.SetParentContainerCollider(box);
		FUICollider top = new FUICollider("top");
		top.SetParent(stage);
		// Top has no signals, yet it takes the first tap at the centre, so nothing is logged for
		// that tap.
		top.DockInside(stage, InnerDock.Center, 50, 50);

		UITest.Tap(0, 0);
		UITest.Tap(80, 0);
		UITest.Tap(130, 0);
		top.Visible = false;
		UITest.Tap(0, 0);
		// (80, 0) is inside both inner and box. (130, 0) is inside inner but outside box, so it
		// falls through to back. With top hidden, the centre goes to box.
		Assert.Equal(new[] { "inner press", "inner release (80, 0)", "back press", "back release (130, 0)", "box press", "box release (0, 0)" }, log);

		// A list 200 tall of four 100 rows, clipped: only the first two are drawn and touchable.
		log.Clear();
		FUIScrollListVertical list = new FUIScrollListVertical("List", new Vector2(200, 200), 100, false);
		list.ClipToExtents = true;
		list.SetParent(stage);
		// Docked left, the list spans x -960 to -760 and y -100 to 100. Rows 0 and 1 fill its top
		// and bottom halves, and rows 2 and 3 are clipped.
		list.DockInside(stage, InnerDock.Left, 200, 200);
		FUIScrollListItemButton[] rows = new FUIScrollListItemButton[4];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = new FUIScrollListItemButton("Row" + i);
			rows[i].Initialize(i, new Vector2(200, 100), Vector2.zero, "Button002.png", "Button003.png", (index, t) => log.Add("row " + index));
			list.AddItem(rows[i]);
		}
		list.LayoutListContents();
		Assert.Equal(new[] { true, true, false, false }, rows.Select(r => r.IsDrawn));
		// The first tap is below the list, so back gets it. 50 up is row 0, which reports on the
		// tap alone.
		UITest.Tap(-860, -150);
		UITest.Tap(-860, 50);
		Assert.Equal(new[] { "back press", "back release (-860, -150)", "row 0" }, log);

		// A drag from row 0 scrolls (at most to the end) and does not release row 0.
		log.Clear();
		// Dragging up by 350 is more than the 200 the list can scroll, so it stops at the end with
		// rows 2 and 3 shown. Row 0 neither fires nor stays pressed.
		UITest.Touch(new Vector2(-860, 50), new Vector2(-860, 60), new Vector2(-860, 400), new Vector2(-860, 400));
		Assert.Empty(log);
		Assert.Equal("Button002.png", ((FSprite)rows[0].Children[0]).ElementName);
		Assert.Equal(new[] { false, false, true, true }, rows.Select(r => r.IsDrawn));
		// After the scroll, -50 is in the lower half, which now holds row 3.
		UITest.Tap(-860, -50);
		Assert.Equal(new[] { "row 3" }, log);
	}

	[Fact]
	public void ActionsRunInTurnOrTogetherWithEasedTweens()
	{
		FNode stage = UITest.Stage();
		FNode node = new FNode("Node");
		node.SetParent(stage);
		List<float> calls = new List<float>();
		// A 0.4 s delay, a call, then a 1 s CircOut scale tween from 0 to 1. Time left over in a
		// frame passes on, so at 0.5 s the call logs 0.5 and the tween is already 0.1 s in, giving
		// 0.436.
		node.AddAction(new FEntityActionSequence(
			new FEntityActionDelay(0.4f),
			new FEntityActionCallMethod(() => calls.Add(Time.time)),
			new FEntityActionTweenPropertyToFloat(1f, "ScaleX", 0f, 1f, GoEaseType.CircOut)));
		// Spawn runs both tweens together. x gains 100 linearly over 1 s, 25 per frame. y gains 50
		// over 2 s with CircOut; after the first frame it is 50 x 0.484 = 24.206.
		node.AddAction(new FEntityActionSpawn(
			new FEntityActionTweenPropertyByFloat(1f, "x", 100f, GoEaseType.Linear),
			new FEntityActionTweenPropertyByFloat(2f, "y", 50f, GoEaseType.CircOut)));
		List<string> states = new List<string>();
		for (int i = 0; i < 8; i++)
		{
			Engine.Frame(0.25f);
			states.Add(string.Format("{0:0.###} {1:0.###} {2:0.###} {3}", node.ScaleX, node.x, node.y, calls.Count));
		}
		Assert.Equal(new[] { "1 25 24.206 0", "0.436 50 33.072 1", "0.76 75 39.031 1", "0.917 100 43.301 1", "0.989 100 46.351 1", "1 100 48.412 1", "1 100 49.608 1", "1 100 50 1" }, states);
		Assert.Equal(new[] { 0.5f }, calls);

		// Half of a 1 s move of 100 adds 50; removing the actions stops x at 150.
		node.AddAction(new FEntityActionTweenPropertyByFloat(1f, "x", 100f, GoEaseType.Linear));
		Engine.Frame(0.5f);
		node.RemoveAllActions();
		Engine.Frame(0.5f);
		Assert.Equal(150f, node.x);
	}

	/// <summary>
	/// Counts its layouts and updates, and docks its Dialog in the centre on each layout.
	/// </summary>
	class Page : FUIPage
	{
		public FNode Dialog = new FNode("Dialog");
		public int Layouts;
		public int Updates;

		public Page() : base("Page")
		{
			Dialog.SetParent(this);
		}

		public override void LayoutPage()
		{
			Layouts++;
			Dialog.DockInside(this, InnerDock.Center, 100, 100);
		}

		protected override void HandleUpdate()
		{
			Updates++;
		}
	}

	[Fact]
	public void PagesLayOutOnStageAndTransitionInAndOut()
	{
		FNode stage = UITest.Stage();
		Page page = new Page();
		FNode layer = new FNode("Layer");
		page.SetParent(layer);
		layer.SetParent(stage);
		Engine.Frame(0.125f);
		// One frame on stage lays the page out once, updates it once and sizes it to the full
		// stage.
		Assert.Equal((1, 1, "-960 -540 1920 1080"), (page.Layouts, page.Updates, UITest.Rect(page)));

		page.TransitionIn(page.Dialog);
		Engine.Frame(0.125f);
		// 0.866 is CircOut at its midpoint, so the dialog grows from 0.01 and is full size after
		// two 0.125 s frames.
		Assert.Equal(0.01f + 0.99f * 0.866f, page.Dialog.ScaleY, 3);
		Engine.Frame(0.125f);
		Assert.Equal("-50 -50 100 100", UITest.Rect(page.Dialog));

		page.TransitionOut(page.Dialog);
		Engine.Frame(0.2f);
		// Transition out takes more than 0.2 s and less than 0.3 s, then removes both page and
		// dialog, after which updates stop.
		Assert.True(page.OnStage && page.Dialog.ScaleX < 0.5f);
		Engine.Frame(0.1f);
		Assert.False(page.OnStage || page.Dialog.OnStage);
		int updates = page.Updates;
		Engine.Frame(0.1f);
		Assert.Equal(updates, page.Updates);

		page.SetParent(layer);
		// Going back on stage lays the page out again.
		Assert.Equal(2, page.Layouts);
		// With no node given, TransitionOut removes the page at once.
		page.TransitionOut();
		Assert.False(page.OnStage);
	}
}
