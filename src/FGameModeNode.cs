/*
 * Builds one button on the game-mode page: a large title at the top, a row of 64x64 icons for each
 * player character whose unlock requirements pass, and a smaller info label at the bottom.
 * SelfResizeExtents places the title and the icon row from ItemSize. SetSaveSlotInfo fills the
 * icons and info text from a save and docks the info label. When it gets no save, it shows only a
 * description of the mode.
 */
using UnityEngine;

public class FGameModeNode : FUIScrollListItemButton
{
	public FGameModeNode( string name, string titleText ) : base( name )
	{
		// The children are created once here. Their placement depends on ItemSize, so it happens
		// in SelfResizeExtents and SetSaveSlotInfo.
		mCharactersUnlocked = new FNodeStack( Name + ".CharactersUnlocked" );
		mCharactersUnlocked.SetParent( this );
		
		mTitleLabel = new FLabel( Name + ".Title", "DefaultStyle", titleText, 64f, true, true, false );
		mTitleLabel.Justify( FNode.Sides.Left, FNode.Sides.Top );
		mTitleLabel.SetParent( this );
		mTitleLabel.Wrap = true;
		
		mOtherInfoLabel = new FLabel( Name + ".OtherInfo", "DefaultStyle", string.Empty, 24f, true, true, false );
		mOtherInfoLabel.Justify( FNode.Sides.Left, FNode.Sides.Bottom );
		mOtherInfoLabel.SetParent( this );
		mOtherInfoLabel.Wrap = true;
	}
	
	public override void SelfResizeExtents()
	{
		base.SelfResizeExtents();
		
		// Leaves a 16 px margin on each side, so an item 500 wide gives a width of 468.
		float width = ( ItemSize.x - 32 );
		
		mTitleLabel.DockInside( this, InnerDock.Top, width, 64, offsetY: -16 );
		
		mCharactersUnlocked.DockOutside( mTitleLabel, OuterDock.Bottom, width, 96 );
	}
	
	public void SetSaveSlotInfo( FPlayerState currentSave, FPlayerStats.SaveTypes type )
	{
		// Clearing first lets the method run again on the same node without icons piling up.
		mCharactersUnlocked.ClearStack( true );
		
		if ( currentSave == null )
		{
			mOtherInfoLabel.Text = FLoc.GetString( type == FPlayerStats.SaveTypes.NORMAL ? "SelectGameMode.Normal.Details" : "SelectGameMode.Classic.Details" );
			// With no save there is no icon row, so the label takes what is left below the 64 px
			// title and 32 px of margins: 256 - 96 = 160 for a 256-high item.
			mOtherInfoLabel.DockInside( this, InnerDock.Bottom, ItemSize.x - 32, ItemSize.y - 64 - 32, offsetY: 16 );
			return;
		}
		
		// Here the label also gives up the 96 px icon row: 256 - 96 - 64 - 32 = 64 for a 256-high
		// item.
		mOtherInfoLabel.DockInside( this, InnerDock.Bottom, ItemSize.x - 32, ItemSize.y - 96 - 64 - 32, offsetY: 16 );

		// Unlocked characters
		FProtoUnit[] charProtos = FApp.ProtoUnitManager.GetProtoUnitsWithTag( "PlayerCharacter" );
		foreach( FProtoUnit charProto in charProtos )
		{
			if ( charProto.CheckUnlockRequirements() )
			{
				mCharactersUnlocked.StackChild( new FSprite( Name + ".CharSprite." + charProto.Name, charProto.Name + "_Icon_Full.png" ), new Vector2( 64, 64 ) );
			}
		}
		
		// Play time and completion
		mOtherInfoLabel.Text = FLoc.Format( "TimeSpentFormatSingleLine", FLoc.GetFormattedTime( currentSave.TotalGameTime ) ) + "\n" + currentSave.GetPercentCompleteString();
		
		// Raises the children in this order, so they sit above the button's other children and the
		// info label is topmost.
		mTitleLabel.MoveToTop();
		mCharactersUnlocked.MoveToTop();
		mOtherInfoLabel.MoveToTop();
	}

	protected FNodeStack mCharactersUnlocked;
	protected FLabel mTitleLabel;
	protected FLabel mOtherInfoLabel;
}
