/*
 * Connects the main launcher view to its model. Activate fills the view with the Applications and
 * Updates features and subscribes to model errors, which are then shown as error or warning
 * dialogs. Deactivate disposes the model, and OnExitApplication asks the model to close the
 * application.
 */
using System.Collections.Generic;
using Nokia.CareSuite.Applications.ApplicationLauncher.Application;
using Nokia.CareSuite.Applications.ApplicationLauncher.Model;
using Properties = Nokia.CareSuite.Applications.ApplicationLauncher.Properties;

namespace Nokia.CareSuite.Applications.ApplicationLauncher.Presenter
{
    internal sealed class ApplicationLauncherPresenter
    {
        /// <summary>
        /// The same constant serves as both arguments to Feature, so these names are also what the
        /// view receives for each feature.
        /// </summary>
        public const string ApplicationsFeatureName = @"Applications";
        public const string UpdatesFeatureName = @"Updates";

        private readonly IApplicationLauncherMainFormView view;
        private readonly IApplicationLauncherModel model;

        public ApplicationLauncherPresenter(IApplicationLauncherMainFormView view, IApplicationLauncherModel model)
        {
            this.view = view;
            this.model = model;
        }

        /// <summary>
        /// Features are pushed to the view before the error subscription, so errors raised earlier
        /// are not shown.
        /// </summary>
        public void Activate()
        {
            InitializeFeatures();

            // Subscribe to the model events
            this.model.ModelErrorOccurred += new System.EventHandler<ModelErrorEventArgs>(HandleModelErrorOccured);
        }

        /// <summary>
        /// Disposes the injected model, so the presenter ends the model's lifetime at shutdown.
        /// </summary>
        public void Deactivate()
        {
            this.model.Dispose();
        }

        public void OnExitApplication()
        {
            this.model.CloseApplication();
        }

        private void InitializeFeatures()
        {
            view.InitializeFeatures(new List<Feature>
            {
                new Feature(ApplicationsFeatureName, ApplicationsFeatureName, Properties.Resources.ApplicationsFeatureIcon),
                new Feature(UpdatesFeatureName, UpdatesFeatureName, Properties.Resources.UpdatesFeatureIcon),
            });
        }

        /// <summary>
        /// An exception takes priority. With Error null and ErrorMessage null, the warning shows
        /// the WarningDialog_DefaultText resource. With only ErrorMessage set, that message is
        /// shown as a warning.
        /// </summary>
        private void HandleModelErrorOccured(object sender, ModelErrorEventArgs e)
        {
            if (e.Error != null)
            {
                this.view.ShowErrorDialog(e.Error);
            }
            else
            {
                this.view.ShowWarningDialog(e.ErrorMessage ?? Properties.Resources.WarningDialog_DefaultText);
            }
        }
    }
}
