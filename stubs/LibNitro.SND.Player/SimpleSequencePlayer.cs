/*
 * Stand-in for the console's sound sequencer and synthesiser (see README.md): it plays no audio.
 * Play sets a playing state and Stop clears it, so the sound previews' buttons work.
 */
namespace LibNitro.SND.Player
{
    public class SimpleSequencePlayer
    {
        /// <summary>A player for sequence sequenceId of the archive.</summary>
        public SimpleSequencePlayer(SDAT sdat, int sequenceId)
        {
        }

        /// <summary>A player for entry indexInArchive of sequence archive sequenceArchiveId (sound effects).</summary>
        public SimpleSequencePlayer(SDAT sdat, int sequenceArchiveId, int indexInArchive)
        {
        }

        public bool IsPlaying { get; private set; }

        public void Play()
        {
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }
}
