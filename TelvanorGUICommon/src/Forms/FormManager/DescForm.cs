/*
 * Plain holder that pairs a form identifier with its form type, used when registering forms that
 * are created later on demand.
 */
using System;

namespace Telvanor.GUI.Common.Forms.FormManager
{
    public class DescForm
    {
        Guid m_FormGuid;
        public Guid FormGuid
        {
            get { return m_FormGuid; }
            set { m_FormGuid = value; }
        }

        Type m_FormType;
        public Type FormType
        {
            get { return m_FormType; }
            set { m_FormType = value; }
        }
    }
}
