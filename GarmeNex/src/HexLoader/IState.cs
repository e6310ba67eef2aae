/*
 * Contract for one step of a stepwise flow. A step has a Guid, handles Next and Back, raises
 * NextState with the control to show, and raises EnableActions with the allowed Next, Back or Exit
 * actions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GarmeNex.HexLoader
{
    public enum Actions
    {
        Next = 1,
        Back = 2,
        Exit = 3,
    }

    public delegate void ActionsEnabler(List<Actions> actions);

    public interface IState
    {
        event StateHandler NextState;

        event ActionsEnabler EnableActions;

        Guid GetGuid();
        void Next();
        void Back();

        List<Actions> GetActions();

        void AfterAventSet();
    }
}
