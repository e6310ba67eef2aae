/*
 * Retrieves update information and installer files over HTTP. GetInfo reads an index document,
 * picks the entry whose Name matches the product, downloads that entry's own document and lets
 * ParseXml fill in the file address, date, size, MD5 and sub-product table. DownloadFile then
 * fetches the file, checks its MD5 and saves it where the user chooses. Every transfer goes
 * through Download, which turns the asynchronous request into a blocking call: RespCallback opens
 * the response stream, ReadCallBack keeps reading chunks into a RequestState, and the static
 * allDone event wakes the waiting caller when the stream ends or fails.
 */
namespace Engine.Update
{



using System;using System.Collections.Generic;using System.Windows.Forms;using Core;using Localization;using System.Threading;using System.Xml;using System.Net;using System.IO;using System.Security.Cryptography;using System.Text;
using MessageBox = global::Core.MessageBox;

	public delegate void DownloadChangeProgress(int currentPosition, string currentDescription);

	public class SubProductsDescription
	{
		/// <summary>
		/// Left at DateTime.MinValue when the size-only constructor is used.
		/// </summary>
		public DateTime Date;
		public int Size;
		public SubProductsDescription(int size)
		{
			this.Size=size;
		}
		public SubProductsDescription(DateTime date, int size)
		{
			this.Date=date;
			this.Size=size;
		}
	}

	public class Downloader
	{
		/// <summary>
		/// Reset at the start of each Download and set by the callbacks when the transfer ends or
		/// fails; being static, it is shared by all instances and calls.
		/// </summary>
		public static ManualResetEvent allDone = new ManualResetEvent(false);
		/// <summary>
		/// Maps a sub-component name to its size and optional date, and is rebuilt by each
		/// ParseXml; a repeated Name makes Add throw.
		/// </summary>
		public System.Collections.Generic.Dictionary<string,SubProductsDescription> SubProducts = new System.Collections.Generic.Dictionary<string,SubProductsDescription>();

		private readonly string url;
		private readonly string product;
		int lastRevision;
		public int LastRevision{get{return lastRevision;}}
		string fileUrl;
		public string FileUrl{get{return fileUrl;}}
		DateTime date;
		public DateTime Date{get{return date;}}
		int fileSize;
		public int Size{get{return fileSize;}}
		string mD5;
		public string MD5{get{return mD5;}}
		string downloadedFileName;
		public string DownloadedFileName{get{return downloadedFileName;}}

		public Downloader(string url, string product)
		{
			this.url=url;
			this.product=product;
		}

		/// <summary>
		/// Runs on a pool thread when the response wait times out; aborting the request makes
		/// EndGetResponse throw a WebException in RespCallback, which sets allDone.
		/// </summary>
		static private void TimeOutCallback(object state, bool timeout)
		{
			if (timeout)
			{
				HttpWebRequest request=state as HttpWebRequest;
				if (request!=null) 
					request.Abort();
			}
		}
		/// <summary>
		/// Returns true only when both documents download and parse; any exception, including a
		/// missing attribute or a product absent from the index, is logged and becomes false.
		/// </summary>
		public bool GetInfo()
		{
			try
			{
				RequestState requestState=Download(this.url, 1024, null);
				if (requestState==null)
					throw new System.ApplicationException(string.Format(LocString.KeyToString("Error_Get_Updates_Info_From_0"), this.url));
				
				XmlDocument xd = new XmlDocument();
				xd.XmlResolver = null;
				MemoryStream stream = new MemoryStream(requestState.AllBufferRead, 0, requestState.Offset); // only what arrived
				xd.Load(stream);
				XmlNodeList updates=xd.GetElementsByTagName("Product");
				if (updates.Count!=1)
					throw new System.ApplicationException(string.Format(LocString.KeyToString("Error_XML_In_Url_0"), this.url));
								
				XmlNode update=updates[0];
				foreach(XmlNode child in update.ChildNodes)
				{
					string name=child.Attributes["Name"].InnerText;
					if(name==this.product)
					{
						string url=child.Attributes["URL"].InnerText;
						if(string.IsNullOrEmpty(url))
							throw new ApplicationException(LocString.KeyToString("Url_Links_Not_Found"));
					
						// The matching entry's URL points to a second document describing this
						// product, which ParseXml reads.
						requestState=Download(url, 5120, null);
						if (requestState==null) 
							return false;

						ParseXml(requestState);

						return true;

					}
				}
				throw new System.ApplicationException(string.Format(LocString.KeyToString("App_Name_Not_Found"), this.product));
			}
			catch(Exception e)
			{
				ApplicationManager.Instance.GetLogger().Error(e.Message);
			}
			return false;
		}

		/// <summary>
		/// Uses the FileUrl and Size set by ParseXml, so GetInfo must have succeeded first; returns
		/// null on failure.
		/// </summary>
		public byte[] GetFile()
		{
			RequestState requestState=Download(this.FileUrl, this.Size, null);
			if (requestState == null)
				return null;
			return requestState.AllBufferRead;
		}


		/// <summary>
		/// A WebException, such as one after a timeout abort, sets allDone while state.response is
		/// still null, and Download later turns that into a null result.
		/// </summary>
		static private void RespCallback(IAsyncResult asynchronousResult)
		{
			try
			{				
				RequestState state = (RequestState) asynchronousResult.AsyncState;
				HttpWebRequest request = state.request;
				state.response = (HttpWebResponse) request.EndGetResponse(asynchronousResult);
				Stream responseStream = state.response.GetResponseStream();
				state.streamResponse = responseStream;
				IAsyncResult readResult = responseStream.BeginRead(state.BufferRead, 0, ReadBufferSize, new AsyncCallback(ReadCallBack), state);
				return;
			}// End try
			catch (WebException)
			{
				allDone.Set();
			} // End  catch
		}

		const int ReadBufferSize = 1024;

		/// <summary>
		/// Each call hands one chunk to CopyData and schedules the next read, so the chain
		/// continues until EndRead returns 0 at the end of the stream; progress reports
		/// state.Offset as the running total.
		/// </summary>
		static private void ReadCallBack(IAsyncResult asyncResult)
		{
			try
			{
				RequestState state = (RequestState) asyncResult.AsyncState;
				Stream responseStream = state.streamResponse;
				int read = responseStream.EndRead( asyncResult );
				if (read > 0)
				{
					state.CopyData(state.BufferRead, read);
					if(state.OnChange!=null)
						state.OnChange(state.Offset, string.Empty);
					IAsyncResult ar = responseStream.BeginRead(state.BufferRead, 0, ReadBufferSize, new AsyncCallback(ReadCallBack), state);
					return;
				}
				else
				{
					responseStream.Close();
				}            
			}// End try
			catch(Exception)
			{
				// fall through and signal completion
			}                   
			allDone.Set();
		}

		/// <summary>
		/// Expects exactly one Product element named after this product, carrying URL, FileName,
		/// Date, Size and MD5 attributes, and exactly one child whose children are the
		/// sub-products. A missing attribute or an unparsable value throws, leaving only the
		/// entries added so far.
		/// </summary>
		private void ParseXml(RequestState requestState)
		{
			SubProducts.Clear();
			XmlDocument xd = new XmlDocument();
			xd.XmlResolver = null;
			MemoryStream stream = new MemoryStream(requestState.AllBufferRead, 0, requestState.Offset);
			xd.Load(stream);
			XmlNodeList updates=xd.GetElementsByTagName("Product");
			if (updates.Count!=1)
				throw new System.ApplicationException(LocString.KeyToString("Xml_Error_At_Product_Tag"));
				
			XmlNode update=updates[0];

			string name=update.Attributes["Name"].InnerText;
			if(name!=this.product)
				throw new System.ApplicationException(LocString.KeyToString("File_Correspond_To_Other_Product"));
						
			// The URL attribute supplies only the host part; the http scheme and the slash before
			// FileName are added here.
			fileUrl=string.Format("http://{0}/{1}", update.Attributes["URL"].InnerText, update.Attributes["FileName"].InnerText); 
			date = DateTime.Parse(update.Attributes["Date"].InnerText);
			fileSize=Convert.ToInt32(update.Attributes["Size"].InnerText);
			mD5 = update.Attributes["MD5"].InnerText;

			if (update.ChildNodes.Count!=1) 
				throw new System.ApplicationException(LocString.KeyToString("Too_Many_Child_Nodes"));
			XmlNode componentsNode = update.ChildNodes[0];
			foreach(XmlNode child in componentsNode.ChildNodes)
			{
				string subProductName=child.Attributes["Name"].InnerText;
				int subProductSize = Convert.ToInt32(child.Attributes["Size"].InnerText);
				if(child.Attributes["Date"]==null)
					SubProducts.Add(subProductName, new SubProductsDescription(subProductSize));
				else
				{
					DateTime subProductDate = DateTime.Parse(child.Attributes["Date"].InnerText);
					SubProducts.Add(subProductName, new SubProductsDescription(subProductDate, subProductSize));
				}
			}
		}
		/// <summary>
		/// Returns false only when the download or the MD5 check fails; it returns true both after
		/// saving and when the save dialog is cancelled, so callers tell these cases apart by
		/// whether DownloadedFileName is non-empty.
		/// </summary>
		public bool DownloadFile()
		{
			this.downloadedFileName = string.Empty;
			
			string templateFileName = "kadra_setup_{0}_{1}_{2}";
			DateTime now = DateTime.Now;
			string fileName = string.Format(templateFileName, now.Year, now.Month, DateTime.Now.Day);

			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter =LocString.KeyToString("Install_Setup_Filter"); 
			saveFileDialog.AddExtension = true;
			saveFileDialog.Title=LocString.KeyToString("Save_File");
			saveFileDialog.InitialDirectory = "C:\\";
			saveFileDialog.FileName = fileName;
			if(DialogResult.OK== saveFileDialog.ShowDialog())
			{
				// The form gets the expected byte total so its timer can close it once the
				// transfer reaches that size.
				DownloadForm form = new DownloadForm(LocString.KeyToString("Dowloading"), this.Size);
				try
				{
					RequestState requestState = Downloader.Download(this.FileUrl, this.Size, form);
					if (requestState == null)
						return false;

					System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
					byte[] md5Bytes = md5.ComputeHash(requestState.AllBufferRead );
					// BitConverter yields uppercase hex pairs joined by hyphens, and the
					// comparison below is exact and case-sensitive, so the MD5 attribute must use
					// that same form.
					string calculatedMD5 = BitConverter.ToString(md5Bytes);
		
					if(MD5!=calculatedMD5)
					{
						MessageBox.Show(LocString.KeyToString("Error_MD5_Of_Received_File"), LocString.KeyToString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return false;
					}										

					FileStream fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
					try
					{
						fileStream.Write(requestState.AllBufferRead,0,requestState.AllBufferRead.Length);
					}
					finally
					{
						fileStream.Close();
					}
					this.downloadedFileName=saveFileDialog.FileName;
				}
				finally
				{
					// Closing the dialog early does not stop the transfer, since Download still
					// waits on allDone before returning here.
					form.Dispose();
				}				
			}
			return true;
		}

		/// <summary>
		/// Blocks the caller until the transfer ends; with a form, ShowDialog runs the message loop
		/// so that progress marshalled through Invoke is shown, and the wait on allDone follows
		/// once the form closes.
		/// </summary>
		public static RequestState Download(string downloadUrl, int size, DownloadForm form)
		{
			try
			{
				allDone.Reset();
				// Create a new state object for this request.

				HttpWebRequest httpRequest = (HttpWebRequest) HttpWebRequest.Create(downloadUrl);
				httpRequest.KeepAlive = false;
				RequestState requestState = new RequestState(size);
				requestState.request = httpRequest;
				if(form!=null)
					requestState.OnChange=new DownloadChangeProgress(form.ChangeProgress);

				IAsyncResult asyncResult = httpRequest.BeginGetResponse(new AsyncCallback(RespCallback), requestState);
				// Fires TimeOutCallback once if the response has not arrived within 120000 ms;
				// this limits getting the response, not reading the body.
				ThreadPool.RegisterWaitForSingleObject(asyncResult.AsyncWaitHandle, new WaitOrTimerCallback(TimeOutCallback), httpRequest, 120000, true);
				if(form!=null)
					form.ShowDialog();
				allDone.WaitOne();
				// After a failed request, response is still null, so this throws and the empty
				// catch turns the failure into a null return.
				requestState.response.Close();
				return requestState;
			}
			catch{}
			return null;
		}

	}
}
