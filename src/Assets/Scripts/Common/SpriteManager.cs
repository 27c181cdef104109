/*
 * Gathers the number-font sprites from four Resources sprite sheets into one array so
 * SetNumberImage can put a digit sprite on a UI Image by sprite name. Initialize must run first;
 * before it, SetNumberImage leaves the image unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpriteManager : SingletonBehaviourBase<SpriteManager>
{
    //  Value---------------------------------------------------------------------
    private Sprite[] numberSprites;                //  数字のスプライトリスト
    /// <summary>
    /// Collects the sprites from all four sheets; numberSprites is reused as a temporary during
    /// loading and afterwards holds the combined array.
    /// </summary>
    private List<Sprite> numberSpriteList = new List<Sprite>();

	//  Functions-----------------------------------------------------------------
    //  初期化
	public void Initialize()
	{
        // A null array means nothing has been loaded yet, so later calls skip loading and do not
        // append duplicate sprites to the list.
        if( numberSprites == null )
        {
            numberSprites = Resources.LoadAll<Sprite>( "sprite/common/UI_NumberFont" );
            numberSpriteList.AddRange( numberSprites );
            numberSprites = Resources.LoadAll<Sprite>( "sprite/common/UI_NumberFont2" );
            numberSpriteList.AddRange( numberSprites );
            numberSprites = Resources.LoadAll<Sprite>( "sprite/common/UI_NumberFont2_UB" );
            numberSpriteList.AddRange( numberSprites );
            numberSprites = Resources.LoadAll<Sprite>( "sprite/common/UI_NumberFont_UB" );
            numberSpriteList.AddRange( numberSprites );
        }

        // On repeat calls this only rebuilds the same combined array from the list.
        numberSprites = numberSpriteList.ToArray();
	}

	//  数字を表示するイメージに数字のスプライトをセットする
    public void SetNumberImage( Image image, string spriteName )
    {
        if( numberSprites == null )
        {
            return;
        }
        if( image == null )
        {
            return;
        }
        // Array.Find returns the first sprite whose name matches exactly, so if two sheets share a
        // name the one loaded earlier wins; no match sets the image's sprite to null.
        image.sprite = Array.Find( numberSprites, sprite => sprite.name.Equals( spriteName ) );
    }
}
