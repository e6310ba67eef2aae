/*
 * Plays a sound file through SoundPlayer, optionally checking its header first. With the check on,
 * a file matching the first pattern plays from disk. A file matching the second is rewritten in
 * memory and played from that stream. Anything else leaves no player, so Play returns false.
 * Errors from a bad path, a bad format or playback are logged instead of thrown.
 */
using System;
using System.IO;
using System.Media;
namespace Engine.Media
{
public class AudioPlayer
{
/// <summary>
/// Header patterns used by MatchHeader, where -1 accepts any byte. The two arrays differ only at
/// indexes 8 to 11.
/// </summary>
public static int[] WaveHeader;
public static int[] MesHeader;
private readonly System.Media.SoundPlayer player;
public AudioPlayer(string soundLocation, bool checkFileFormat)
{
// An empty path logs an error and leaves player null. Without the check, the file is not read
// here.
if (soundLocation != string.Empty)
{
if (checkFileFormat)
{
switch (GetFormat(soundLocation))
{
case WaveTypes.Wave:
player = new System.Media.SoundPlayer(soundLocation);
break;
case WaveTypes.Mes:
player = new System.Media.SoundPlayer(GetMesFile(soundLocation));
break;
default:
ApplicationManager.Instance.GetLogger().Error("Невернный формат файла.");
break;
}
}
else player = new System.Media.SoundPlayer(soundLocation);
}
else ApplicationManager.Instance.GetLogger().Error("Невернный путь к файлу.");
}
static AudioPlayer()
{
WaveHeader = new int[]
{
0x52, 0x49, 0x46, 0x46,
-1, -1, -1, -1,
0x57, 0x41, 0x56, 0x45,
0x66, 0x6D, 0x74, 0x20,
-1, -1, -1, -1,
0x01, 0x00, 0x01, 0x00,
0x80, 0x3E, 0x00, 0x00,
0x80, 0x3E, 0x00, 0x00,
0x01, 0x00, 0x08, 0x00,
0x64, 0x61, 0x74, 0x61
};
MesHeader = new int[]
{
0x52, 0x49, 0x46, 0x46,
-1, -1, -1, -1,
0x4D, 0x45, 0x53, 0x53,
0x66, 0x6D, 0x74, 0x20,
-1, -1, -1, -1,
0x01, 0x00, 0x01, 0x00,
0x80, 0x3E, 0x00, 0x00,
0x80, 0x3E, 0x00, 0x00,
0x01, 0x00, 0x08, 0x00,
0x64, 0x61, 0x74, 0x61
};
}
/// <summary>
/// Returns false when there is no player or when Play throws, logging the message. SoundPlayer.Play
/// is asynchronous, so true means playback started.
/// </summary>
public bool Play()
{
if (player == null) return false;
try
{
player.Play();
return true;
}
catch (Exception e)
{
ApplicationManager.Instance.GetLogger().Error(e.Message);
return false;
}
}
public void Stop()
{
if (player != null) player.Stop();
}
/// <summary>
/// Reads up to 64 bytes, but only the first 40 are compared, since each pattern has 40 entries. A
/// missing file throws out of the constructor, because nothing here catches it.
/// </summary>
private WaveTypes GetFormat(string filename)
{
byte[] hd = new byte[64];
using (System.IO.FileStream stream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
{
stream.Read(hd, 0, hd.Length);
if (MatchHeader(WaveHeader, hd)) return WaveTypes.Wave;
else if (MatchHeader(MesHeader, hd)) return WaveTypes.Mes;
}
return WaveTypes.Unknown;
}
/// <summary>
/// Compares byte by byte and skips -1 entries. For example, the pattern {0x52, -1} matches any
/// header that starts with 0x52.
/// </summary>
private bool MatchHeader(int[] pattern, byte[] header)
{
for (int i = 0; i < pattern.Length; i++)
{
if (pattern[i] != -1 && pattern[i] != header[i]) return false;
}
return true;
}
/// <summary>
/// Loads the whole file and copies WaveHeader's bytes 8 to 11 over the file's own, so the header
/// then matches WaveHeader. It then XORs every byte from offset 44 onward with 0x37.
/// </summary>
private System.IO.Stream GetMesFile(string filename)
{
System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
byte[] bytes = new byte[fileInfo.Length];
using (System.IO.FileStream stream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
{
stream.Read(bytes, 0, bytes.Length);
for (int i = 8; i < 12; i++) bytes[i] = (byte)WaveHeader[i];
for (int i = 44; i < bytes.Length; i++) bytes[i] ^= 0x37;
}
return new System.IO.MemoryStream(bytes);
}
}
}
