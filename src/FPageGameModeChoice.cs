/*
 * Shows a modal dialog with one button per stored save, plus a blank Normal or Classic button when
 * no save of that type exists, and loads the game that is picked. Each time the page is added to
 * the stage, UpdateSlots rebuilds mSaveButtons from FApp.PlayerStats. LayoutPage then docks the
 * dialog and refills the scroll list from that list, so the slots must be built first. Picking a
 * button switches PlayerStats to the matching slot (a new mode adds a slot), loads its world and
 * pops the page. Escape or a press on the full-screen collider only pops the page.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class FPageGameModeChoice : FUIPage
{
	static public readonly Vector2 cSize				= new Vector2( 600, 730 );
	static public readonly Vector2 cTextButtonSize		= new Vector2( 500, 256 );
	
    public FPageGameModeChoice( string name ) : base( name ) 
    {
        Modal = true;
        DarkenLower = true;
        TransitionStyle = TransitionStyles.Scale;
		
		// Full-screen collider behind the dialog; a press anywhere on it reaches
		// HandleScreenCollider and closes the page.
		mCollider = new FUICollider( "Pause", false );
		mCollider.AddSignalPress( HandleScreenCollider );
		mCollider.SetParent( this );
		
		mDialog = new FNode( "DialogGameModeChoice" );
		mDialog.SetParent( this );
		
		mBackground = new FSlicedSprite( Name + ".Background", "Dialog003.png" );
		mBackground.SetParent( mDialog );
		
		mTitleText = new FLabel( Name + ".Title", "DefaultStyle", FLoc.GetString( "SelectGameMode.Title" ), 64f, true, true, false );
		mTitleText.Color = Color.red;
		mTitleText.SetParent( mBackground );
		
		// The initial viewport is 500 wide and 430 high (730 - 300), with rows 256 high.
		// LayoutPage redocks it later with a computed size.
		mButtonStack = new FUIScrollListVertical( Name + ".SaveSlotButtons", new Vector2( cTextButtonSize.x, (cSize.y - 300) ), cTextButtonSize.y, false );
		mButtonStack.ClipToExtents = true;
		mButtonStack.SetParent( mBackground );
		
		mResetText = new FLabel( Name + ".Reset", "DefaultStyle", FLoc.GetString( "SelectGameMode.Reset" ), 32f, true, true, false );
		mResetText.Color = Color.grey;
		mResetText.SetParent( mBackground );
    }
	
	public override void LayoutPage()
	{
		base.LayoutPage();
		
		mCollider.DockInside( this, InnerDock.Center, Futile.Screen.Size );
		mDialog.DockInside( this, InnerDock.Center, Futile.Screen.Size );
		mBackground.DockInside( mDialog, InnerDock.Center, cSize );
		
		float border = 24f;
		Vector2 titleSize = new Vector2( cSize.x - border * 2, 64f );
		mTitleText.DockInside( mBackground, InnerDock.Top, titleSize, offsetY: -border );
		
		// Height is 730 - 72 - 64 - 48 = 546: three borders, the title row, and 48 px kept for the
		// reset label at the bottom.
		Vector2 buttonStackSize = new Vector2( cSize.x - border * 2, cSize.y - border * 3 - titleSize.y - 48 );
		mButtonStack.DockOutside( mTitleText, OuterDock.Bottom, buttonStackSize, offsetY: -border );
		
		// Detaches the previous items before adding the current buttons, so mSaveButtons order
		// becomes the on-screen order.
		mButtonStack.RemoveItems( false );
		foreach ( FGameModeNode node in mSaveButtons )
		{
			mButtonStack.AddItem( node );
		}
		mButtonStack.LayoutListContents();
		mButtonStack.ScrollToTop();
		
		mResetText.DockInside( mBackground, InnerDock.Bottom, (cSize.x - 32), 48, offsetX: 0, offsetY: 16 );
		
		MarkDirtyRecursive();
	}
	
	public override void TransitionOut()
	{
		TransitionOut( mDialog );
	}
	
	public override void HandleAddedToStage() 
	{
		base.HandleAddedToStage();
		
		UpdateSlots();
		LayoutPage();
		TransitionIn( mDialog );
	}
	
	/// <summary>
	/// Builds buttons in this order: existing saves, with Normal saves moved to the front; then a
	/// blank Normal button at the front if no Normal save exists; then a blank Classic button at
	/// the end if no Classic save exists. index counts every button and is passed to Initialize, so
	/// for an existing save it equals that save's slot position.
	/// </summary>
	protected void UpdateSlots()
	{
		// Cleanup runs on each old node before the list drops it, so a rebuild does not leave old
		// buttons behind.
		foreach ( FGameModeNode node in mSaveButtons )
		{
			Cleanup( node );
		}
		mSaveButtons.Clear();
		
		int index = 0;
		
		FGameModeNode button = null;
		
		// Existing slots.
		foreach( FPlayerState save in FApp.PlayerStats.SavedPlayerStates )
		{
			button = new FGameModeNode( Name + ".SaveButton_" + index, save.SaveType == (int)FPlayerStats.SaveTypes.NORMAL ? FLoc.GetString( "NormalButton" ) : FLoc.GetString( "ClassicButton" ) );
			button.Initialize( index, cTextButtonSize, Vector2.zero, "Button002.png", "Button003.png", HandleSaveButton );
			
			// Make sure we've plugged in the deets for the current save.
			FApp.PlayerStats.SwitchSaveSlot( index );
			button.SetSaveSlotInfo( save, (FPlayerStats.SaveTypes)save.SaveType );
			
			if ( save.SaveType == (int)FPlayerStats.SaveTypes.NORMAL )
			{
				// Insert at 0 puts Normal saves ahead of the others; with two Normal saves, the
				// later one ends up first.
				mSaveButtons.Insert( 0, button );
			}
			else
			{
				mSaveButtons.Add( button );
			}
			
			index++;
		}
		
		// Normal slot
		if ( !FApp.PlayerStats.SwitchToFirstSaveSlotOfType( (int)FPlayerStats.SaveTypes.NORMAL ) )
		{
			button = new FGameModeNode( Name + ".NormalButton", FLoc.GetString( "NormalButton" ) );
			
			button.Name = index.ToString();
			button.Initialize( index, cTextButtonSize, Vector2.zero, "Button002.png", "Button003.png", HandleNormalButton );
			button.SetSaveSlotInfo( null, FPlayerStats.SaveTypes.NORMAL );
			
			mSaveButtons.Insert( 0, button );
			index++;
		}
		
		// Classic slot
		if ( !FApp.PlayerStats.SwitchToFirstSaveSlotOfType( (int)FPlayerStats.SaveTypes.CLASSIC ) )
		{
			button = new FGameModeNode( Name + ".ClassicButton", FLoc.GetString( "ClassicButton" ) );
			
			button.Name = index.ToString();
			button.Initialize( index, cTextButtonSize, Vector2.zero, "Button002.png", "Button003.png", HandleClassicButton );
			button.SetSaveSlotInfo( null, FPlayerStats.SaveTypes.CLASSIC );
			
			mSaveButtons.Add( button );
			index++;
		}
	}
	
    public override void HandleRemovedFromStage() 
    {
        base.HandleRemovedFromStage();
    }

    public override bool HandleInput( float deltaTime )
    {
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            Exit();
            return ( true );
        }

        return ( false );
    }

	// ========================================================================
	//  Saves
	// ========================================================================
	protected void HandleSaveButton( int buttonIndex, FTouch touch )
	{
		// buttonIndex is the slot position given to Initialize in UpdateSlots; it is checked
		// against the button count before the switch.
		if ( ( buttonIndex < 0 ) || ( buttonIndex >= mSaveButtons.Count ) )
		{
			FLog.Warning( "Save button index out of range: " + buttonIndex );
			return;
		}
		
		if ( !FApp.PlayerStats.SwitchSaveSlot( buttonIndex ) )
		{
			FLog.Warning( "Could not switch to save slot index: " + buttonIndex );
			return;
		}
		
		LoadGame();
	}

	/// <summary>
	/// The touched index is ignored; only the mode type decides which slot is used.
	/// </summary>
	protected void HandleNormalButton( int buttonIndex, FTouch touch )
	{
		SwitchToSaveOfType( (int)FPlayerStats.SaveTypes.NORMAL );
		LoadGame();
	}
	
	protected void HandleClassicButton( int buttonIndex, FTouch touch )
	{
		SwitchToSaveOfType( (int)FPlayerStats.SaveTypes.CLASSIC );
		LoadGame();
	}
	
	/// <summary>
	/// Switches to the first slot of the type. If none exists, it adds one and switches again, so a
	/// fresh mode gets its own slot.
	/// </summary>
	protected void SwitchToSaveOfType( int saveType )
	{
		if ( !FApp.PlayerStats.SwitchToFirstSaveSlotOfType( saveType ) )
		{
			FApp.PlayerStats.AddSaveSlot( saveType );
			FApp.PlayerStats.SwitchToFirstSaveSlotOfType( saveType );
		}
	}
	
	protected void LoadGame()
	{
		// Resumes in the save's current world when FCoreUtil.Valid accepts it, and otherwise in
		// the world manager's default world.
		string spawnWorldName = FCoreUtil.Valid( FApp.PlayerStats.CurrentWorld ) ? FApp.PlayerStats.CurrentWorld : FApp.WorldManager.DefaultWorldName;
		FApp.HUD.LoadLevel( spawnWorldName );
		Exit();
	}

	// ========================================================================
	//  Handlers
	// ========================================================================
	protected void Exit()
	{
		FApp.HUD.PopPage( this );
	}

	public void HandleScreenCollider( FUICollider collider, FTouch touch )
	{
		Exit();
	}

	// ========================================================================
	//  Fields
	// ========================================================================
	protected FUICollider mCollider;
	
	protected FNode mDialog;
	protected FSlicedSprite mBackground;
	protected FLabel mTitleText;
	protected FUIScrollListVertical mButtonStack;
	/// <summary>
	/// Rebuilt by UpdateSlots each time the page is added to the stage; its order is the display
	/// order.
	/// </summary>
	protected List<FGameModeNode> mSaveButtons = new List<FGameModeNode>();
	
	protected FGameModeNode mClassicButton;

	protected FLabel mResetText;
}
