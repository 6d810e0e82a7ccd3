/*
 * Builds the launch list from application infos and returns the displays it created. Mouse and key
 * events on the list arrive through ListViewEventOccurred.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Nokia.CareSuite.Applications.ApplicationLauncher.Controls;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.View
{
    public interface ILaunchListView
    {
        event EventHandler<ListViewEventArgs> ListViewEventOccurred;

        List<IApplicationLaunchDisplay> Initialize(ReadOnlyCollection<ApplicationSoftwareInfo> applicationInfos);
    }
}
