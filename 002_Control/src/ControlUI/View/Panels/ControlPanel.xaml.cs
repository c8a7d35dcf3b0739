/*
 * Wires the machine control panel's buttons to commands on the Server held by App.VM. Clicks send
 * pause, halt, resume, homing and goto commands, and the Z home button asks for a yes/no
 * confirmation first. The jog buttons share one MotionControl that gets a press call on mouse down
 * and a release call on mouse up. XY targets are clamped and written back before they are sent.
 * Start either requests registration or starts the selected page.
 */
using Control.ViewModel;
using Imported;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Control.View.Panels
{
    /// <summary>
    /// Interaction logic for ControlPanel.xaml
    /// </summary>
    public partial class ControlPanel : UserControl
    {
        #region Init
        public ControlPanel()
        {
            InitializeComponent();

            pauseButton.Click += (sender, args) => Server.Pause();
            stopButton.Click += (sender, args) => Server.SendVmSignalNoReply(VMSIGNALS.SIGNAL_HALT);
            resumeButton.Click += async (sender, args) => await Server.SendResumeNoReplyAsync();
            homexyButton.Click += (sender, args) => Server.SendVmSignalNoReply(VMSIGNALS.SIGNAL_HOMEXY);
            homezButton.Click += (sender, args) =>
            {
                // The Z home signal is sent from the callback only when the answer is yes, so
                // declining sends nothing.
                View.Dialogs.PELVEBEXMessageBox.AskYesNo(App.VM.transtext["Are you sure you want to home Z axis?"], 
                    b =>
                    {
                        if (b)
                            Server.SendVmSignalNoReply(VMSIGNALS.SIGNAL_HOMEZ);
                    });
            };
            focusPanel.goXYButton.Click += (sender, args) => SendGotoXY();
            // The Z target is sent as it stands, with no range check like the one SendGotoXY
            // applies.
            focusPanel.goZButton.Click += (sender, args) => Server.SendGotoZNoReply(Server.ConnectedMachine.TargetCaretPositionInchesZ);

            // Every jog button uses this single instance, so each press call is paired with the
            // matching release. Preview events are used because they fire before the button
            // handles the mouse itself.
            var mc = new MotionControl();
            raiseButton.PreviewMouseLeftButtonDown += (sender, args) => mc.raisepress();
            lowerButton.PreviewMouseLeftButtonDown += (sender, args) => mc.lowerpress();
            raiseButton.PreviewMouseLeftButtonUp += (sender, args) => mc.raiserelease();
            lowerButton.PreviewMouseLeftButtonUp += (sender, args) => mc.lowerrelease();
            upButton.PreviewMouseLeftButtonDown += (sender, args) => mc.uppress();
            upButton.PreviewMouseLeftButtonUp += (sender, args) => mc.uprelease();
            downButton.PreviewMouseLeftButtonDown += (sender, args) => mc.downpress();
            downButton.PreviewMouseLeftButtonUp += (sender, args) => mc.downrelease();
            leftButton.PreviewMouseLeftButtonDown += (sender, args) => mc.leftpress();
            leftButton.PreviewMouseLeftButtonUp += (sender, args) => mc.leftrelease();
            rightButton.PreviewMouseLeftButtonDown += (sender, args) => mc.rightpress();
            rightButton.PreviewMouseLeftButtonUp += (sender, args) => mc.rightrelease();
         }        
        #endregion

        private void SendGotoXY()
        {
            // Clamps X to 0..40 and Y to 0..24 and stores the clamped values back on the machine,
            // so the stored target matches what is sent. For example, X 45 and Y -2 become 40 and
            // 0.
            if (Server.ConnectedMachine.TargetCaretPositionInchesX < 0)
                Server.ConnectedMachine.TargetCaretPositionInchesX = 0;
            else if (Server.ConnectedMachine.TargetCaretPositionInchesX > 40)
                Server.ConnectedMachine.TargetCaretPositionInchesX = 40;
            if (Server.ConnectedMachine.TargetCaretPositionInchesY < 0)
                Server.ConnectedMachine.TargetCaretPositionInchesY = 0;
            else if (Server.ConnectedMachine.TargetCaretPositionInchesY > 24)
                Server.ConnectedMachine.TargetCaretPositionInchesY = 24;
            Server.SendGotoXYNoReply(
                Server.ConnectedMachine.TargetCaretPositionInchesX,
                Server.ConnectedMachine.TargetCaretPositionInchesY,
                CameraCorrections.Camera);
        }

        private void startButton_Click(object sender, RoutedEventArgs e)
        {
            // Returns early in the designer when no view model exists.
            if (App.IsInDesignMode && App.VM == null) return;

            // Nothing is sent while no machine is connected.
            if (!Server.IsConnected) return;

            // When the job has fiducials and registration is manual, the click requests
            // registration instead of starting the job. Otherwise the selected page of the
            // selected job is started by its id.
            if (Server.CurrentJobHasFiducials && Server.CameraRegistrationRunMode == CameraRegistrationRunModeType.Manual)
            {
                Server.SendRegistrationNoReply();
            }
            else
            {
                Server.StartJob(Server.PrintQueue.SelectedJob.SelectedPage.PageId);
            }
        }

        #region Properties

        /// <summary>
        /// Reads App.VM.Server on every access, so handlers always use the current server.
        /// </summary>
        private Server Server
        {
            get { return App.VM.Server; }
        }
        #endregion
    }
}
