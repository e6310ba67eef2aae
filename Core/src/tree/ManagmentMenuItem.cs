/*
 * Windows Forms menu item that stores a command Guid alongside its text.
 */
using System;
using System.Windows.Forms;
using Core.tree.Utils;
using Core;
namespace Core.tree
{
	public class ManagmentMenuItem : MenuItem
	{
		private Guid  mCommandID;

        public Guid CommandID
        {
            get
            {
                return mCommandID; 
            }
            set
            {
                mCommandID = value; 
            }
        }
	}
}
