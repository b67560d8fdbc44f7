/*
 * Exported through MEF as the WPF editor for GridEditorControl attributes, with a new instance for
 * each import. GetFactoryControl reads the attribute's grid config and returns a CreateControl
 * delegate. When the form builds the column, that delegate constructs an EmbeddedGridColumnFactory
 * with the provider, UI state, image utilities, hierarchy item, attributes, audit log and config.
 * Its email action runs a document-from-template command for the selected targets.
 */
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using cyroRel.Plugins.WPF.CommandAction.DocTemplates;
using Curion.WPF.Controls;
using Curion.WPF.Controls.Form;
using ExtraAttributeDefinition = Nornenia.Unify.Common.ExtraAttributeDefinition;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControlWpf(typeof(Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    internal class GridEditorControlWPF : BaseEditorControlWpf
    {
        /// <summary>
        /// The base control viewed as the grid editor it is exported for; it is null if the base is
        /// another type.
        /// </summary>
        private Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl Base =>
            base.Base as Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            var config = Base.GetConfig(attributeDefinition) as GridEditorControlConfig;

            // Local functions are evaluated each time they are called, so the fallback provider
            // and UI state are chosen when the column or email action runs, not when this method
            // runs.
            IHierarchyProvider GetProvider() => Provider ?? ModuleCache.Instance.Provider;

            IUIStateService GetUiState() => UiStateInstance ?? Base.BaseUIStateInstance;

            return new CreateControl(
                (obj, header, propName) => new EmbeddedGridColumnFactory(GetProvider(), GetUiState(), ImageUtilsWPF, Base.BaseHierarchyItem)
                    {
                        Path = mSupport.GetPath(obj, propName),
                        Header = string.Empty,
                        Attributes = Base.BaseAttributes,
                        Attribute = attributeDefinition,
                        AuditLog = Base.AuditLog,
                        Config = config,
                        EmailAction = targets =>
                        {
                            var act = new DocumentCreateFromTemplateCommandAction(targets.ToArray());
                            act.Initialize(GetProvider(), Base.BaseUIStateInstance, Base.BaseEventAggregator);
                            // The command is initialized with the same provider lookup, then given
                            // this option string before it executes.
                            act.CommandOption = "_ONLYMSGTEMPLATES_";
                            act.Execute();
                        },
                        SuppressHeading = true,

                    IsRequired = IsRequired(attributeDefinition),
                        IsReadonly = IsReadonly(attributeDefinition)
                    });
        }
    }

    }
