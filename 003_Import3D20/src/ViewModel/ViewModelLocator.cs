namespace Import3D.ViewModel
{
    #region usings

    using System;
    using System.Collections.Generic;
    using System.Windows;

    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Messaging;

    #endregion

    /// <summary>
    /// The App's "Locator" resource, which MainWindow.xaml binds to: registers the program's parts and starts the error logger.
    /// </summary>
    public class ViewModelLocator
    {
        static ViewModelLocator()
        {
            SimpleIoc.Default.Register<ICommandLine, CommandLineViewModel>();
            SimpleIoc.Default.Register<IViewportService, ViewportService>();
            SimpleIoc.Default.Register<MainViewModel>();

            // The command line tells its faults while it is built, before the error logger, which needs it, listens:
            // keep them and hand them on once it does. Without an error file named there is nowhere to write them.
            var early = new List<NotificationMessage>();
            Messenger.Default.Register<NotificationMessage>(early, early.Add);
            var commandLine = SimpleIoc.Default.GetInstance<ICommandLine>();
            if (Environment.GetCommandLineArgs().Length > 4)
            {
                new ErrorLogger(commandLine);
                foreach (var message in early.ToArray())
                    Messenger.Default.Send(message);
            }
        }

        public MainViewModel Main
        {
            get { return SimpleIoc.Default.GetInstance<MainViewModel>(); }
        }

        /// <summary>
        /// Called as the window closes: closing it before a slice is accepted cancels the import (exit -2); an exit
        /// code already set stays.
        /// </summary>
        public static void Cleanup()
        {
            Application.Current.Shutdown(-2);
        }
    }
}
