/*
 * Returns the Guid of the node this object is linked to.
 */
using System;

namespace Core
{
    public interface ITunnelInfo
    {
        Guid GetLinkedNode();
    }
}
