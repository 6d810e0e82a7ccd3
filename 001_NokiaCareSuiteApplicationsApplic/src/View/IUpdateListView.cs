/*
 * Builds the update list from update infos and returns the displays it created, through which
 * update and credential status are later set.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Nokia.CareSuite.Applications.ApplicationLauncher.Controls;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.View
{
    public interface IUpdateListView
    {
        List<IApplicationUpdateDisplay> Initialize(ReadOnlyCollection<ApplicationUpdateInfo> applicationInfos);
    }
}
