/*
 * Draws a grid cell for one waffle: the "HUDEggo" icon when collected, or its 1-based number in
 * dark gray when not. UpdateStatus decides which child stays attached and chooses the plain or
 * selected "HUDEggo" sprite. The constructor calls it last so the starting flags show at once. A
 * release plays the button sound and passes Index to the callback, and uncollected cells ignore
 * it.
 */
using System;

using UnityEngine;

public class FUIWaffleItem : FUIScrollListItem 
{
    public FUIWaffleItem( int index, bool collected, bool selected, Action<int> onRelease )
	{
        Index = index;
        Name = "Waffle." + Index;
        
        Collected = collected;
        Selected = selected;
        
        mOnRelease = onRelease;
        
        // The collider covers the whole cell, so a release anywhere on it reaches HandleRelease.
        mCollider = new FUICollider( Name + ".Collider" );
        mCollider.SetParent( this );
        mCollider.AddSignalRelease( HandleRelease );
        mCollider.ExpandToFill( this );
        
        mIcon = new FSprite( Name + ".StateIcon", "HUDEggo.png" );
        mIcon.ExpandToFill( this );
        mIcon.SetParent( this );

        // Shows index + 1, so index 2 displays as "3".
        mLabel = new FLabel( Name + ".Title", "DefaultStyle", ( index + 1 ).ToString("0"), 24f, true, true, false );
        mLabel.ShrinkToFitContainer();
		mLabel.Color = FColorNames.Get( "DarkGray" );
        mLabel.ExpandToFill( this );
        mLabel.SetParent( this );
        
        Layout();
        MarkDirtyRecursive();
        
        // Both children are attached above; this detaches the one the collected flag hides.
        UpdateStatus( Collected, Selected );
    }

	// ========================================================================
	//  FUIControl
	// ========================================================================
	public override void SetParentContainerCollider( FUICollider parentCollider ) 
	{
		// Forwards the container's collider to this item's collider, skipped while mCollider is
		// not yet assigned.
		if ( mCollider != null )
		{
			mCollider.SetParentContainerCollider( parentCollider );
		}
	}

	// ========================================================================
	//  Public
	// ========================================================================
    public int Index { get; protected set; }

    public bool Collected { get; protected set; }

    public bool Selected { get; protected set; }

    public void Layout()
    {
    }

    protected void HandleRelease( FUICollider collider, FTouch touch ) 
    {
        // Releases on uncollected cells do nothing: no sound and no callback.
        if ( !Collected )
        {
            return;
        }
        
        FApp.SoundManager.PlaySoundSet( "UIButton" );
        
        if ( mOnRelease != null )
        {
            mOnRelease( Index );
        }
    }

    public void UpdateStatus( bool collected, bool selected )
    {
        Collected = collected;
        Selected = selected;
        
        if ( Collected )
        {
            // Reattached because an earlier status with collected false may have detached it.
            mIcon.SetParent( this );
            
            if ( Selected )
            {
                mIcon.SetSprite( "HUDEggo.Selected.png" );
            }
            else
            {
                mIcon.SetSprite( "HUDEggo.png" );
            }

            mLabel.Unparent();
        }
        else
        {
            mIcon.Unparent();
            mLabel.SetParent( this );
        }
    }

	// ========================================================================
	//  Protected Fields
	// ========================================================================
    protected FUICollider mCollider;
    protected FSprite mIcon;
    protected FLabel mLabel;
    protected Action<int> mOnRelease;
}
