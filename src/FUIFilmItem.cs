/*
 * Draws a grid cell for one film: the film icon when collected, or its 1-based number in dark gray
 * when not. UpdateStatus alone decides which of the two children stays attached and whether the
 * plain or selected icon is used. The constructor ends by calling it so the starting flags take
 * effect. A release on the cell plays a click sound and passes Index to the callback, but only for
 * collected items.
 */
using System;

using UnityEngine;

public class FUIFilmItem : FUIScrollListItem 
{
    public FUIFilmItem( int index, bool collected, bool selected, Action<int> onRelease )
	{
        Index = index;
        Name = "Film." + Index;
        
        Collected = collected;
        Selected = selected;
        
        mOnRelease = onRelease;
        
        // The collider, icon and label all fill the cell, so a release anywhere on it reaches
        // HandleRelease.
        mCollider = new FUICollider( Name + ".Collider" );
        mCollider.SetParent( this );
        mCollider.AddSignalRelease( HandleRelease );
        mCollider.ExpandToFill( this );
        
        mIcon = new FSprite( Name + ".StateIcon", "HUDFilm.png" );
        mIcon.ExpandToFill( this );
        mIcon.SetParent( this );

        // Shows index + 1, so index 0 displays as "1".
        mLabel = new FLabel( Name + ".Title", "DefaultStyle", ( index + 1 ).ToString("0"), 24f, true, true, false );
        mLabel.ShrinkToFitContainer();
		mLabel.Color = FColorNames.Get( "DarkGray" );
        mLabel.ExpandToFill( this );
        mLabel.SetParent( this );
        
        Layout();
        MarkDirtyRecursive();
        
        // Both children were attached above; this detaches whichever one the collected flag hides.
        UpdateStatus( Collected, Selected );
    }

	// ========================================================================
	//  FUIControl
	// ========================================================================
    public override void SetParentContainerCollider( FUICollider parentCollider )
    {
        // Forwards the scroll container's collider to this item's collider; the check covers a
        // call that arrives before mCollider is assigned.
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
        // Uncollected cells ignore releases: no sound and no callback.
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
            // Re-attached here because an earlier uncollected status may have detached it.
            mIcon.SetParent( this );
            
            if ( Selected )
            {
                mIcon.SetSprite( "HUDFilm.Selected.png" );
            }
            else
            {
                mIcon.SetSprite( "HUDFilm.png" );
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
