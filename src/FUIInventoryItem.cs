/*
 * Draws a grid cell for an inventory entry: an icon with a drop-shadowed label over it. The
 * constructor uses a black square when the icon name has no atlas element. A release plays the
 * button sound and passes Details to the callback, and is skipped when Details is null or empty.
 * UpdateStatus is virtual and builds sprite names from a base name. When the entry is not
 * collected, it detaches both the icon and the label.
 */
using System;

using UnityEngine;

public class FUIInventoryItem : FUIScrollListItem 
{
    public FUIInventoryItem( int index, string icon, string labelText, string details, Action<string> onRelease ) : base()
    {
        Index = index;
        Details = details;
        Name = "InventoryItem." + Index;
        
        mOnRelease = onRelease;
        
        mCollider = new FUICollider( Name + ".Collider" );
        mCollider.SetParent( this );
        mCollider.AddSignalRelease( HandleRelease );
        mCollider.ExpandToFill( this );

		// Checks the atlas so that a missing icon name is replaced with BlackSquare.png before the
		// sprite is created.
		FAtlasElement element = Futile.AtlasManager.GetElementWithName( icon );
		if ( element == null )
		{
			icon = "BlackSquare.png";
		}
		
        mIcon = new FSprite( Name + ".StateIcon", icon );
        mIcon.ExpandToFill( this );
        mIcon.SetParent( this );

        mLabel = new FLabelDropshadow( Name + ".Title", "DefaultStyle", labelText, 24f, true, true, false );
        mLabel.ShrinkToFitContainer();
        mLabel.ExpandToFill( this );
        mLabel.SetParent( this );

        // UpdateStatus is not called here, so Collected and Selected stay false while both
        // children remain attached until a caller sets the status.
        Layout();
        MarkDirtyRecursive();
    }

	// ========================================================================
	//  FUIControl
	// ========================================================================
    public override void SetParentContainerCollider( FUICollider parentCollider )
    {
        if ( mCollider != null )
		{
            mCollider.SetParentContainerCollider( parentCollider );
		}
    }

	// ========================================================================
	//  Public
	// ========================================================================
    public int Index { get; protected set; }

    public string Details { get; protected set; }

    public bool Collected { get; protected set; }

    public bool Selected { get; protected set; }

    public void Layout()
    {
    }

    protected void HandleRelease( FUICollider collider, FTouch touch ) 
    {
        // Entries without Details do not respond: no sound and no callback.
        if ( String.IsNullOrEmpty( Details ) )
        {
            return;
        }
        
        FApp.SoundManager.PlaySoundSet( "UIButton" );
        
        if ( mOnRelease != null )
        {
            mOnRelease( Details );
        }
    }

    /// <summary>
    /// icon is a base name without an extension: "Key" becomes "Key.png" or "Key.Selected.png".
    /// Unlike the constructor's icon, it is not checked against the atlas.
    /// </summary>
    public virtual void UpdateStatus( bool collected, string icon, string labelText, bool selected )
    {
        Collected = collected;
        Selected = selected;

        if ( Collected )
        {
            mIcon.SetParent( this );

            if ( Selected )
            {
                // Showing that this is the active stat.
                mIcon.SetSprite( icon + ".Selected.png" );
            }
            else
            {
                mIcon.SetSprite( icon + ".png" );
            }

            // The label text is replaced on every collected update, so labelText must always be
            // supplied.
            mLabel.SetParent( this );
            mLabel.Text = labelText;
        }
        else
        {
            // Uncollected entries show nothing at all.
            mIcon.Unparent();
            mLabel.Unparent();
        }
    }

	// ========================================================================
	//  Protected Fields
	// ========================================================================
    protected FUICollider mCollider;
    protected FSprite mIcon;
    protected FLabelDropshadow mLabel;
    protected Action<string> mOnRelease;
}
