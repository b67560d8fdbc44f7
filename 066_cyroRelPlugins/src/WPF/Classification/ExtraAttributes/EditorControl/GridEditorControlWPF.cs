/*
 * MEF-exported WPF editor for grid-type extra attributes, created anew per import because of the
 * NonShared policy. For each attribute it returns a CreateControl delegate that later builds an
 * EmbeddedGridColumnFactory bound to the property path, carrying the grid config, audit log and
 * required and readonly flags.
 */
namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl;

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Curion.WPF.Controls.Form;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Plugins.Classification.ExtraAttributes;
using Plugins.Classification.ExtraAttributes.EditorControl;
using static Plugins.Classification.ExtraAttributes.EditorControl.GridEditorControl;
using Plugins.WPF.CommandAction.DocTemplates;

[API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(GridEditorControl))]
[PartCreationPolicy(CreationPolicy.NonShared)]
internal class GridEditorControlWPF : BaseEditorControlWpf {

    private ViewModelWPF ViewModelWPF => Scope.ViewModelWPF as ViewModelWPF;
    private GridEditorControl Base => (GridEditorControl)base.Base;

    public override Object GetFactoryControl(ExtraAttributeDefinition attributeDefinition) {

        // The `as` cast leaves config null when the attribute's config is not a
        // GridEditorControlConfig.
        var config = Base.GetConfig(attributeDefinition) as GridEditorControlConfig;

        // The header argument is ignored; the heading is empty and suppressed.
        return new CreateControl((obj, header, propName) => new EmbeddedGridColumnFactory(ViewModelWPF.Scope, ViewModelWPF, ImageUtilsWPF) {
            Path = obj.GetPath(propName),
            Header = String.Empty,
            Attribute = attributeDefinition,
            AuditLog = Base.AuditLog,
            Config = config,
            EmailAction = (List<String> targets) => {
                // The email action turns the target list into an array for a template command
                // action, initializes it with the scope's provider, UI state and event aggregator,
                // sets its option and runs it.
                var action = new DocumentCreateFromTemplateCommandAction(targets.ToArray());
                action.Initialize(Scope.Provider, Scope.UiStateInstance, Scope.EventAggregator);
                action.CommandOption = "_ONLYMSGTEMPLATES_";
                action.Execute();

            },
            SuppressHeading = true,
            IsRequired = IsRequired(attributeDefinition),
            IsReadonly = IsReadonly(attributeDefinition)
        }
        );
    }

}
