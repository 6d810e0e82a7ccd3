using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Nokia.CareSuite.MultiTools.FeatureHost
{
    /// <summary>
    /// A feature the main window can show.
    /// </summary>
    public interface IFeature
    {
        /// <summary>
        /// Gets the name the feature is listed and activated under.
        /// </summary>
        string FeatureName { get; }
    }

    /// <summary>
    /// A feature as the tool menu lists it.
    /// </summary>
    public class FeatureInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureInfo"/> class.
        /// </summary>
        /// <param name="name">The feature name.</param>
        public FeatureInfo(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Gets the feature name.
        /// </summary>
        public string Name { get; private set; }
    }

    /// <summary>
    /// Carries the feature that became active; null when none is.
    /// </summary>
    public class ActiveFeatureChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveFeatureChangedEventArgs"/> class.
        /// </summary>
        /// <param name="activeFeature">The active feature; null when none.</param>
        public ActiveFeatureChangedEventArgs(IFeature activeFeature)
        {
            this.ActiveFeature = activeFeature;
        }

        /// <summary>
        /// Gets the active feature; null when none.
        /// </summary>
        public IFeature ActiveFeature { get; private set; }
    }

    /// <summary>
    /// The features of the application and the one that is active.
    /// </summary>
    public interface IFeatures
    {
        /// <summary>
        /// Occurs when another feature (or none) became active.
        /// </summary>
        event EventHandler<ActiveFeatureChangedEventArgs> ActiveFeatureChanged;

        /// <summary>
        /// Gets the active feature; null when none.
        /// </summary>
        IFeature ActiveFeature { get; }

        /// <summary>
        /// Gets the features.
        /// </summary>
        /// <returns>The features in the order they were added.</returns>
        ReadOnlyCollection<IFeature> GetFeatures();

        /// <summary>
        /// Makes a feature the active one.
        /// </summary>
        /// <param name="feature">The feature; null for none.</param>
        void SetActiveFeature(IFeature feature);
    }

    /// <summary>
    /// The features of the application and the one that is active.
    /// </summary>
    public class Features : IFeatures
    {
        private readonly List<IFeature> features = new List<IFeature>();

        /// <inheritdoc />
        public event EventHandler<ActiveFeatureChangedEventArgs> ActiveFeatureChanged;

        /// <inheritdoc />
        public IFeature ActiveFeature { get; private set; }

        /// <summary>
        /// Adds a feature.
        /// </summary>
        /// <param name="feature">The feature.</param>
        public void AddFeature(IFeature feature)
        {
            if (feature == null)
            {
                throw new ArgumentNullException("feature");
            }

            this.features.Add(feature);
        }

        /// <inheritdoc />
        public ReadOnlyCollection<IFeature> GetFeatures()
        {
            return this.features.AsReadOnly();
        }

        /// <inheritdoc />
        public void SetActiveFeature(IFeature feature)
        {
            if (this.ActiveFeature == feature)
            {
                return;
            }

            this.ActiveFeature = feature;

            EventHandler<ActiveFeatureChangedEventArgs> handler = this.ActiveFeatureChanged;
            if (handler != null)
            {
                handler(this, new ActiveFeatureChangedEventArgs(feature));
            }
        }
    }

    /// <summary>
    /// Lists the features of its policy and activates them by name.
    /// </summary>
    public interface IFeatureManager
    {
        /// <summary>
        /// Gets the features of the policy.
        /// </summary>
        /// <returns>The features.</returns>
        ReadOnlyCollection<FeatureInfo> GetFeatures();

        /// <summary>
        /// Activates or deactivates a feature.
        /// </summary>
        /// <param name="featureName">The feature name.</param>
        /// <param name="isActive">True to make it the active feature; false to deactivate it.</param>
        void SetIsActive(string featureName, bool isActive);
    }

    /// <summary>
    /// Lists the features of its policy and activates them by name.
    /// </summary>
    public class FeatureManager : IFeatureManager
    {
        private IFeatures policy;

        /// <summary>
        /// Sets the features that are offered.
        /// </summary>
        /// <param name="features">The features.</param>
        public void SetPolicy(IFeatures features)
        {
            if (features == null)
            {
                throw new ArgumentNullException("features");
            }

            this.policy = features;
        }

        /// <inheritdoc />
        public ReadOnlyCollection<FeatureInfo> GetFeatures()
        {
            return this.GetPolicy().GetFeatures().Select(f => new FeatureInfo(f.FeatureName)).ToList().AsReadOnly();
        }

        /// <inheritdoc />
        public void SetIsActive(string featureName, bool isActive)
        {
            IFeatures features = this.GetPolicy();
            IFeature feature = features.GetFeatures().FirstOrDefault(f => f.FeatureName == featureName);
            if (feature == null)
            {
                throw new ArgumentException("No feature named '" + featureName + "'.", "featureName");
            }

            if (isActive)
            {
                features.SetActiveFeature(feature);
            }
            else if (features.ActiveFeature == feature)
            {
                features.SetActiveFeature(null);
            }
        }

        private IFeatures GetPolicy()
        {
            if (this.policy == null)
            {
                throw new InvalidOperationException("No feature policy has been set.");
            }

            return this.policy;
        }
    }
}
