/*
 * Checks for an update on a background thread once the form is shown, then closes itself and
 * exposes the outcome through UpdateAvalable and Description. When both a package and a stream are
 * supplied, the package is checked through FirmwareCreator; otherwise only the downloader is asked
 * for information.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Engine.Utils.Compression;

namespace Engine.Update
{
	public partial class CheckUpdateForm : Form
	{
		/// <summary>
		/// Not readonly, because CheckUpdate can replace it through its ref parameter.
		/// </summary>
		private Downloader _firmware;
		private readonly ZipStorer _zip;
		private readonly Stream _decryptStream;
		private bool _updateAvalable;
		private string _description;

		public CheckUpdateForm(Downloader downloader, ZipStorer zip, Stream decryptStream)
		{
			InitializeComponent();

			_firmware = downloader;
			_zip = zip;
			_decryptStream = decryptStream;
		}

		public bool UpdateAvalable
		{
			get { return _updateAvalable; }
		}

		public string Description
		{
			get { return _description; }
		}

		/// <summary>
		/// Проверка обновления
		/// </summary>
		private void CheckUpdateForm_Shown(object sender, EventArgs e)
		{
			if (_zip == null || _decryptStream == null)
			{
				// не в потоке окна: под Mono ответ HTTP приходит через контекст синхронизации окна
				new Thread(() => { _updateAvalable = _firmware.GetInfo(); Close(); }).Start();
				return;
			}

			new Thread(RunCheckUpdate).Start();
		}

		private void RunCheckUpdate()
		{
			_updateAvalable = FirmwareCreator.CheckUpdate(_zip, ref _firmware, out _description);
			Close();
		}

		/// <summary>
		/// Закрытие формы
		/// </summary>
		private void CheckUpdateForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The form closes the stream it was given, so callers must not use the stream after
			// the form closes.
			if (_decryptStream != null)
				_decryptStream.Close();
		}

		/// <summary>
		/// Hides Form.Close so the worker threads can call it. When called from another thread, it
		/// re-enters itself on the UI thread through Invoke.
		/// </summary>
		private new void Close()
		{
			if (InvokeRequired)
				Invoke(new Action(Close));
			else
				base.Close();
		}

		/// <summary>
		/// Проверка обновления без пакета: только сведения загрузчика (GetInfo)
		/// </summary>
		public CheckUpdateForm(Downloader downloader) : this(downloader, null, null)
		{
		}
	}
}
