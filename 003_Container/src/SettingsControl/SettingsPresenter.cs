/*
 * Keeps the backup settings screen and its model in step. The constructor fills the period list
 * and copies the model's period and destination into the view, and the view's change events copy
 * edits back. Periods are one of five fixed strings on the view side and a TimeSpan on the model
 * side; two inverse lookups convert between them. Two more view events open the destination in
 * Explorer and open a link taken from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Utils;

namespace Container.SettingsControl
{
    public class SettingsPresenter
    {
        #region Members

        const string OneDay = "1 day";
        const string ThreeDays = "3 days";
        const string OneWeek = "1 week";
        const string TwoWeeks = "2 weeks";
        const string OneMonth = "1 month";

        SettingsModel model = null;
        SettingsView view = null;

        string ExplorerExe = "explorer.exe";
        /// <summary>
        /// The view lists these in this order. An entry picked in the view must match a branch in
        /// GetTimeSpanFromText, or that lookup throws.
        /// </summary>
        List<string> backupPeriods = new List<string>()
        {
            OneDay,
            ThreeDays,
            OneWeek,
            TwoWeeks,
            OneMonth
        };
        #endregion

        #region Construction

        public SettingsPresenter(SettingsModel model, SettingsView view)
        {
            this.model = model;
            this.view = view;

            this.view.BackupDestinationChanged += new Action(view_BackupDestinationChanged);
            this.view.BackupPeriodChanged += new Action(view_BackupPeriodChanged);
            // The list is filled before RefreshView sets the current period text, which is always
            // one of these same five entries.
            this.view.PopulateBackupPeriods(backupPeriods);
            this.view.ShowBackupDirectory += new Action(view_ShowBackupDirectory);
            this.view.BackupOnlineLinkClicked += new Action(View_BackupOnlineLinkClicked);

            RefreshView();
         }

        #endregion

        #region Interface Callbacks

        void View_BackupOnlineLinkClicked()
        {
            WebLinksOpener.OpenLink(model.GetBackupToCloudLink());
        }

        void view_ShowBackupDirectory()
        {
            // Opens the destination in Windows Explorer; the path is quoted so it stays one argument.
            System.Diagnostics.Process.Start(ExplorerExe, "\"" + model.BackupDestination + "\"");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Uses an exact, case-sensitive match against the five constants, so "2 weeks" gives 14
        /// days. A month is fixed at 30 days.
        /// </summary>
        TimeSpan GetTimeSpanFromText(string text)
        {
            if (text == OneDay) return TimeSpan.FromDays(1);
            else if (text == ThreeDays) return  TimeSpan.FromDays(3);
            else if (text == OneWeek) return TimeSpan.FromDays(7);
            else if (text == TwoWeeks) return TimeSpan.FromDays(14);
            else if (text == OneMonth) return  TimeSpan.FromDays(30);
            else throw new InvalidOperationException(string.Format("Can't get TimeSpan from text: {0}", text));
        }

        /// <summary>
        /// Inverse of GetTimeSpanFromText, so 14 days maps back to "2 weeks". Any other span, even
        /// 30 days plus one second, throws. Because RefreshView calls this, the constructor then
        /// fails.
        /// </summary>
        string GetStringFromTimeSpan(TimeSpan ts)
        {
            if (ts == TimeSpan.FromDays(1)) return OneDay;
            else if (ts == TimeSpan.FromDays(3)) return ThreeDays;
            else if (ts == TimeSpan.FromDays(7)) return OneWeek;
            else if (ts == TimeSpan.FromDays(14)) return TwoWeeks;
            else if (ts == TimeSpan.FromDays(30)) return OneMonth;
            else throw new InvalidOperationException(string.Format("Can't get stirng from TimeSpan: {0}", ts));
        }

        void RefreshView()
        {
            view.SetBackupPeriod(GetStringFromTimeSpan(model.BackupPeriod));
            view.SetBackupDestination(model.BackupDestination);
        }

        #endregion

        #region Interface Handlers

        void view_BackupPeriodChanged()
        {
            model.BackupPeriod = GetTimeSpanFromText(view.GetBackupPeriod());
        }

        void view_BackupDestinationChanged()
        {
            model.BackupDestination = view.GetBackupDestination();
        }

        #endregion
    }
}
