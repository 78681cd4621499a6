/*
 * Tower loading background that reports ready once its fitter has fitted the sprite to the screen.
 */
using UnityEngine;

public class LoadingBGTower : LoadingBG
{
    public SpriteSizeToCam BGFitter;

    public override Type GetBGType()
    {
        return Type.TOWER;
    }

    void Start()
    {

    }

    public override bool IsReady()
    {
        return BGFitter.IsFitToScreen;
    }
}
