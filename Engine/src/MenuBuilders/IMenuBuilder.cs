/*
 * Declares a builder that returns tool-strip items for a collection of node pairs.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Commands;
using Localization;

namespace Engine.MenuBuilders
{
    public interface IMenuBuilder
    {
        List<ToolStripItem> GetActions(ICollection<PairNodes> nodes);
    }
}
