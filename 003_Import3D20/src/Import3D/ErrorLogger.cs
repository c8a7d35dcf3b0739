/*
 * Appends each NotificationMessage sent through the MVVM Light default messenger to the command
 * line's error file as one line; PrintJobView sends its render exceptions this way.
 */
using System;
using System.IO;
using Import3D.ViewModel;
using GalaSoft.MvvmLight.Messaging;

namespace Import3D
{
    public class ErrorLogger
    {
        readonly string _errorFilePath;

        public ErrorLogger(ICommandLine commandLine)
        {
            _errorFilePath = commandLine.ErrorFullFilename;

            Messenger.Default.Register<NotificationMessage>(this, HandleNotificationMessage);
        }

        void HandleNotificationMessage(NotificationMessage msg)
        {
            try
            {
                // The file is opened in append mode for each message, and any write failure is
                // swallowed.
                using (StreamWriter outputFile = new StreamWriter(_errorFilePath, true))
                {
                    outputFile.WriteLine(msg.Notification);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
