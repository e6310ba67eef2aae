/*
 * Delegate through which IState.NextState hands over a UserControl.
 */
using System.Windows.Forms;

namespace GarmeNex.HexLoader
{   
    public delegate void StateHandler(UserControl state);
}
