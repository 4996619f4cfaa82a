/*
 * An Image whose rendering material sets the stencil comparison to NotEqual, so it draws only
 * where the stencil does not match, inverting a mask's effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutoutMaskUI : Image
{
    public override Material materialForRendering 
    {
        get 
        {
            // A new material per Image so each one can have an unique stencil id
            Material modifiedMat = new Material(base.materialForRendering);
            modifiedMat.SetInt("_StencilComp", (int)UnityEngine.Rendering.CompareFunction.NotEqual);

            return modifiedMat;
        }
    }
}
