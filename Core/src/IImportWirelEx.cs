/*
 * Import settings holder: integer code, file name with a separate path getter, and channel number
 * and frequency range strings.
 */
using Core.Common;

namespace Core
{
	public interface IImportWirelEx
	{
		int GetCode();
		void SetCode(int code);
        void SetFileName(string newFileName);
        string GetFileName();
        string GetFilePath();
		void SetChanelNumber(string chanelNumber);
		void SetFrequencyRange(string frequencyRange);
	}
}
