/*
 * Callback types for state vector loading: start with a count, load per segment and node id with a
 * vector, and stop.
 */
using System;
using Core;

using Core.Managment;

namespace Telvanor.GUI.Common.TreeStates
{
    public delegate void OnLoad( Guid segmentGuid, Guid nodeGuid );
    public delegate void StartStateVectorLoader( Int32 count );
    public delegate void StopStateVectorLoader();
    public delegate void StateVectorLoad( Guid segmentGuid, Guid nodeGuid, BaseStateVector stateVector );
}
