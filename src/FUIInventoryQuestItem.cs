/*
 * Makes an inventory cell that also carries DBID and handles status updates in its own way. When
 * collected, it swaps the sprite and attaches the label, leaving the icon's attachment as it is.
 * It then resets the icon tint to white.
 */
using System;

using UnityEngine;

public class FUIInventoryQuestItem : FUIInventoryItem 
{
	public FUIInventoryQuestItem( int index, int dbid, string icon, string labelText, string details, Action<string> onRelease ) : base( index, icon, labelText, details, onRelease )
	{
		DBID = dbid;
	}

	// ========================================================================
	//  Public Properties
	// ========================================================================
	public int DBID { get; protected set; }
	
	// ========================================================================
	//  Public
	// ========================================================================
	public override void UpdateStatus( bool collected, string icon, string labelText, bool selected ) 
	{
        Collected = collected;
        Selected = selected;

        if ( Collected ) 
		{
            if ( Selected ) 
			{
                // Showing that this is the active stat.
                mIcon.SetSprite( icon + ".Selected.png" );
            }
			else 
			{
                mIcon.SetSprite( icon + ".png" );
            }

            mLabel.SetParent( this );
            mLabel.Text = labelText;
        }
		
        // Calls the one-argument overload, not the base, which sets Collected again and resets the
        // icon color to white.
        UpdateStatus( collected );
    }
	
    public void UpdateStatus( bool collected ) 
	{
        Collected = collected;

		// Applied whether or not the item is collected, so any earlier tint is cleared on each
		// update.
		mIcon.Color = Color.white;
    }
}
