/*
 * On touch, puts this button's own material texture onto the material of the object named "paper";
 * both are looked up once, in DoStart.
 */
using UnityEngine;

public class SwitchBckgTexture : ButtonWidget
{
    Material _material;
    Texture _texture;

    protected override void DoStart()
    {
        _material = SafeCompHandler.GetObjMat("paper");

        Material mat = SafeCompHandler.GetObjMat(gameObject);

        if (mat != null)
            _texture = mat.mainTexture;
    }

    protected override void DoTouch()
    {
        if (_material != null)
            _material.mainTexture = _texture;
    }
}
