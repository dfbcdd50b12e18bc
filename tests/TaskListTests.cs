using System;
using System.Collections.Generic;
using Xunit;

namespace TeldaRia.Tests
{
    public class TaskListTests
    {
        [Fact]
        public void StartListsStoredTasksInSortOrder()
        {
            Phone.Run(delegate
            {
                Phone.AddTask("Buy seeds", new DateTime(2026, 12, 20), "");
                Phone.AddTask("Call the vet", new DateTime(2026, 12, 28), "");
                Phone.StartTeldaRia();
                // SortBy starts as DueDate with SortOrder true, the later due date first.
                Assert.Equal(new List<string> { "Call the vet", "Buy seeds" }, Phone.WaitForTaskList());
            });
        }
    }
}
