/*
 * Wraps received bytes in event arguments for a data-received handler, keeping a private copy made
 * when constructed.
 */
using System;

namespace S1Adapter
{
    public delegate void DataReceivedEventHandler(object sender, RecievedDataEventArgs e);

    public class RecievedDataEventArgs : EventArgs
    {
        readonly byte[] m_dataBuff;

        public RecievedDataEventArgs(byte[] array)
        {
            //Save received data
            m_dataBuff = new byte[array.Length];
            Array.Copy(array, m_dataBuff, array.Length);
        }

        public byte[] DataBuff
        {
            get
            {
                // Hands out the stored array itself, not a fresh copy.
                return m_dataBuff;
            }
        }
    }
}
