/*
 * Drives TeldaRia's task editing end to end through the Phone helpers: each scenario runs inside
 * Phone.Run, starts the app or puts tasks in the store, then taps buttons, list rows and date
 * wheels as a user would. What the screens show is checked through the static state of MainForm
 * and MainPanel, and what was written is checked through Phone.StoredTasks, which yields
 * PocketOutlook Task objects. AddTask, OpenMainItem and SaveTask make up the usual path of a new
 * task from the list to the main panel and back. Menu reaches edit and delete through the options
 * menu of a selected task.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
using Xunit;

namespace TeldaRia.Tests
{
    /// <summary>Adding a task through the main panel and its option panels, editing and deleting it.</summary>
    public class EditTests
    {
        /// <summary>
        /// The same value the stub's Task gives an unset StartDate, DueDate or ReminderTime, so a
        /// date the app never set compares equal to it.
        /// </summary>
        static readonly DateTime None = new DateTime(4501, 1, 1);

        /// <summary>The Add button of the task list, then the subject typed into the main panel.</summary>
        static void AddTask(string subject)
        {
            Phone.StartTeldaRia();
            Phone.TapButton(MainForm.formTaskList, "ab_AddButton");
            Assert.Equal((int)PanelName.Main, MainForm.m_PanelNumber);
            // Sets the text box directly, not through key presses.
            MainPanel.tb_Subject.Text = subject;
        }

        /// <summary>Opens item 'index' of the main menu; the note, the sixth, is under the fold.</summary>
        static void OpenMainItem(int index)
        {
            if (index == 5)
            {
                // The sixth row lies below the visible part, so the list is dragged first; the tap
                // then lands half a row above y 190, at 170 with 40-pixel rows.
                Phone.Drag(MainPanel.k_MainMenuList, 100, 180, 100);
                Phone.Tap(MainPanel.k_MainMenuList, 100, 190 - MainPanel.k_MainMenuList.ItemHeight / 2);
            }
            else
                Phone.TapRow(MainPanel.k_MainMenuList, index);
        }

        static Task SaveTask()
        {
            Phone.TapButton(MainForm.formMain, "ab_SaveButton");
            Phone.WaitForTaskList();
            // Assert.Single fails unless exactly one task is stored, so this helper suits only
            // tests that end with one task in the store.
            return Assert.Single(Phone.StoredTasks());
        }

        [Fact]
        public void AddStoresTaskAndListsIt()
        {
            Phone.Run(delegate
            {
                AddTask("Water the plants");
                Task t = SaveTask();
                Assert.Equal("Water the plants", t.Subject);
                // A new task defaults to today's due date, no start date and normal importance.
                Assert.Equal(DateTime.Today, t.DueDate);
                Assert.Equal(None, t.StartDate);
                Assert.Equal(Importance.Normal, t.Importance);
                // After the save, the confirmation panel shows m_MsgDateSaved.
                Assert.Equal(MainForm.m_MsgDateSaved, MainForm.formDialogSend.TextToShow);
                Assert.Equal((int)PanelName.DialogSend, MainForm.m_PanelNumber);
                Assert.Equal(new[] { "Water the plants" }, Phone.WaitForTaskList().ToArray());
            });
        }

        [Fact]
        public void AddWithoutSubjectStoresNothing()
        {
            Phone.Run(delegate
            {
                // An empty box and the literal text "Subject" are refused alike; the second pass
                // restarts the app through AddTask within the same Phone.Run.
                foreach (string subject in new[] { "", "Subject" })
                {
                    AddTask(subject);
                    // Phone.Answer runs the tap, answers the message box with "OK" and returns the
                    // box's text, which must be the missing-subject message.
                    Assert.Equal(MainForm.m_MsgErrSubject, Phone.Answer("OK", delegate { Phone.TapButton(MainForm.formMain, "ab_SaveButton"); }));
                    Assert.Empty(Phone.StoredTasks());
                }
            });
        }

        static KListControl Wheel(Type panel, string name)
        {
            return Phone.Control<KListControl>(panel, null, name);
        }

        [Fact]
        public void DatesFromTheWheelsAreSaved()
        {
            Phone.Run(delegate
            {
                AddTask("Sow beans");
                OpenMainItem(0);
                Assert.Equal((int)PanelName.SetDate, MainForm.m_PanelNumber);
                // The selector starts on the due date; a tap on "Start" above it turns it there.
                Phone.TapRow(Wheel(typeof(SetDatePanel), "k_StartEndList"), 1);
                // With no start date the wheels are off and do not pick.
                Phone.TurnTo(Wheel(typeof(SetDatePanel), "k_DaysList"), 0);
                // Today's day is still the index, so the turn was ignored.
                Assert.Equal(DateTime.Today.Day, Wheel(typeof(SetDatePanel), "k_DaysList").ListIndex);
                Phone.TapButton(MainForm.formSetDate, "ab_SetStartButton");
                // The assertions below show that day row 9, month row 7 and year row 18 give
                // Tuesday 10 August 2027.
                Phone.TurnTo(Wheel(typeof(SetDatePanel), "k_DaysList"), 9);
                Phone.TurnTo(Wheel(typeof(SetDatePanel), "k_MonthList"), 7);
                Phone.TurnTo(Wheel(typeof(SetDatePanel), "k_YearList"), 18);
                Phone.TapButton(MainForm.formSetDate, "ab_SaveButton");
                Assert.Equal((int)PanelName.Main, MainForm.m_PanelNumber);
                Assert.Equal("Tue 10 Aug 2027", MainPanel.itemSetDateTime.Param1);
                Task t = SaveTask();
                Assert.Equal(new DateTime(2027, 8, 10), t.StartDate);
                // The due date stays today because only the start date was changed.
                Assert.Equal(DateTime.Today, t.DueDate);
            });
        }

        [Fact]
        public void ImpossibleDateShowsErrorAndSaveKeepsTheLastValidDate()
        {
            Phone.Run(delegate
            {
                AddTask("Sow beans");
                OpenMainItem(0);
                // Month row 0 and day row 30 give 31 January of this year; month row 3 then asks
                // for 31 April, so the due-date line shows the error text instead of a date.
                Phone.TurnTo(Wheel(typeof(SetDatePanel), "k_MonthList"), 0);
                Phone.TurnTo(Wheel(typeof(SetDatePanel), "k_DaysList"), 30);
                Phone.TurnTo(Wheel(typeof(SetDatePanel), "k_MonthList"), 3);
                Assert.Equal(MainForm.m_MsgErrDate, MainForm.m_DueDateParam);
                Phone.TapButton(MainForm.formSetDate, "ab_SaveButton");
                // The save keeps 31 January, the last valid date the wheels made.
                DateTime lastValid = new DateTime(DateTime.Today.Year, 1, 31);
                Assert.EndsWith(" 31 Jan " + lastValid.Year, MainPanel.itemSetDateTime.Param2);
                Assert.Equal(lastValid, SaveTask().DueDate);
            });
        }

        [Fact]
        public void OptionsAreSaved()
        {
            Phone.Run(delegate
            {
                AddTask("Prune");
                OpenMainItem(1);
                // Radio n stands for enum value n - 1: Priority3 gives High (2) and Sensitivity3
                // gives Private (2), while Status2 marks the task complete.
                Phone.TapButton(MainForm.formOptions, "ab_RadioPriority3");
                Phone.TapButton(MainForm.formOptions, "ab_RadioStatus2");
                Phone.TapButton(MainForm.formOptions, "ab_RadioSensitivity3");
                Phone.TapButton(MainForm.formOptions, "ab_SaveButton");
                Task t = SaveTask();
                Assert.Equal(Importance.High, t.Importance);
                Assert.True(t.Complete);
                Assert.Equal(Sensitivity.Private, t.Sensitivity);
            });
        }

        [Fact]
        public void EachRepeatIsSaved()
        {
            // With no start date, the weekly mask is expected to hold the weekday of the unset
            // date None, not today's; parsing the DayOfWeek name picks the DaysOfWeek flag of the
            // same name.
            DaysOfWeek noStartWeekday = (DaysOfWeek)Enum.Parse(typeof(DaysOfWeek), None.DayOfWeek.ToString());
            RecurrenceType[] kinds = { RecurrenceType.Daily, RecurrenceType.Weekly, RecurrenceType.Monthly, RecurrenceType.Yearly };
            // Rows 1 to 4 give kinds[row - 1]; row 0, no repeat, is tested in
            // RepeatNeverEndsAStoredRepeat.
            for (int row = 1; row <= 4; row++)
            {
                Phone.Run(delegate
                {
                    AddTask("Feed the fish");
                    OpenMainItem(2);
                    Phone.TapRow(Phone.Control<KRadioControl>(typeof(RepeatPanel), null, "k_RadioList"), row);
                    Phone.TapButton(MainForm.formRepeat, "ab_SaveButton");
                    // m_RepeatValue holds the text the main panel shows for each repeat row.
                    Assert.Equal(MainForm.m_RepeatValue[row], MainPanel.itemSetRepeat.Param1);
                    Recurrence r = SaveTask().RecurrencePattern;
                    Assert.Equal(kinds[row - 1], r.RecurrenceType);
                    if (row == 2)
                        Assert.Equal(noStartWeekday, r.DaysOfWeekMask);
                    // Monthly and yearly repeats take today's day, and yearly repeats also take
                    // today's month.
                    if (row >= 3)
                        Assert.Equal(DateTime.Today.Day, r.DayOfMonth);
                    if (row == 4)
                        Assert.Equal((Month)DateTime.Today.Month, r.MonthOfYear);
                });
            }
        }

        [Fact]
        public void RepeatNeverEndsAStoredRepeat()
        {
            Phone.Run(delegate
            {
                // Phone.AddTask writes a task straight to the store with the given subject, due
                // date and category, and returns it for further changes through Update.
                Task stored = Phone.AddTask("Feed the fish", new DateTime(2026, 12, 20), "");
                stored.RecurrencePattern.RecurrenceType = RecurrenceType.Daily;
                stored.Update();
                Phone.StartTeldaRia();
                // Selects the first task and opens it in the main panel for editing, as
                // EditUpdatesTheSelectedTask asserts.
                Menu(0, 4, null);
                OpenMainItem(2);
                // Saving row 0 must clear the stored daily recurrence.
                Phone.TapRow(Phone.Control<KRadioControl>(typeof(RepeatPanel), null, "k_RadioList"), 0);
                Phone.TapButton(MainForm.formRepeat, "ab_SaveButton");
                Assert.Equal(RecurrenceType.NoRecurrence, SaveTask().RecurrencePattern.RecurrenceType);
            });
        }

        /// <summary>The colour in the middle of the radio image of a shown row of an option list.</summary>
        static int Radio(KRadioControl list, int row)
        {
            // Refresh paints at once, so the back buffer read next holds the current rows.
            list.Refresh();
            System.Drawing.Bitmap shown = (System.Drawing.Bitmap)Phone.Field(typeof(KScrollControl), list, "m_backBufferBitmap");
            int h = list.ItemHeight;
            // The sample point lies h / 3 plus 15 pixels in from the right and halfway down the
            // row; with 40-pixel rows, width 240 and offset 0, row 1 is read at (212, 60). The
            // point matches ItemBounds only while m_Bounds.Top is 0.
            return shown.GetPixel(list.ItemWidth - 15 - h / 3, row * h - (int)Phone.Field(typeof(KScrollControl), list, "m_yOffset") + h / 2).ToArgb();
        }

        [Fact]
        public void OptionListsShowTheCheckedRowApart()
        {
            Phone.Run(delegate
            {
                AddTask("Feed the fish");
                OpenMainItem(2);
                KRadioControl list = Phone.Control<KRadioControl>(typeof(RepeatPanel), null, "k_RadioList");
                // The two rows differ only in whether they are checked, so their colours must
                // differ; which row is checked is not asserted.
                Assert.NotEqual(Radio(list, 0), Radio(list, 1));
                Phone.TapButton(MainForm.formRepeat, "ab_CancelButton");
                OpenMainItem(3);
                list = Phone.Control<KRadioControl>(typeof(CategoriesPanel), null, "k_RadioList");
                Assert.NotEqual(Radio(list, 0), Radio(list, 1));
                Phone.TapButton(MainForm.formCategories, "ab_CancelButton");
                // Cancel on the main panel leads back to the task list, whose Sort button opens
                // the sort menu.
                Phone.TapButton(MainForm.formMain, "ab_CancelButton");
                Phone.TapButton(MainForm.formTaskList, "ab_SortButton");
                list = Phone.Control<KRadioControl>(typeof(SortMenuPanel), null, "k_RadioList");
                Assert.NotEqual(Radio(list, 1), Radio(list, 0));
            });
        }

        [Fact]
        public void CategoryIsSavedAndTheFirstMeansNone()
        {
            // Row 2 is expected to save as "Personal", and row 0 to save no category.
            foreach (int row in new[] { 2, 0 })
            {
                Phone.Run(delegate
                {
                    AddTask("Rake leaves");
                    OpenMainItem(3);
                    Phone.TapRow(Phone.Control<KRadioControl>(typeof(CategoriesPanel), null, "k_RadioList"), row);
                    Phone.TapButton(MainForm.formCategories, "ab_SaveButton");
                    Assert.Equal(row == 0 ? "" : "Personal", SaveTask().Categories);
                });
            }
        }

        [Fact]
        public void NewCategoryIsListedSavedAndLoadedAgain()
        {
            Phone.Run(delegate
            {
                AddTask("Rake leaves");
                OpenMainItem(3);
                KRadioControl list = Phone.Control<KRadioControl>(typeof(CategoriesPanel), null, "k_RadioList");
                TextBox name = Phone.Control<TextBox>(typeof(CategoriesPanel), MainForm.formCategories, "tb_NewCategory");
                // Focus clears the box; Add with nothing typed adds nothing.
                name.Text = "";
                Phone.TapButton(MainForm.formCategories, "ab_AddButton");
                // Still six rows, so the empty Add added nothing.
                Assert.Equal(6, list.m_items.Count);
                name.Text = "Garden";
                Phone.TapButton(MainForm.formCategories, "ab_AddButton");
                Assert.Equal("Garden", list.m_items[list.m_items.Count - 1].Text);
                // The file in Phone.Bin must hold the new category as its only line; after a
                // restart it follows the first six at index 6 and is part of CategoriesFilter.
                Assert.Equal(new[] { "Garden" }, File.ReadAllLines(Path.Combine(Phone.Bin, "UserCategories.txt")));
                Phone.StartTeldaRia();
                Assert.Equal("Garden", MainForm.CategoriesList[6]);
                Assert.Contains("Garden", MainForm.CategoriesFilter);
            });
        }

        [Fact]
        public void ReminderIsSaved()
        {
            Phone.Run(delegate
            {
                AddTask("Call mum");
                OpenMainItem(4);
                // The reminder panel opens with its switch as stored: off for a new task.
                Phone.TapButton(MainForm.formAlarm, "ab_SetAlarmButton");
                Phone.TurnTo(Wheel(typeof(AlarmPanel), "k_DaysList"), 9);
                Phone.TurnTo(Wheel(typeof(AlarmPanel), "k_MonthList"), 2);
                Phone.TurnTo(Wheel(typeof(AlarmPanel), "k_YearList"), 18);
                Phone.TurnTo(Wheel(typeof(AlarmPanel), "k_HourList"), 14);
                Phone.TurnTo(Wheel(typeof(AlarmPanel), "k_MinList"), 7);
                Phone.TapButton(MainForm.formAlarm, "ab_SaveButton");
                // The turned rows give 10 March 2027 at 14:35, shown day first with no zero
                // padding.
                Assert.Equal("10/3/2027, 14:35", MainPanel.itemSetAlarm.Param1);
                // Opened again, it is on; an impossible date then keeps the last valid one.
                OpenMainItem(4);
                Phone.TurnTo(Wheel(typeof(AlarmPanel), "k_DaysList"), 30);
                Phone.TurnTo(Wheel(typeof(AlarmPanel), "k_MonthList"), 3);
                Assert.Equal(MainForm.m_MsgErrDate, MainForm.m_DateParam);
                Phone.TapButton(MainForm.formAlarm, "ab_SaveButton");
                Assert.Equal("31/1/2027, 14:35", MainPanel.itemSetAlarm.Param1);
                Task t = SaveTask();
                Assert.True(t.ReminderSet);
                Assert.Equal(new DateTime(2027, 1, 31, 14, 35, 0), t.ReminderTime);
            });
        }

        [Fact]
        public void ReminderSwitchKeepsTheStoredStateUntilSave()
        {
            Phone.Run(delegate
            {
                Phone.AddTask("Call mum", new DateTime(2026, 12, 20), "");
                Phone.StartTeldaRia();
                Menu(0, 4, null);
                OpenMainItem(4);
                // Saving without touching the switch keeps a task that has no reminder: the panel
                // shows m_AlarmTextNoAlarm and the store keeps ReminderSet false.
                Phone.TapButton(MainForm.formAlarm, "ab_SaveButton");
                Assert.Equal(MainForm.m_AlarmTextNoAlarm, MainPanel.itemSetAlarm.Param1);
                Assert.False(SaveTask().ReminderSet);

                // The reminder is then set in the store directly, and the app is restarted so that
                // it loads the reminder.
                Task stored = Assert.Single(Phone.StoredTasks());
                stored.ReminderSet = true;
                stored.ReminderTime = new DateTime(2026, 12, 19, 9, 5, 0);
                stored.Update();
                Phone.StartTeldaRia();
                Menu(0, 4, null);
                OpenMainItem(4);
                // Toggling the switch and then cancelling must leave the stored reminder as it
                // was, both on screen and after the save.
                Phone.TapButton(MainForm.formAlarm, "ab_SetAlarmButton");
                Phone.TapButton(MainForm.formAlarm, "ab_CancelButton");
                Assert.Equal("19/12/2026, 9:05", MainPanel.itemSetAlarm.Param1);
                Assert.True(SaveTask().ReminderSet);
            });
        }

        [Fact]
        public void NoteIsSaved()
        {
            Phone.Run(delegate
            {
                AddTask("Read");
                OpenMainItem(5);
                Assert.Equal((int)PanelName.Note, MainForm.m_PanelNumber);
                MainForm.formNote.tb_Note.Text = "Chapter 3\r\nand 4";
                Phone.TapButton(MainForm.formNote, "ab_SaveButton");
                // The CR LF pair survives because Device.WriteRecord escapes carriage returns and
                // line feeds and ReadRecord turns them back.
                Assert.Equal("Chapter 3\r\nand 4", SaveTask().Body);
            });
        }

        /// <summary>Taps a task of the list, the menu button, then item 'item' of the options menu.</summary>
        public static string Menu(int task, int item, string answer)
        {
            // A negative task skips the row tap, so right after a start the menu opens with no
            // task selected.
            if (task >= 0)
                Phone.TapRow(Phone.TaskList, task);
            Phone.TapButton(MainForm.formTaskList, "ab_MenuButton");
            Assert.Equal((int)PanelName.Options, MainForm.m_PanelNumber);
            KRadioControl menu = Phone.Control<KRadioControl>(typeof(OptionsMenuPanel), null, "k_RadioList");
            // Item 4 is used as edit and item 5 as delete; the result is whatever Phone.Answer
            // returns, which is the message box's text where a test checks it.
            return Phone.Answer(answer, delegate { Phone.TapRow(menu, item); });
        }

        [Fact]
        public void EditUpdatesTheSelectedTask()
        {
            Phone.Run(delegate
            {
                Task stored = Phone.AddTask("Paint fence", new DateTime(2026, 12, 20), "Family");
                stored.Importance = Importance.Low;
                stored.Update();
                Phone.StartTeldaRia();
                Menu(0, 4, null);
                Assert.Equal((int)PanelName.Main, MainForm.m_PanelNumber);
                Assert.Equal("Paint fence", MainPanel.tb_Subject.Text);
                Assert.Equal("Family", MainPanel.itemSetCategories.Param1);
                // Importance.Low shows as priority value 0.
                Assert.Equal(0, MainForm.m_PriorityValue);
                MainPanel.tb_Subject.Text = "Paint the fence";
                Task t = SaveTask();
                // The same ItemId shows that the edit rewrote the stored task instead of adding
                // one, since Task.Update keeps an id once it has one.
                Assert.Equal(stored.ItemId, t.ItemId);
                Assert.Equal("Paint the fence", t.Subject);
                Assert.Equal(new DateTime(2026, 12, 20), t.DueDate);
                Assert.Equal("Family", t.Categories);
            });
        }

        [Fact]
        public void EditAndDeleteNeedASelectedTask()
        {
            Phone.Run(delegate
            {
                Phone.AddTask("Paint fence", new DateTime(2026, 12, 20), "");
                Phone.StartTeldaRia();
                // With no task selected, both edit and delete answer with m_MsgSelectTask, and the
                // store keeps its one task.
                Assert.Equal(MainForm.m_MsgSelectTask, Menu(-1, 4, "OK"));
                Assert.Equal(MainForm.m_MsgSelectTask, Menu(-1, 5, "OK"));
                Assert.Single(Phone.StoredTasks());
            });
        }

        [Fact]
        public void DeleteAfterYesOnly()
        {
            Phone.Run(delegate
            {
                Phone.AddTask("Paint fence", new DateTime(2026, 12, 20), "");
                Phone.StartTeldaRia();
                // "No" leaves both the store and the list as they were, and "Yes" then empties
                // both.
                Assert.Equal(MainForm.m_MsgDeleteTask, Menu(0, 5, "No"));
                Assert.Single(Phone.StoredTasks());
                Assert.Single(Phone.WaitForTaskList());
                Menu(0, 5, "Yes");
                Assert.Empty(Phone.StoredTasks());
                Assert.Empty(Phone.WaitForTaskList());
            });
        }
    }
}
