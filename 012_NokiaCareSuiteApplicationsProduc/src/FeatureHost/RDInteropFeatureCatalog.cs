namespace Nokia.CareSuite.PlugIns.FeatureHost
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Primitives;
    using System.ComponentModel.Composition.ReflectionModel;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using Nokia.CareSuite.Diagnostics;
    using Nokia.RD.PlugIn.Attributes;

    #endregion

    /// <summary>
    /// A MEF catalog of the plug-ins in the assemblies of a set of folders. Every class marked with
    /// <see cref="PlugInAttribute"/> becomes a part that exports itself under the contract
    /// <see cref="FeatureContractName"/>, with its type as the "ImplementingType" metadata, and that
    /// is built through its importing constructor.
    /// </summary>
    public class RDInteropFeatureCatalog : ComposablePartCatalog
    {
        #region Constants

        /// <summary>
        /// The contract name feature plug-ins are exported under.
        /// </summary>
        public const string FeatureContractName = "Feature";

        #endregion

        #region Fields

        private readonly List<ComposablePartDefinition> parts = new List<ComposablePartDefinition>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RDInteropFeatureCatalog"/> class.
        /// </summary>
        /// <param name="directories">The plug-in folders; a folder that does not exist is skipped.</param>
        public RDInteropFeatureCatalog(string[] directories)
        {
            foreach (string directory in directories)
            {
                if (!Directory.Exists(directory))
                {
                    Tracer<RDInteropFeatureCatalog>.WriteWarning("Plug-in folder '{0}' does not exist.", directory);
                    continue;
                }

                foreach (string assemblyFile in Directory.GetFiles(directory, "*.dll"))
                {
                    foreach (Type type in GetPlugInTypes(assemblyFile))
                    {
                        this.parts.Add(CreatePartDefinition(type));
                    }
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the part definitions of the catalog.
        /// </summary>
        public override IQueryable<ComposablePartDefinition> Parts
        {
            get { return this.parts.AsQueryable(); }
        }

        #endregion

        #region Methods

        private static IEnumerable<Type> GetPlugInTypes(string assemblyFile)
        {
            Type[] types;
            try
            {
                types = Assembly.LoadFrom(assemblyFile).GetTypes();
            }
            catch (ReflectionTypeLoadException exception)
            {
                Tracer<RDInteropFeatureCatalog>.WriteWarning(exception);
                types = exception.Types.Where(t => t != null).ToArray();
            }
            catch (Exception exception)
            {
                Tracer<RDInteropFeatureCatalog>.WriteWarning("Assembly '{0}' is not a plug-in assembly: {1}", assemblyFile, exception.Message);
                return new Type[0];
            }

            return types.Where(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(PlugInAttribute), false));
        }

        private static ComposablePartDefinition CreatePartDefinition(Type type)
        {
            ComposablePartDefinition attributedPart = AttributedModelServices.CreatePartDefinition(type, null);
            IDictionary<string, object> metadata = new Dictionary<string, object> { { "ImplementingType", type } };
            List<ExportDefinition> exports = new List<ExportDefinition>(attributedPart.ExportDefinitions);
            exports.Add(ReflectionModelServices.CreateExportDefinition(
                new LazyMemberInfo(type),
                FeatureContractName,
                new Lazy<IDictionary<string, object>>(() => metadata),
                null));

            return ReflectionModelServices.CreatePartDefinition(
                new Lazy<Type>(() => type),
                ReflectionModelServices.IsDisposalRequired(attributedPart),
                new Lazy<IEnumerable<ImportDefinition>>(() => attributedPart.ImportDefinitions),
                new Lazy<IEnumerable<ExportDefinition>>(() => exports),
                new Lazy<IDictionary<string, object>>(() => attributedPart.Metadata),
                null);
        }

        #endregion
    }
}
