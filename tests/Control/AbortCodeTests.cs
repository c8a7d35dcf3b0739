/*
 * Builds AbortCode from an abort signal's record and AbortDialogVM from a recommended action. The
 * tests check the parsed fields and which buttons each action shows.
 */
using CommonCS;
using Control.ViewModel;
using Imported;
using Xunit;

namespace Tests.Control
{
    public class AbortCodeTests
    {
        [Fact]
        public void AnAbortSignalsRecordGivesTheCodeTheActionAndTheTextWithoutItsOneFullStop()
        {
            var abort = new AbortCode(new KVS
            {
                ["Code"] = "12", ["Text"] = "Z axis stalled.", ["Title"] = "Motion", ["RecommendedAction"] = "3", ["Param"] = "Z", ["Data"] = "axis=3"
            });

            // The code and Param are joined with a dash. With no Param, the code stands alone, as
            // the last check shows.
            Assert.Equal("12-Z", abort.CodeString);
            // A single trailing full stop is removed from the text.
            Assert.Equal("Z axis stalled", abort.Text);
            // A RecommendedAction of 3 maps to the rehome dialog.
            Assert.Equal(enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_REHOME, abort.RecommendedAction);
            Assert.Equal("Motion", abort.Title);
            Assert.Equal("axis=3", abort.Data);

            // Text with more than one full stop keeps all of them.
            Assert.Equal("Firmware 1.2.3 failed.", new AbortCode(new KVS { ["Code"] = "7", ["Text"] = "Firmware 1.2.3 failed." }).Text);
            Assert.Equal("7", new AbortCode(new KVS { ["Code"] = "7", ["Text"] = "" }).CodeString);
        }

        [Fact]
        public void TheAbortDialogOffersTheChoicesItsRecommendedActionAllows()
        {
            // Lists the buttons shown in a fixed order, so each action's set can be compared as
            // one string.
            string Choices(enRecommendedActions action)
            {
                var vm = new AbortDialogVM(action, "Motion", "Z", "axis=3");
                return (vm.OKButton ? "OK " : "") + (vm.ResumeButton ? "Resume " : "") + (vm.IgnoreRehomeButtons ? "Ignore " : "")
                       + (vm.RehomeButton ? "Rehome " : "") + (vm.ContinueButton ? "Continue " : "");
            }

            Assert.Equal("OK ", Choices(enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG));
            Assert.Equal("OK Resume ", Choices(enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_ALLOW_RESUME));
            // A rehome dialog offers only Rehome, with no OK.
            Assert.Equal("Rehome ", Choices(enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_REHOME));
            Assert.Equal("Ignore Rehome ", Choices(enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_IGNORE_OR_REHOME));
            Assert.Equal("Continue ", Choices(enRecommendedActions.RECOMMENDED_ACTION_SHOW_DIALOG_ALLOW_CONTINUE));
        }
    }
}
