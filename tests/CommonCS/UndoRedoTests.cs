/*
 * Drives UndoRedo<int> with a setter that writes into a local variable. The tests then check the
 * values after Undo and Redo, the enabled flags and their change notifications. The 150 ms
 * Thread.Sleep calls keep changes apart, because changes made in quick succession are merged into
 * one undo step.
 */
using System.Collections.Generic;
using System.Threading;
using CommonCS;
using Xunit;

namespace Tests.CommonCS
{
    public class UndoRedoTests
    {
        [Fact]
        public void UndoAndRedoRestoreRecordedValuesAndNotify()
        {
            int value = 0;
            var undoRedo = new UndoRedo<int>(v => value = v, 32);
            var notified = new List<string>();
            undoRedo.PropertyChanged += (sender, args) => notified.Add(args.PropertyName);

            undoRedo.Set(0, 1);
            // Without this pause the two changes would merge, and a single Undo would go straight
            // back to 0.
            Thread.Sleep(150);
            undoRedo.Set(1, 2);

            Assert.Equal(2, value);
            Assert.Contains("IsUndoEnabled", notified);
            Assert.False(undoRedo.IsRedoEnabled);
            // Undo and Redo take the current value, and the setter given to the constructor
            // receives the restored one.
            undoRedo.Undo(value);
            Assert.Equal(1, value);
            undoRedo.Undo(value);
            Assert.Equal(0, value);
            Assert.False(undoRedo.IsUndoEnabled);
            undoRedo.Redo(value);
            Assert.Equal(1, value);
            undoRedo.Redo(value);
            Assert.Equal(2, value);
            Assert.False(undoRedo.IsRedoEnabled);
        }

        [Fact]
        public void ChangesInQuickSuccessionMergeIntoOneUndoStepAndNewChangeClearsRedo()
        {
            int value = 0;
            var undoRedo = new UndoRedo<int>(v => value = v, 32);
            // Pausing after construction keeps the merge below limited to the three Set calls.
            Thread.Sleep(150);

            undoRedo.Set(0, 1);
            undoRedo.Set(1, 2);
            undoRedo.Set(2, 3);
            // The three quick changes form one step, so one Undo returns to 0.
            undoRedo.Undo(value);
            Assert.Equal(0, value);

            Assert.False(undoRedo.IsUndoEnabled);
            Assert.True(undoRedo.IsRedoEnabled);
            Thread.Sleep(150);
            // A new change after undoing clears the redo history.
            undoRedo.Set(value, 5);
            Assert.False(undoRedo.IsRedoEnabled);
        }
    }
}
