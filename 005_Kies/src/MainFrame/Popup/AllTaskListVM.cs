/*
 * View model of the all-tasks popup: it shows the status bar's own task list, so the popup follows
 * every task the status bar adds, updates and removes.
 */
using System.Collections.ObjectModel;
using Kies.MVVM;

namespace Kies.MainFrame.Popup
{
    public class AllTaskListVM : ViewModelBase
    {
        private ObservableCollection<TaskItemVM> _taskList;

        public AllTaskListVM(ObservableCollection<TaskItemVM> list)
        {
            _taskList = list;
        }

        public ObservableCollection<TaskItemVM> TaskList
        {
            get { return _taskList; }
        }
    }
}
