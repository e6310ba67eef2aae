/*
 * Signs a user in. For every selected node it asks the data controller whether authorisation is
 * needed. If it is, the user is prompted for a login and password up to three times, the accepted
 * login is stored in the configuration, and the result is set to OK.
 */
using System;
using System.Collections.Generic;
using Core.Commands;
using Core.tree;
using Core.Commands.Params;
using Core.Common;
using Core.Exceptions;
using Localization;
using Engine.Dialogs;
using System.Windows.Forms;
using Telvanor.Configuration;
namespace Engine.Commands
{
    public class Autorisation : BaseCommand
    {
        #region Поля и свойства
        /// <summary>
        /// Fetched once when the command is constructed, so every call below uses this same data
        /// controller.
        /// </summary>
        protected readonly DataController dc = ApplicationManager.Instance.GetDataController();
        #endregion
        #region Конструкторы
        public Autorisation()
            : base()
        {
        }
        public Autorisation(String key)
            : base(key)
        {
        }
        #endregion
        #region Методы
        public override string GetIconKey()
        {
            return "key.png";
        }
        public override void ProcessCommand(IEnumerable<PairGuids> nodesGuid,BaseParams parameters)
        {
            PairGuids pair = new PairGuids();

            foreach (PairGuids item in nodesGuid)
            {
                pair = item;
                InternalProccess(pair.NodeGuid, parameters);
            }
        }
        private void InternalProccess(Guid nodeGuid,BaseParams parameters)
        {
            // When this returns false, the loop body does nothing on each of the three passes: no
            // dialog appears and result is not set here.
            bool needAut = dc.AutorisationType();
            for (int i = 0; i < 3; i++)
            {
                string Login = String.Empty;
                string Password = String.Empty;
                if (needAut)
                {
                    using (AutorisationForm frm = new AutorisationForm())
                    {
                        // Cancel leaves the loop with no message and no result set.
                        if (frm.ShowDialog() == DialogResult.Cancel)
                        {                            
                            break;
                        }
                        Login = frm.Login;
                        Password = frm.Password;
                    }
                    
                    // On success only the login, not the password, is saved under the key Login
                    // before returning.
                    if (dc.SetCurrentUser(Login, Password,ApplicationManager.Instance.ApplicationType))
                    {
                        Configuration.Instance.SetParameter("Login", Login);
                        result = new OkResult();
                        return;
                    }

                    // i runs 0, 1, 2, so the third rejected attempt ends with an error box instead
                    // of a retry question.
                    if (i == 2)
                    {
                        MessageBox.Show(LocString.KeyToString("InvalidLoginOrPassword"),
                            LocString.KeyToString("converterMsg"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }                    
                    else
                    {
                        DialogResult dr=MessageBox.Show(LocString.KeyToString("LoginOrPasswordNotRight"),
                            LocString.KeyToString("converterMsg"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);                        
                        // Yes moves on to the next pass, which shows the form again.
                        if (dr == DialogResult.No)
                            return;
                    }
                }
            }
        }
        #endregion
        public override BaseParams GetParametrs()
        {
            return new BaseParams();
        }
    }
}
