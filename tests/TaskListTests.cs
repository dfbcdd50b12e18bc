/*
 * Checks the start screen: stored tasks are listed in the current sort order, tapping a row's box
 * flips Complete, each of the six sort options reloads the list, and the filter menu hides tasks
 * whose category is unticked. Phone.WaitForTaskList returns the subjects shown, and TaskListState
 * reports "NullItems" when nothing is listed. Store writes tasks that differ in every field that
 * is sorted on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

namespace TeldaRia.Tests
{
    /// <summary>The start screen: listing, ticking, sorting and filtering the tasks.</summary>
    public class TaskListTests
    {
        [Fact]
        public void StartListsStoredTasksInSortOrder()
        {
            Phone.Run(delegate
            {
                Phone.AddTask("Buy seeds", new DateTime(2026, 12, 20), "");
                Phone.AddTask("Call the vet", new DateTime(2026, 12, 28), "Business");
                Phone.StartTeldaRia();
                // SortBy starts as DueDate with SortOrder true, the later due date first.
                Assert.Equal(new List<string> { "Call the vet", "Buy seeds" }, Phone.WaitForTaskList());
                Assert.Equal("Normal", Phone.TaskListState);
            });
        }

        [Fact]
        public void WithoutTasksNoTaskIsShown()
        {
            Phone.Run(delegate
            {
                Phone.StartTeldaRia();
                Assert.Empty(Phone.WaitForTaskList());
                Assert.Equal("NullItems", Phone.TaskListState);
            });
        }

        [Fact]
        public void TickingTheBoxFlipsComplete()
        {
            Phone.Run(delegate
            {
                Phone.AddTask("Buy seeds", new DateTime(2026, 12, 20), "");
                Phone.StartTeldaRia();
                // A tap 20 pixels in from the right edge of the first row hits its tick box, and a
                // second tap clears it again.
                Phone.Tap(Phone.TaskList, Phone.TaskList.Width - 20, 20);
                Assert.True(Assert.Single(Phone.StoredTasks()).Complete);
                Phone.Tap(Phone.TaskList, Phone.TaskList.Width - 20, 20);
                Assert.False(Assert.Single(Phone.StoredTasks()).Complete);
            });
        }

        static void Store(string subject, int due, int start, Importance importance, bool complete, string category)
        {
            // The task is added first and then changed; Update writes the changed start date,
            // importance and completion back to the store.
            Task t = Phone.AddTask(subject, new DateTime(2026, 12, due), category);
            t.StartDate = new DateTime(2026, 12, start);
            t.Importance = importance;
            t.Complete = complete;
            t.Update();
        }

        [Fact]
        public void EachSortReloadsTheListInItsOrder()
        {
            Phone.Run(delegate
            {
                Store("b-apple", 20, 10, Importance.Low, false, "Personal");
                Store("c-cherry", 10, 30, Importance.High, true, "Business");
                Store("a-banana", 30, 20, Importance.Normal, false, "");
                Phone.StartTeldaRia();
                // Traced examples: by priority the High task comes first, then Normal, then Low;
                // by category the empty category comes first, then Business, then Personal.
                string[][] orders =
                {
                    new[] { "c-cherry", "b-apple", "a-banana" },   // status: completed first
                    new[] { "c-cherry", "b-apple", "a-banana" },   // due date
                    new[] { "b-apple", "a-banana", "c-cherry" },   // start date
                    new[] { "a-banana", "b-apple", "c-cherry" },   // subject
                    new[] { "c-cherry", "a-banana", "b-apple" },   // priority: high first
                    new[] { "a-banana", "c-cherry", "b-apple" },   // category
                };
                // Each pass opens the sort menu, taps one option and expects the panel to return
                // to the list, reloaded in that option's order.
                for (int option = 5; option >= 0; option--)
                {
                    Phone.TapButton(MainForm.formTaskList, "ab_SortButton");
                    Assert.Equal((int)PanelName.SortMenu, MainForm.m_PanelNumber);
                    Phone.TapRow(Phone.Control<KRadioControl>(typeof(SortMenuPanel), null, "k_RadioList"), option);
                    Assert.Equal((int)PanelName.TaskList, MainForm.m_PanelNumber);
                    Assert.Equal(orders[option], Phone.WaitForTaskList().ToArray());
                }
            });
        }

        static bool FilterIconShown()
        {
            // Repaints first so that the back buffer shows the current state; a magenta pixel at
            // that fixed point on the button row means the filter icon was drawn.
            MainForm.formTaskList.Refresh();
            Bitmap screen = (Bitmap)Phone.Field(typeof(TaskListPanel), MainForm.formTaskList, "m_backBufferBitmap");
            return screen.GetPixel(131, MainForm.m_ButtonPosY + 8).ToArgb() == Color.Magenta.ToArgb();
        }

        [Fact]
        public void FilterHidesUntickedCategories()
        {
            Phone.Run(delegate
            {
                Phone.AddTask("Meeting", new DateTime(2026, 12, 30), "Business");
                Phone.AddTask("Birthday", new DateTime(2026, 12, 20), "Family");
                Phone.AddTask("Loose", new DateTime(2026, 12, 10), "");
                Phone.StartTeldaRia();
                Assert.False(FilterIconShown());
                Phone.TapButton(MainForm.formTaskList, "ab_FilterButton");
                KRadioControl list = Phone.Control<KRadioControl>(typeof(FilterMenuPanel), null, "k_RadioList");
                // Unticking row 2 also unticks row 0, the "All" entry, since no longer every
                // category is ticked.
                Phone.TapRow(list, 2);
                Assert.False(list.m_items[2].Checked);
                Assert.False(list.m_items[0].Checked);
                // Tapping the button row of the filter panel applies the filter and returns to the
                // task list.
                Phone.Tap(MainForm.formFilterMenu, 120, MainForm.m_ButtonPosY + 18);
                // The Business task is hidden, and the two left keep the later-due-first order:
                // the task due on the 20th comes before the one due on the 10th.
                Assert.Equal(new List<string> { "Birthday", "Loose" }, Phone.WaitForTaskList());
                Assert.True(FilterIconShown());

                // "All" ticks every category, and a second tap unticks them all.
                Phone.TapButton(MainForm.formTaskList, "ab_FilterButton");
                Phone.TapRow(list, 0);
                Assert.True(list.m_items.TrueForAll(delegate (KRadioControl.KRadioItem i) { return i.Checked; }));
                Phone.TapRow(list, 0);
                Assert.True(list.m_items.TrueForAll(delegate (KRadioControl.KRadioItem i) { return !i.Checked; }));
                Phone.Tap(MainForm.formFilterMenu, 120, MainForm.m_ButtonPosY + 18);
                // With every category unticked, even the task without a category is hidden.
                Assert.Empty(Phone.WaitForTaskList());
                Assert.Equal("NullItems", Phone.TaskListState);
            });
        }
    }
}
