/*
 * Holds the device programming and memory-reading commands plus two small data holders. Programm
 * runs SingleProcessCommand once per node, marking the last call so the progress dialog knows when
 * to show its final confirmation. BeginCheckAndProgramming validates a node and may choose a new
 * device address by querying the domain through the adapter. Every command first resolves the
 * node, its parent segment node and the segment's adapter into inherited fields, in that order.
 * ReadMem reads one memory area described by a DataMap, and ProximityVector splits a raw reply
 * into keys and counts.
 */
using System;
using System.Linq;
using Core;
using Core.Commands;
using Core.Commands.Params;
using Core.Common;
using Core.DeviceTypes;
using Core.Programmers;
using Core.tree;
using Engine;
using Localization;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.tree.TreeBuilders;

namespace GarmeNex.Commands
{

/// <summary>
/// Carries the outcome of BeginCheckAndProgramming: the check result, the checked node, the ks node
/// and the two candidate addresses.
/// </summary>
public class AdditionalParameters
{
    #region Properties
    public DeviceTreeNode currNode
    {
        get;
        set;
    }
    public DeviceTreeNode ksNode
    {
        get;
        set;
    }
    public IAddres newKsAddres
    {
        get;
        set;
    }
    public IAddres newDeviceAddres
    {
        get;
        set;
    }
    public CommandCheckResult result
    {
        get;
        set;
    }
    #endregion
}

#region Programm
public class Programm : Engine.Commands.BaseProgramm
{
    #region Constructors
    public Programm(string key)
        :
        base(key)
    {
    }
    #endregion
    #region Methods
    public override void ProcessCommand(System.Collections.Generic.IEnumerable<Core.Common.PairGuids> nodesGuid, Core.Commands.Params.BaseParams parameters)
    {
        // The running count is compared with the total to flag the last node. Example: for three
        // nodes the calls get showOkDialog false, false, true, and multi true each time.
        int count = 0;
        bool isLast = false;
        foreach (PairGuids item in nodesGuid)
        {
            count++;
            if (count == nodesGuid.Count())
            {
                isLast = true;
            }
            SingleProcessCommand(item.NodeGuid, parameters, isLast, (nodesGuid.Count() > 1));
        }
    }
    /// <summary>
    /// The returned object holds the check result with IsOk false and an error added when the
    /// domain query fails or finds the device in another domain.
    /// </summary>
    public AdditionalParameters BeginCheckAndProgramming(Guid guid)
    {
        CommandCheckResult commandCheckResult = PreCommandCheck(guid);
        AdditionalParameters res = new AdditionalParameters();
        res.result = commandCheckResult;
        res.currNode = commandCheckResult.Node;
        res.ksNode = ksNode;
        res.newDeviceAddres = this.newDeviceAddres;
        res.newKsAddres = this.newKsAddres;
        // The checked node's own new address decides whether a domain query is needed. When the
        // node is the ks node, newKsAddres is used; otherwise newDeviceAddres is.
        IAddres chk = ksNode.Guid == commandCheckResult.Node.Guid ? newKsAddres : this.newDeviceAddres;
        if (chk == null)
        {
            // The candidate address reuses the device's current NID, so the query asks where that
            // device currently sits.
            IAddres tryNewDevice = nf.CreateAddres(commandCheckResult.Node.GetDeviceInfo(), commandCheckResult.Node.GetDeviceInfo().Addres.GetNID());
            int domenNumber = commandCheckResult.Node.System.Info.Number;
            IAddres qNode = Adapter.QueryDomain(tryNewDevice, 0);
            if (qNode == null)
            {
                commandCheckResult.Errors.Add(String.Format(LocString.KeyToString("@+ClearID229"), (commandCheckResult.Node as TreeNode).Text));
                commandCheckResult.IsOk = false;
                return res;
            }
            int shortDomenAddres = qNode.ShortDomenAddres;
            int segAdres = qNode.SegmentAddres;
            int nAdres = qNode.NodeAddres;
            // A reply with both segment and node addresses non-zero means the device is already
            // placed. Example: segment 3, node 5 and short domain 2 against system number 1 is an
            // error, while short domain 1 passes with no change.
            if (segAdres != 0 && nAdres != 0 && shortDomenAddres != domenNumber)
            {
                commandCheckResult.Errors.Add(String.Format(LocString.KeyToString("@+ProgrammID232"), (commandCheckResult.Node as TreeNode).Text));
                commandCheckResult.IsOk = false;
                return res;
            }
            // Both addresses zero means the device is not placed yet, so the candidate becomes the
            // new device address. If only one of them is zero, neither branch runs and no new
            // address is set.
            if (segAdres == 0 && nAdres == 0)
            {
                newDeviceAddres = tryNewDevice;
                // res took its copy of newDeviceAddres earlier, so it must be updated again here.
                res.newDeviceAddres = newDeviceAddres;
                needResetCurrentInfo = true;
            }
        }
        return res;
    }
    public void SingleProcessCommand (Guid nodeGuid, BaseParams parameters, bool showOkDialog, bool multi)
    {
        ksNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
        currNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
        segmentNode = currNode.Parent as DeviceTreeNode;
        currInfo = currNode.Info as LonDevice;
        Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);
        // Without an adapter for the segment nothing can be sent, so the error is logged and the
        // method ends before any dialog.
        if (Adapter is null)
        {
            log.Error(LocString.KeyToString("@+ProgrammID629"), true);
            return;
        }
        using (Dialogs.ProgrammProgressDialog d = new Dialogs.ProgrammProgressDialog(ksNode, currNode, Adapter, newKsAddres, newDeviceAddres, showOkDialog, multi))
        {
            // A cancelled dialog and a dialog reporting failure are handled the same way: nothing
            // is marked programmed and no result is stored.
            if (d.ShowDialog() == System.Windows.Forms.DialogResult.Cancel || !d.Result)
            {
                return;
            }
            else
            {
                TreeInspector treeInspector = new TreeInspector(currNode);
                // Every node the inspector yields, starting from currNode, is reported to
                // ApplicationManager as programmed.
                while (treeInspector.GetNext())
                {
                    ApplicationManager.Instance.Programmed(treeInspector.Current);
                }
            }
        }
        result = new OkResult();
    }
    #endregion
}
#endregion
#region ProximityVector
/// <summary>
/// Splits a raw reply into one or two six-byte keys with a count byte each. Lengths other than 7 or
/// 23, or a null array, leave the keys null and the counts zero.
/// </summary>
public class ProximityVector : ContainsDataResult
{
    #region Fields
    private readonly byte[] key1;
    private readonly byte[] key2;
    private readonly byte count1;
    private readonly byte count2;
    #endregion
    #region Properties
    public byte[] Key1
    {
        get
        {
            return key1;
        }
    }
    public byte[] Key2
    {
        get
        {
            return key2;
        }
    }
    public byte Count1
    {
        get
        {
            return count1;
        }
    }
    public byte Count2
    {
        get
        {
            return count2;
        }
    }
    #endregion
    #region Constructors
    public ProximityVector(byte[] array) : base(array)
    {
        if (array != null)
        {
            if (array.Length == 7)
            {
                key1 = new byte[6];
                Array.Copy(array, 0, key1, 0, 6);
                count1 = array[6];
            }
            else if (array.Length == 23)
            {
                key1 = new byte[6];
                Array.Copy(array, 0, key1, 0, 6);
                count1 = array[6];
                key2 = new byte[6];
                Array.Copy(array, 16, key2, 0, 6);
                count2 = array[22];
            }
        }
    }
    #endregion
}
#endregion
#region ReadMem
public class ReadMem : Engine.Commands.BaseProgrammCommand
{
    #region Methods
    public override string GetIconKey()
    {
        return null;
    }
    public override void ProcessCommand(System.Collections.Generic.IEnumerable<Core.Common.PairGuids> nodesGuid, Core.Commands.Params.BaseParams parameters)
    {
        foreach (PairGuids item in nodesGuid)
        {
            SingleProcessCommand(item.NodeGuid, parameters);
        }
    }
    /// <summary>
    /// Reads a single memory area described by DataMapParams.DataMap. A missing adapter, wrong
    /// parameter type or null map ends the method quietly, apart from the adapter error being
    /// logged.
    /// </summary>
    public void SingleProcessCommand(Guid node, BaseParams parameters)
    {
        ksNode = dc.GetNode(this, node) as DeviceTreeNode;
        currNode = dc.GetNode(this, node) as DeviceTreeNode;
        segmentNode = currNode.Parent as DeviceTreeNode;
        currInfo = currNode.Info as LonDevice;
        Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);
        if (Adapter is null)
        {
            log.Error(LocString.KeyToString("@+ProgrammID629"), true);
            return;
        }
        DataMapParams p = parameters as DataMapParams;
        if (p == null)
        {
            return;
        }
        DataMap dataMap = p.DataMap;
        if (dataMap == null)
        {
            return;
        }
        BaseMessage msg = Read(CurrentAddres, dataMap.Size, dataMap.Offset, dataMap.MapType);
        // Only a reply carrying data sets result and fills the map, so a failed read leaves both
        // untouched.
        if (msg != null && msg.Data != null)
        {
            result = new ContainsDataResult(msg.Data);
            dataMap.SetMap(msg.Data);
        }
    }
    #endregion
    #region Support methods
    /// <summary>
    /// Picks the adapter read call that matches the memory type. Any other type returns null, which
    /// the caller treats as "no data".
    /// </summary>
    private Core.BaseMessage Read(Core.IAddres addres,
             int size, int offset, Core.Programmers.DataMapType memType)
    {
        switch (memType)
        {
                case Core.Programmers.DataMapType.IntROM:
                    return Adapter.ReadROM(addres, size, offset);
                case Core.Programmers.DataMapType.ExtROM:
                    return Adapter.ReadExtROM(addres, size, offset);
                case Core.Programmers.DataMapType.IntRAM:
                    return Adapter.ReadRAM(addres, size, offset);
                case Core.Programmers.DataMapType.ExtRAM:
                    return Adapter.ReadExtRAM(addres, size, offset);
                default:
                    return null;
        }
    }
    #endregion
}
#endregion
#region ReadMemory
public class ReadMemory : Engine.Commands.BaseProgrammCommand
{
    #region Constructors
    public ReadMemory(string key)
        :
        base(key)
    {
    }
    #endregion
    #region Methods
    public override string GetIconKey()
    {
        return "ActionReadMemory";
    }
    public override void ProcessCommand(System.Collections.Generic.IEnumerable<Core.Common.PairGuids> nodesGuid, Core.Commands.Params.BaseParams parameters)
    {
        foreach (PairGuids item in nodesGuid)
        {
            SingleProcessCommand(item.NodeGuid, parameters);
        }
    }
    /// <summary>
    /// Resolves the node and adapter in the same order as the other commands, then leaves the work
    /// to ReadConfigProcessDialog. No result is set on either path.
    /// </summary>
    public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters)
    {
        ksNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
        currNode = dc.GetNode(this, nodeGuid) as DeviceTreeNode;
        segmentNode = currNode.Parent as DeviceTreeNode;
        currInfo = currNode.Info as LonDevice;
        Adapter = ApplicationManager.Instance.GetAdapter(segmentNode.Guid);
        if (Adapter is null)
        {
            log.Error(LocString.KeyToString("@+ProgrammID629"), true);
            return;
        }
        using (Engine.Dialogs.ReadConfigProcessDialog d = new Engine.Dialogs.ReadConfigProcessDialog(currNode, Adapter))
        {
            if (d.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
            {
                return;
            }
        }
    }
    #endregion
}
#endregion
}
