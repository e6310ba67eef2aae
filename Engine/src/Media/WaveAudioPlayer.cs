/*
 * Plays a wave file through one SoundPlayer kept for the object's lifetime. A random id links the
 * debug messages logged before and after starting, and any exception is logged and reported as
 * false.
 */
using System.Media;

namespace Engine.Media
{
    public class WaveAudioPlayer
    {
        private readonly SoundPlayer _soundPlayer = new SoundPlayer();

        public WaveAudioPlayer()
        {}

        public bool Play(string soundLocation)
        {
            if (_soundPlayer == null)
                return false;

            try
            {
                var logger = ApplicationManager.Instance.GetLogger();
                var random = new System.Random();
                int playId = random.Next();
                logger.Debug("RcsLogic_message_wave_loading", playId);
                _soundPlayer.SoundLocation = soundLocation;
                // Play returns once playback has started on another thread, so true does not mean
                // the sound has finished.
                _soundPlayer.Play();
                logger.Debug("RcsLogic_message_wave_load_ok", playId);
                return true;
            }
            catch (System.Exception exception)
            {
                ApplicationManager.Instance.GetLogger().Error(exception.Message);
                return false;
            }
        }
    }
}
