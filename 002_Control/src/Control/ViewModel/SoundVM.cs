/*
 * Represents one named, configurable sound: an enable flag and an audio file path, with commands
 * to pick the file and to play it. Name and SoundPath are set before the PropertyChanged handler
 * is attached, so construction does not save. Afterwards every property change saves
 * App.GlobalSettings when it exists. The commands carry JsonIgnore so Newtonsoft.Json leaves them
 * out when the object is serialized.
 */
using System;
using CommonCS;
using GalaSoft.MvvmLight.Command;
using Newtonsoft.Json;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;

namespace Control.ViewModel
{
    public class SoundVM : ViewModelBaseApp
    {
        /// <summary>
        /// Static, so every SoundVM shares one player and playing one sound replaces whatever
        /// another had opened.
        /// </summary>
        private static readonly MediaPlayer mplayer = new MediaPlayer();

        public SoundVM(string name)
        {
            Name = name;
            SoundPath = string.Empty;
            SelectCommand = new RelayCommand(() =>
            {
                var dialog = new OpenFileDialog {Filter = transtext["Sound Files|*.mp3;*.wav|All Files|*.*"]};
                // Starts the dialog in the folder of the current file when one is set.
                if (!string.IsNullOrWhiteSpace(SoundPath))
                {
                    dialog.InitialDirectory = System.IO.Path.GetDirectoryName(SoundPath);
                }
                // ShowDialog returns a nullable bool, so only an explicit OK result changes the
                // path.
                if (dialog.ShowDialog() == true)
                {
                    SoundPath = dialog.FileName;
                }
            });
            PlayCommand = new RelayCommand(() =>
            {
                // new Uri expects an absolute path, such as the full file name the dialog returns;
                // the command can only run while SoundPath is non-empty.
                mplayer.Open(new Uri(SoundPath));
                mplayer.Play();
            }, () => !string.IsNullOrEmpty(SoundPath));
            PropertyChanged += (sender, args) => {if(App.GlobalSettings!=null) App.GlobalSettings.Save();};
        }

        public string Name
        {
            get { return name; }
            private set
            {
                if (string.Equals(name, value, StringComparison.Ordinal)) return;
                name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        private string name;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (Equals(enabled, value)) return;
                enabled = value;
                RaisePropertyChanged(() => Enabled);
            }
        }

        private bool enabled;

        public string SoundPath
        {
            get { return soundPath; }
            set
            {
                if (string.Equals(soundPath, value, StringComparison.Ordinal)) return;
                soundPath = value;
                RaisePropertyChanged(() => SoundPath);
            }
        }

        private string soundPath;

        [JsonIgnore]
        public ICommand SelectCommand
        {
            get { return selectCommand; }
            private set
            {
                if (selectCommand == value) return;
                selectCommand = value;
                RaisePropertyChanged(() => SelectCommand);
            }
        }

        private ICommand selectCommand;

        [JsonIgnore]
        public ICommand PlayCommand
        {
            get { return playCommand; }
            private set
            {
                if (playCommand == value) return;
                playCommand = value;
                RaisePropertyChanged(() => PlayCommand);
            }
        }

        private ICommand playCommand;

    }
}
