/*
 * Draws a grid cell for one heart piece: its icon when collected, otherwise its 1-based number in
 * dark gray. Unlike the film and gnome cells, it has no selected sprite and no release callback.
 * Select only records IsSelected. UpdateStatus, called at the end of the constructor, keeps
 * exactly one of the two children attached.
 */
using System;

using UnityEngine;

public class FUIHeartPieceItem : FUIScrollListItem 
{
    public FUIHeartPieceItem( int index, bool collected )
    {
        Index = index;
        Name = "HeartPiece." + Index;
        
        Collected = collected;
        
        mCollider = new FUICollider( Name + ".Collider" );
        mCollider.SetParent( this );
        mCollider.AddSignalRelease( HandleRelease );
        mCollider.ExpandToFill( this );
        
        mIcon = new FSprite( Name + ".StateIcon", "HUDHeartPiece.png" );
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
        
        // Both children are attached above; this detaches the one the collected flag hides.
        UpdateStatus( Collected );
    }

	// ========================================================================
	//  FUIControl
	// ========================================================================
    public override void SetParentContainerCollider( FUICollider parentCollider )
    {
        // Forwards the container's collider to this item's collider once it exists.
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

    public bool IsSelected { get; protected set; }

    public void Layout()
    {
    }

    protected void HandleRelease( FUICollider collider, FTouch touch ) 
    {
    }

    /// <summary>
    /// Only stores v in IsSelected; the cell's sprites do not change with selection.
    /// </summary>
    public override void Select( bool v, bool force = false ) 
    {
        IsSelected = v;
    }

    public void UpdateStatus( bool collected )
    {
        Collected = collected;
        
        // Exactly one child stays attached: the icon when collected, the number when not.
        if ( Collected )
        {
            mIcon.SetParent( this );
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
}
