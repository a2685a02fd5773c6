using System;
using System.Windows;
using System.Windows.Media;

namespace SolleRen.Microsoft.Xaml.Behaviors.Media
{
    /// <summary>
    /// Plays a sound file (Source) at a volume from 0 to 1 when invoked.
    /// </summary>
    public class PlaySoundAction : DependencyObject
    {
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register(nameof(Source), typeof(Uri), typeof(PlaySoundAction), new PropertyMetadata(null));

        public static readonly DependencyProperty VolumeProperty =
            DependencyProperty.Register(nameof(Volume), typeof(double), typeof(PlaySoundAction), new PropertyMetadata(0.5));

        public Uri Source
        {
            get => (Uri)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public double Volume
        {
            get => (double)GetValue(VolumeProperty);
            set => SetValue(VolumeProperty, value);
        }

        public void Invoke(object parameter)
        {
            if (Source == null)
            {
                return;
            }

            var player = new MediaPlayer { Volume = Volume };
            player.MediaEnded += (s, e) => player.Close();
            player.Open(Source);
            player.Play();
        }
    }
}
