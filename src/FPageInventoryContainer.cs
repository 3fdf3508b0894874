/*
 * Draws a bordered panel with a small titled tab near the top-left and a scrolling grid centred
 * inside. Layout sizes and docks every part. When given an item list, it also replaces the grid's
 * contents and mirrors them in GridItems. Callers can then pass GridItems back in to lay out the
 * same items at new sizes.
 */
using System.Collections.Generic;

using UnityEngine;

public class FPageInventoryContainer : FNode 
{
    public FPageInventoryContainer( string name, string titleLoc ) : base( name )
    {
        mBorder = new FSlicedSprite( Name + ".Border", "DialogBorder001.png" );
        mBorder.SetParent( this );
        
        mTitleBackground = new FSprite( Name + ".TitleBackground", "BlackSquare.png" );
        mTitleBackground.SetParent( this );
        
        mTitle = new FLabel( Name + ".Title", "DefaultStyle", FLoc.GetString( titleLoc ), 16f, true, true, false );
        mTitle.SetParent( this );

        // Created with zero sizes; Layout supplies the real grid and item sizes through
        // UpdateSizes.
        mGrid = new FUIScrollListGrid( Name + ".Grid", Vector2.zero, Vector2.zero, false );
        mGrid.SetParent( this );
    }

    public List<FUIScrollListItem> GridItems
    {
        get
        {
            return mGridItems; 
        }
    }

    public void Layout( Vector2 size, Vector2 gridSize, Vector2 titleSize, Vector2 itemSize, List<FUIScrollListItem> items ) 
    {
        mSize = size;
        
        mBorder.DockInside( this, InnerDock.Center, mSize );
        
        // Both offsets are half the title height, so a 20-high title is shifted by 10 on each axis
        // from the corner.
        mTitleBackground.DockInside( this, InnerDock.TopLeft, titleSize, offsetY: titleSize.y / 2, offsetX: titleSize.y / 2 );
        mTitle.DockInside( mTitleBackground, InnerDock.Center, titleSize );

        mGrid.DockInside( this, InnerDock.Center, gridSize );

        // A null list leaves the grid contents as they are and only redocks the parts.
        if ( items != null )
        {
            // A copy, since the list passed may be GridItems itself, which is cleared next.
            items = new List<FUIScrollListItem>( items );
            mGrid.RemoveItems();
            mGridItems.Clear();
            // The grid is emptied and resized before refilling, so the re-added items use the new
            // item size.
            mGrid.UpdateSizes( gridSize, itemSize );

            for ( int i = 0; i < items.Count; i++ )
            {
                mGrid.AddItem( items[ i ] );
                mGridItems.Add( items[ i ] );
            }

            mGrid.LayoutListContents();
        }
    }

    /// <summary>
    /// Holds the grid's items in insertion order; Layout replaces it as a whole.
    /// </summary>
    protected List<FUIScrollListItem> mGridItems = new List<FUIScrollListItem>();

    protected FSlicedSprite mBorder;
    protected FSprite mTitleBackground;
    protected FLabel mTitle;
    
    protected FUIScrollListGrid mGrid;
    
    protected Vector2 mSize = Vector2.zero;
}
