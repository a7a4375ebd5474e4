// Replacement of the Mpv.NET library's Mpv.NET.Player.MpvPlayer (not served here, and it needs
// the native libmpv): a player over a playlist of files that hands the audio to WPF's own
// System.Windows.Media.MediaPlayer. A file loaded while one is open waits in the playlist and
// plays when the one before it ends. Members may be called from any thread; they run on the
// thread that built the player, where its events are raised too.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Mpv.NET.Player
{
    public class MpvPlayer
    {
        private readonly MediaPlayer _player = new MediaPlayer();
        private readonly Queue<string> _playlist = new Queue<string>();
        private bool _isLoaded;

        /// <summary>
        /// A file has been opened and its duration is known.
        /// </summary>
        public event EventHandler MediaLoaded;

        /// <summary>
        /// The last file of the playlist has played to its end.
        /// </summary>
        public event EventHandler MediaFinished;

        public MpvPlayer()
        {
            _player.MediaOpened += (sender, e) => MediaLoaded?.Invoke(this, EventArgs.Empty);
            _player.MediaEnded += (sender, e) => PlayNextFile(true);
            // A file that can't be played is skipped.
            _player.MediaFailed += (sender, e) => PlayNextFile(false);
        }

        public bool IsPlaying { get; private set; }

        public TimeSpan Duration => Run(() => _player.NaturalDuration.HasTimeSpan ? _player.NaturalDuration.TimeSpan : TimeSpan.Zero);

        /// <summary>
        /// Opens the file, paused, when nothing is open or force is set; otherwise adds it to the
        /// playlist.
        /// </summary>
        public void Load(string path, bool force) => Run(() =>
        {
            if (_isLoaded && !force)
            {
                _playlist.Enqueue(path);
                return;
            }
            Open(path);
        });

        public void Resume() => Run(() =>
        {
            if (_isLoaded)
            {
                _player.Play();
                IsPlaying = true;
            }
        });

        public void Pause() => Run(() =>
        {
            _player.Pause();
            IsPlaying = false;
        });

        /// <summary>
        /// Stops and closes the open file; the playlist is kept.
        /// </summary>
        public void Stop() => Run(() =>
        {
            _player.Stop();
            _player.Close();
            _isLoaded = false;
            IsPlaying = false;
        });

        /// <summary>
        /// Empties the playlist; the open file goes on.
        /// </summary>
        public void PlaylistClear() => Run(() => _playlist.Clear());

        private void Open(string path)
        {
            _player.Open(new Uri(path));
            _isLoaded = true;
            if (IsPlaying)
            {
                _player.Play();
            }
        }

        private void PlayNextFile(bool ended)
        {
            if (_playlist.Count > 0)
            {
                Open(_playlist.Dequeue());
                return;
            }
            _player.Close();
            _isLoaded = false;
            IsPlaying = false;
            if (ended)
            {
                MediaFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Run(Action action) => _player.Dispatcher.Invoke(action);

        private T Run<T>(Func<T> func) => _player.Dispatcher.Invoke(func);
    }
}
