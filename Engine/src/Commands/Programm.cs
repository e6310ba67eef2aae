/*
 * Programs one or more device nodes, one at a time, through a progress dialog. In the WEBVIEW
 * application type, ProcessCommand saves the configuration before and after the loop. It passes
 * each node to SingleProcessCommand with flags saying whether it is the last node and whether more
 * than one node was selected. SingleProcessCommand runs the common check and, when the target is
 * not the adapter's own node and no new address is known, queries the device for its current
 * address. It checks that address against the system number or the imported old address before
 * opening ProgrammProgressDialog. BeginCheckAndProgramming repeats the address checks without a
 * dialog and returns what it found in AdditionalParameters, and both methods share the base-class
 * fields ksNode, newKsAddres, newDeviceAddres and needResetCurrentInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Common;
using Core.Commands.Params;
using Core.tree;
using Core;
using Localization;
using System.Windows.Forms;
using System.ServiceModel;
using System.Xml.Serialization;
using Core.Logger;
using Engine;
using Core.Programmers;
using Core.Commands;
using Engine.Dialogs;

namespace Engine.Commands
{
    public class Programm : BaseProgramm
    {
        public override bool IsNeedStartStop()
        {
            return true;
        }

        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid, BaseParams parameters)
        {
            // The try/finally makes the second save run even when programming a node throws.
            try
            {
                if (ApplicationManager.Instance.ApplicationType == Core.Common.ApplicationType.WEBVIEW)
                {
                    //перед записью nRs сохраняем изменения.
                    //(при программирвоании по id записываем в устройство последовательные id путем корректировки id в описаниях узлов, 
                    //Если процесс дойдет до конца, то описания будут записаны в файл. Иначе - потеряются, потому сохраним сейчас).
                    ApplicationManager.Instance.GetConfigurationCheker().Save();
                }

                // num counts nodes from 1. With three nodes only the third call gets isLastNode
                // true, and every call gets multi true; with one node the call gets isLastNode
                // true and multi false.
                int num = 0;
                foreach(PairGuids nodePair in nodesGuid)
                {
                    num++;
                    bool isLastNode = false;
                    if (num == nodesGuid.Count())
                        isLastNode = true;
                    
                    // isLastNode is passed as showOkDialog, so during a multi-node run only the
                    // last node's dialog gets that flag set.
                    SingleProcessCommand(nodePair.NodeGuid, parameters, isLastNode, (nodesGuid.Count() > 1));
                }
            }
            finally
            {
                // The finally block repeats the save so that changes made during programming are
                // written whether the loop ends normally or by an exception.
                if (ApplicationManager.Instance.ApplicationType == Core.Common.ApplicationType.WEBVIEW)
                {
                    //если будет вызван messagebox, то при нажаии на кнопку - изменения сохранятся.
                    ApplicationManager.Instance.GetConfigurationCheker().Save();
                }
            }
        }

        //Что бы потом можно было это использовать в опросе по списку
        public AdditionalParameters BeginCheckAndProgramming(Guid guid)
        {
            // This uses PreCommandCheck without initialization and reports failures through
            // result.Errors and IsOk instead of message boxes or the log.
            var result = PreCommandCheck(guid);

            // The returned object captures the address fields as they are now; newDeviceAddres is
            // copied into it again below if the device reports an unassigned address.
            AdditionalParameters result_params = new AdditionalParameters();
            result_params.result = result;

            result_params.currNode = result.Node;
            result_params.ksNode = ksNode;
            result_params.newDeviceAddres = newDeviceAddres;
            result_params.newKsAddres = newKsAddres;
            
            
            //Если новый адрес не установлен, попробуем считать его по NID из устройства
            var newAddres = ((CustomTreeNode)ksNode).Guid == ((CustomTreeNode)result.Node).Guid ? newKsAddres : newDeviceAddres;
            // The address checked is newKsAddres when the checked node is the one in ksNode,
            // otherwise newDeviceAddres. The device is queried only when that address is null.
            if (newAddres == null)
            {                
                // The query address is built from the node's device info and the NID of its
                // current address.
                IAddres currAddres = nf.CreateAddres(result.Node.GetDeviceInfo(), result.Node.GetDeviceInfo().Addres.GetNID());
                // num is the Number of the node's System node; an assigned address reported by the
                // device must carry this value as its short domain address.
                int num = ((CustomTreeNode)((CustomTreeNode)result.Node).System).Info.Number;
                IAddres nodeAddres = Adapter.QueryDomain(currAddres, 0);
                // A null reply is recorded as a read failure, and the method returns with IsOk
                // false.
                if (nodeAddres == null)
                {
                    result.Errors.Add(string.Format(
                                          Localization.LocString.KeyToString("Engine.Commands.Result.CantReadAddresFromDevice"),
                                          result.Node.Text));
                    result.IsOk = false;
                    return result_params;
                }
                // For example, a reply with segment 3, node 5 and short domain 7 on a system
                // numbered 4 fails. A reply with segment 0 and node 0 counts as unassigned and
                // skips the domain comparison. A reply with only one of the two parts at zero
                // passes without changing anything.
                int shortDomenAddres = nodeAddres.ShortDomenAddres;
                int segmentAddres = nodeAddres.SegmentAddres;
                int nodeAddres1 = nodeAddres.NodeAddres;

                
                //КС недоступна
                if ((segmentAddres != 0) && (nodeAddres1 != 0) &&
                    (shortDomenAddres != num))
                {
                    result.Errors.Add(string.Format(
                                          Localization.LocString.KeyToString("Engine.Commands.Result.CantReadKSAddresInDevice"),
                                          result.Node.Text));

                    result.IsOk = false;

                    return result_params;
                }


                // When both parts are zero, the query address itself becomes newDeviceAddres, both
                // on this command and in the returned parameters, and needResetCurrentInfo is
                // raised.
                if ((segmentAddres == 0) && (nodeAddres1 == 0))
                {
                    newDeviceAddres = currAddres;
                    result_params.newDeviceAddres = newDeviceAddres;
                    needResetCurrentInfo = true;
                }
            }

            // When a new address was already known, no query is made and the parameters hold the
            // values captured above.
            return result_params;
        }

        //Программирование одного узла
        public void SingleProcessCommand(Guid nodeGuid, BaseParams parameters, bool showOkDialog, bool multi)
        {
            var boolParams = parameters as BoolParams;
            // A BoolParams value decides whether parameters are saved during initialization; any
            // other parameter type, or null, means true.
            bool saveParameters = boolParams != null ? boolParams.Value : true;

            var result = PreCommandCheckWithInitialize(nodeGuid, saveParameters);
            if (!result.IsOk) return;


            //При аварии не получается достать адрес КС
            IAddres testaddres = null;
            // The same choice as in BeginCheckAndProgramming: newKsAddres for the node in ksNode,
            // newDeviceAddres for any other node.
            if (((CustomTreeNode)ksNode).Guid == ((CustomTreeNode)CurrNode).Guid)
            {
                testaddres = newKsAddres;
            }
            else
            {
                testaddres = newDeviceAddres;
            }
            // The node equal to adapterNodeGuid skips the device query and goes straight to the
            // dialog.
            if (adapterNodeGuid != ((CustomTreeNode)currNode).Guid)
            {
                if (testaddres == null)
                {
                    // The query starts from currInfo and the NID of CurrentAddres.
                    IAddres currAddres = nf.CreateAddres(currInfo,
                                   CurrentAddres.GetNID());

                    // For an imported node, the query uses its old address with the number set to
                    // 0.
                    if (currInfo.WasImported)
                    {
                        currAddres = currInfo.OldAddres.ToIAddres();
                        currAddres.SetNumber(0);
                    }
                    int num = ((CustomTreeNode)((CustomTreeNode)CurrNode).System).Info.Number;

                    IAddres nodeAddres = Adapter.QueryDomain(currAddres, 0);
                    // A failed read is shown in a message box rather than logged, and the node is
                    // not programmed.
                    if (nodeAddres == null)
                    {
                        
                        string errMessage = String.Format(Localization.LocString.KeyToString("Engine.Commands.Result.CantReadAddresFromDevice"),
                                           CurrNode.Text);
                        Core.MessageBox.Show(errMessage, LocString.KeyToString("Engine.Err"));

                        return;
                    }

                    int shortDomenAddres = nodeAddres.ShortDomenAddres;
                    int segmentAddres = nodeAddres.SegmentAddres;
                    int nodeAddres1 = nodeAddres.NodeAddres;


                    //Если данные изменены (например - прочитаны из конфигурации или перенесены под другой сегмент, 
                    //то ids могут не совпадать. Это нормально, но проверят нужно в этом случае по другим вещам.
                    if (!currInfo.WasImported)
                    {
                        //КС недоступна
                        if ((segmentAddres != 0) && (nodeAddres1 != 0) &&
                            (shortDomenAddres != num))
                        {
                            // For a node that was not imported, an assigned address whose short
                            // domain differs from the system number stops programming with a
                            // logged error.
                            log.Error(Localization.LocString.KeyToString("Engine.Commands.Result.CantReadKSAddresInDevice"), true, CurrNode.Text);
                            return;
                        } 
                    }
                    else
                    {
                        // For an imported node, the reply must match the old address in segment,
                        // short domain and node; for example, an old node part of 9 against a
                        // reply of 10 stops programming. The check is skipped when the old address
                        // is null or the reply has a zero segment or node part.
                        IAddres testDeviceAddres = currInfo.OldAddres;
                        if (testDeviceAddres != null && segmentAddres != 0 && nodeAddres1 != 0)
                        {
                            //IDs has changed
                            if ((testDeviceAddres.SegmentAddres != segmentAddres) || (testDeviceAddres.ShortDomenAddres != shortDomenAddres) || (testDeviceAddres.NodeAddres != nodeAddres1))
                            {
                                log.Error(Localization.LocString.KeyToString("Engine.Commands.Result.CantReadDeviceAddresInDevice"), true, CurrNode.Text);
                                return;
                            }
                        }

                    }

                    // An unassigned reply makes the query address the new device address and
                    // raises needResetCurrentInfo, as in BeginCheckAndProgramming.
                    if ((segmentAddres == 0) && (nodeAddres1 == 0))
                    {
                        newDeviceAddres = currAddres;
                        needResetCurrentInfo = true;
                    }
                }
            }

            // Both new addresses are passed as they stand, either of which may still be null.
            using (var dialog = new ProgrammProgressDialog((CustomTreeNode) ksNode,
                                                           (CustomTreeNode) currNode,
                                                           Adapter,
                                                           newKsAddres, newDeviceAddres,
                                                           showOkDialog, multi))
            {
                // Both Cancel and a false dialog.Result leave the node unmarked and result
                // unchanged.
                if (dialog.ShowDialog() == DialogResult.Cancel || !dialog.Result)
                    return;

                // Only after success is the node marked as programmed and invalidated, and result
                // set to OkResult.
                ApplicationManager.Instance.Programmed(currNode);
                dc.InvalidateNode(this, new[] { currNode.Guid });

                this.result = new OkResult();
            }
        }
    }
}
