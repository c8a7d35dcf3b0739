using System;
using System.Threading;
using CommonCS;
using Control.ViewModel;
using Imported;
using Xunit;

namespace Tests.Control
{
    /// <summary>
    /// The control service's system settings as the System dialog edits them. A change of units cannot run here: the
    /// settings' own change handler then walks the view models from Server, whose class cannot load under Mono (its
    /// System.Speech field), through App (WPF).
    /// </summary>
    public class SystemSettingsTests
    {
        // The settings' change handler names Server: under Mono the JIT throws the first time it compiles the handler,
        // and afterwards runs it as long as it does not reach Server (no units change, no settings from the server yet).
        private static SystemSettings NewSettings()
        {
            var settings = new SystemSettings();
            try
            {
                // Setting the flag runs the change handler; under Mono this first run throws while
                // compiling it.
                settings.WaitingForStorageWritesToComplete = true;
            }
            catch (TypeLoadException)
            {
            }
            // The second run compiles and finds no Server to reach; it also puts the flag back to
            // false.
            settings.WaitingForStorageWritesToComplete = false;
            return settings;
        }

        private static KVS ServerRecord()
        {
            // Language1 carries a trailing newline that reading trims; numbered keys count from 1,
            // so Function2 lands at index 1 and Message6 at index 5.
            return new KVS
            {
                ["Language0"] = "English", ["Language1"] = "Deutsch\n", ["Lang"] = "1", ["DeleteAfterPrint"] = "True", ["MaxQueueSize"] = "25",
                ["DisableZHome"] = "True", ["PiercePulses"] = "3", ["ZSpeedPercent"] = "40", ["StartDelayMS"] = "3000", ["FireSuppression"] = "True",
                ["AutomationPortDetected"] = "1", ["AutomationUseMessages"] = "0", ["AutomationInputFunction2"] = "7", ["AutomationInputDelay2"] = "12",
                ["AutomationInputData2"] = "8.5", ["AutomationInputMessageType6"] = "1", ["AutomationInputMessage6"] = "Load the part",
                ["AutomationOutputEvent1"] = "2", ["AutomationOutputDelay1"] = "5",
            };
        }

        [Fact]
        public void TheServersSettingsAreShownAndSentBackUnderTheSameKeys()
        {
            SystemSettings settings = NewSettings();
            settings.FromKVS(ServerRecord());

            Assert.Equal(new[] { "English", "Deutsch" }, settings.Languages);
            // Lang 1 selects the second language.
            Assert.Equal("Deutsch", settings.Language);
            Assert.True(settings.DeleteAfterPrint);
            Assert.True(settings.DisableZHome);
            Assert.Equal(25, settings.MaxQueueSize);
            Assert.Equal(40, settings.ZSpeedPercent);
            // StartDelayMS 3000 is shown as 3 seconds and sent back as "3000".
            Assert.Equal(3, settings.StartDelaySecs);
            Assert.True(settings.FireSuppression);
            Assert.Equal(AutomationInputs.GoToZ, settings.AutomationInputFunctions[1].InputFunction);
            Assert.Equal(12u, settings.AutomationInputFunctions[1].Delay);
            Assert.Equal(8.5, settings.AutomationInputFunctions[1].Data);
            Assert.Equal("Load the part", settings.AutomationInputFunctions[5].MessageText);
            Assert.Equal(AutomationUserOutputs.JobAbort, settings.AutomationOutputEvents[0].OutputEvent);

            var sent = new KVS();
            settings.ToKVS(sent);
            // Each key must go back under the same name and in the same form, "True" included.
            foreach (var key in new[] { "Lang", "DeleteAfterPrint", "MaxQueueSize", "DisableZHome", "PiercePulses", "ZSpeedPercent", "StartDelayMS",
                                        "FireSuppression", "AutomationInputFunction2", "AutomationInputDelay2", "AutomationInputData2",
                                        "AutomationInputMessage6", "AutomationOutputEvent1", "AutomationOutputDelay1" })
                Assert.Equal(ServerRecord().GetString(key), sent.GetString(key));
            Assert.Equal("1", sent.GetString("AutomationInputMessageType6"));
            // Metric is sent though the server did not send it: absent, it goes as False.
            Assert.Equal("False", sent.GetString("Metric"));
        }

        [Fact]
        public void WhatTheServerLeavesOutOrCannotBeReadKeepsItsValue()
        {
            SystemSettings settings = NewSettings();
            settings.FromKVS(ServerRecord());

            var other = ServerRecord();
            other["Language0"] = "Français";                 // the languages are read once
            // A value that does not parse keeps the 25 already read.
            other["MaxQueueSize"] = "many";
            other["AutomationPortDetected"] = "0";           // no port: its inputs and outputs are not read
            other["AutomationInputFunction2"] = "1";
            // An absent key keeps the 40 already read.
            other.Remove("ZSpeedPercent");
            settings.FromKVS(other);

            Assert.Equal(new[] { "English", "Deutsch" }, settings.Languages);
            Assert.Equal(25, settings.MaxQueueSize);
            Assert.False(settings.AutomationPortDetected);
            // Still GoToZ: without a port the new "1" is not read.
            Assert.Equal(AutomationInputs.GoToZ, settings.AutomationInputFunctions[1].InputFunction);
            Assert.Equal(40, settings.ZSpeedPercent);
        }

        [Fact]
        public void WhileTheMachineStoresTheUsersValuesTheServersZSpeedStartDelayAndFireSuppressionAreNotTaken()
        {
            SystemSettings settings = NewSettings();
            settings.ZSpeedPercent = 70;
            // While this flag is set, FromKVS skips the three values the machine is still storing.
            settings.WaitingForStorageWritesToComplete = true;

            settings.FromKVS(ServerRecord());

            Assert.Equal(70, settings.ZSpeedPercent);
            // Stays at the default 0, not the server's 3.
            Assert.Equal(0, settings.StartDelaySecs);
            Assert.False(settings.FireSuppression);
            // The server's other settings are still taken.
            Assert.Equal(25, settings.MaxQueueSize);
        }

        [Fact]
        public void AUsersChangeIsSentOnceASecondHasPassedWithoutAnother()
        {
            SystemSettings settings = NewSettings();
            settings.AutomationOutputEvents[1].Delay = 10;
            settings.FromKVS(ServerRecord());                  // what the server sends is not sent back
            settings.MaxQueueSize = 30;                        // nor a value set before the server's settings came
            // Longer than the one-second quiet period, so any pending change would be due by now.
            Thread.Sleep(1100);
            Assert.False(settings.CheckAndResetDirty());

            // Only once the server's settings have arrived do the user's changes count.
            settings.ReceivedSettingsFromServer = true;
            settings.MaxQueueSize = 31;
            // Within the second the change is held back.
            Assert.False(settings.CheckAndResetDirty());
            Thread.Sleep(1100);
            Assert.True(settings.CheckAndResetDirty());
            // Reading resets the flag: the next check is false until another change.
            Assert.False(settings.CheckAndResetDirty());
        }
    }
}
