/*
 * Holds a 2D affine transform as six floats in sequential layout so it can be passed to native
 * code. The fields follow the Win32 GDI XFORM structure.
 */
using System.Runtime.InteropServices;

namespace Telrivia.SmaPri.Drawing
{
    [StructLayout(LayoutKind.Sequential)]
    public struct XFORM
    {
        public float eM11;
        public float eM12;
        public float eM21;
        public float eM22;
        public float eDx;
        public float eDy;

        /// <summary>
        /// Identity transform: unit diagonal, no shear and no translation.
        /// </summary>
        public static XFORM Default
        {
            get
            {
                return new XFORM
                {
                    eM11 = 1,
                    eM12 = 0, 
                    eM21 = 0, 
                    eM22 = 1, 
                    eDx = 0, 
                    eDy = 0
                };
            }
        }
    }
}
