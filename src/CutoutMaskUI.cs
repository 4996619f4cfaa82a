/*
 * An Image whose rendering material sets the stencil comparison to NotEqual, so it draws only
 * where the stencil does not match, inverting a mask's effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : Image
{
    private Material _baseMat;
    private Material _modifiedMat;

    public override Material materialForRendering 
    {
        get 
        {
            // A new material per Image so each one can have an unique stencil id, made again only
            // when the base material changes
            Material baseMat = base.materialForRendering;
            if (_modifiedMat == null || baseMat != _baseMat)
            {
                _baseMat = baseMat;
                _modifiedMat = new Material(baseMat);
                _modifiedMat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);
            }

            return _modifiedMat;
        }
    }
}
