/*
 * Defines the main launcher window as its presenter drives it: feature entries, description text,
 * cursor, warning and error dialogs, and update-availability status.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;

namespace Nokia.CareSuite.Applications.ApplicationLauncher
{
    public interface IApplicationLauncherMainFormView
    {
        void InitializeFeatures(IEnumerable<Feature> features);
        void SetApplicationDescription(string description);
        void SetCursor(Cursor cursor);
        void ShowWarningDialog(string message);
        void ShowErrorDialog(Exception error);
        void SetUpdatesAvailableStatus(string message, bool panelVisible);
    }
}
