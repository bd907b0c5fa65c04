/*
 * Declares a class whose only member is an empty public parameterless constructor.
 */
using Microsoft.DirectX.Direct3DX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;

namespace BelveBex
{
    class ClassFactory
    {
        #region Public Constructors
        
        public ClassFactory()
        {
        }


        #endregion

    }
}
