/*
 * Holds the per-request state of an asynchronous HTTP download: the request and response, a fixed
 * 1024-byte read buffer and, optionally, a buffer sized for the whole body that CopyData fills in
 * order.
 */
using System;
using System.IO;
using System.Net;

namespace Engine.Update
{
	public class RequestState
	{
		// This class stores the State of the request.
		const int BUFFER_SIZE = 1024;
		readonly byte[] bufferRead;
        readonly byte[] allBufferRead;
		public HttpWebRequest request;
		public HttpWebResponse response;
        public Stream streamResponse;
        public int Offset;
        public DownloadChangeProgress OnChange;
		public RequestState()
		{
			bufferRead = new byte[BUFFER_SIZE];
			request = null;
            streamResponse = null;
		}

        public RequestState(int size)
        {
            bufferRead = new byte[BUFFER_SIZE];
            allBufferRead = new byte[size];
            request = null;
            streamResponse = null;
        }

        public byte[] BufferRead
        {
            get { return bufferRead; }
        }

        public byte[] AllBufferRead
        {
            get { return allBufferRead; }
        }

        /// <summary>
        /// Appends lenght bytes from the start of data at Offset and advances Offset; it needs the
        /// sized constructor, and Offset plus lenght must stay within that size.
        /// </summary>
        public void CopyData(byte [] data,int lenght)
        {
            Array.Copy(data, 0, allBufferRead, Offset, lenght);
            Offset += lenght;
        }
	}
}
