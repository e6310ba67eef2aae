/*
 * Callback types that set a progress maximum and report position with a library name.
 */
using System;
using System.Windows.Forms;

namespace Telvanor.GUI.Common.Forms.Splash
{
    public delegate void SplashSetProgress( int maximum );
    public delegate void SplashChangeProgress( int newPosition, String libName );
}
