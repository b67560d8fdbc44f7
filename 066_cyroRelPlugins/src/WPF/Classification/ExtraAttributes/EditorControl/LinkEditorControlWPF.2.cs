/*
 * Exported WPF editor for link attributes; NonShared creation gives each import its own instance.
 * GetFactoryControl reads the attribute's link config once. It returns a CreateControl whose
 * callback gets the bound object, header and property name and builds a LinkColumnFactory for that
 * property.
 */
namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    [cyroRel.API.Plugins.ExportExtraAttributeEditorControlWpf(typeof(cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class LinkEditorControlWPF : cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.BaseEditorControlWpf
    {
        /// <summary>
        /// Re-typed view of the base editor; it is null if the base is of another type.
        /// </summary>
        private cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl Base => base.Base as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl;

        public override object GetFactoryControl(Nornenia.Unify.Common.ExtraAttributeDefinition attributeDefinition)
        {
            cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl.LinkEditorControlConfig config = this.Base.GetConfig(attributeDefinition) as cyroRel.Plugins.Classification.ExtraAttributes.EditorControl.LinkEditorControl.LinkEditorControlConfig;
            return new Curion.WPF.Controls.Form.CreateControl(
                (obj, header, propName) =>
                {
                    // The attribute's own header wins; otherwise the property header is turned
                    // from camel case into a readable name.
                    string Header = string.IsNullOrEmpty(attributeDefinition.Header) ? Curion.WPF.Controls.mSupport.CamelToName(header) : attributeDefinition.Header;
                    // The configured URI is token-parsed on each callback, and the lambda supplies
                    // a context label for that parse. If the result is empty, LinkColumnFactory
                    // binds to the property value instead.
                    string predefinedUri = this.Base.ParseTokens(config?.Uri, () => $"GetFactoryControl for URI of AttributeDefinition '{attributeDefinition.Name}'");

                    // A header that is blank after trimming suppresses the heading; a NaN height
                    // lets the column size itself.
                    return new LinkColumnFactory
                    {
                        Path = Curion.WPF.Controls.mSupport.GetPath(obj, propName),
                        SuppressHeading = string.IsNullOrEmpty(Header.Trim()),
                        IsRequired = this.IsRequired(attributeDefinition),
                        IsReadonly = this.IsReadonly(attributeDefinition),
                        PredefinedUri = predefinedUri,
                        Stretch = true,
                        Header = Header,
                        Height = double.NaN
                    };
                });
        }
    }
}
