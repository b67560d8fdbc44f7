/*
 * Builds a text-box search field that produces at most one SearchParam. It is created either from
 * an attribute (CreateForAttribute) or from a field type (CreateForField). Text edits toggle the
 * clear button and trigger SetAttribute, which later rebuilds Value through ExtractAttributes.
 * ExtractAttributes adds wildcards according to DisplayType, may switch the operator to Keyword,
 * and passes the text through the attribute's Lookup when one exists. Prefill works the other way:
 * it strips asterisks from a matching parameter and puts the result back into the text box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Search;
using Nornenia.Unify.Common.Search;
using ValueType = Nornenia.Unify.Common.Search.ValueType;
using Serilog;
using Nornenia.Unify.Common;
using cyroRel.Resources;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Forms.Controls.Display {
    public class DisplayTextBoxViewModel : DisplayMultipleFieldViewModelSA {
        
        private SearchFormAttribute SfAttribute {get;}
        private string FieldName {get;}
        private string FieldCommonName {get;}
        private SearchOperator Op {get;}
        private ValueType FieldValueType {get;}
        private SearchFormFieldDisplayTypeEnum DisplayType {get;}
        
        private DelayedAction SetAttribute { get; }
        
        private TextBoxViewModel TbVM { get; }

        public static DisplayTextBoxViewModel CreateForAttribute(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, SearchFormConfig config)
        {
            // Value type comes from the attribute; with a null field type, MyFindValType relies on
            // the attribute or defaults to String.
            return new DisplayTextBoxViewModel(attribute, fieldName, fieldCommonName, null, op, dsType, config);
        }

        public static DisplayTextBoxViewModel CreateForField(string fieldName, string fieldCommonName, SearchFormFieldTypeEnum fieldType, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, SearchFormConfig config)
        {
            // Without an attribute, keyword switching, Lookup, BoostLeafNode and NodeType all fall
            // back to their null-attribute branches.
            return new DisplayTextBoxViewModel(null, fieldName, fieldCommonName, fieldType, op, dsType, config);
        }

        private DisplayTextBoxViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchFormFieldTypeEnum? fieldType, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, SearchFormConfig config) : base(true, attribute) {
            SfAttribute = attribute;
            FieldName = fieldName;
            FieldCommonName = fieldCommonName;
            Op = op;
            DisplayType = dsType;
            // Computed before anything else reads it, because ExtractAttributes and Prefill both
            // depend on it.
            FieldValueType = MyFindValType(SfAttribute, fieldType);
            
            // The lambda reads TbVM, which is assigned a few lines later. This works because the
            // lambda only runs after construction.
            SetAttribute = new DelayedAction(()=>{
                Value = ExtractAttributes(TbVM.Text);
            }, 250);
            ViewModelInstanceName = "DisplayTextBoxViewModel" + Op.ToString();

            TbVM = new TextBoxViewModel(config, attribute);
            
            var clearVM = new ClearButtonViewModel(() => {
                TbVM.Text = "";
            });
            TbVM.OnPropertyChanged(() => TbVM.Text, (object text) => {
                if(((string)text).Trim() == ""){
                    clearVM.ClearVisibility = Visibility.Hidden;
                }else{
                    clearVM.ClearVisibility = Visibility.Visible;
                }
                SetAttribute.Trigger();
            });
            Add(new LabelViewModel(Localizations.LabelFromFieldDisplayType(DisplayType)));
            Add(TbVM);
            ClearButtonVM = clearVM;
            
            // Rebuilds Value from the current text whenever the callback hook fires, rather than
            // waiting for the delayed action.
            OnCallbackAdded = () => {
                var searchParams = ExtractAttributes(TbVM.Text);
                Value = searchParams;
            };
        }

        private ValueType MyFindValType(SearchFormAttribute attribute, SearchFormFieldTypeEnum? fieldType)
        {
            var defaultValType = ValueType.String;
            // If FindValType yields null, the field is treated as a plain String.
            return FindValType(attribute, fieldType) ?? defaultValType;
        }

        private List<SearchParam> ExtractAttributes(string currentText)
        {
            // Null or empty text gives an empty list. Whitespace-only text is not empty, though,
            // and still produces a parameter.
            if (string.IsNullOrEmpty(currentText))
            {
                return new List<SearchParam>(); //nothing to search so nothing to add to Value
            }
            // A keyword attribute turns every operator except Is into Keyword. For example, IsNot
            // becomes Keyword while Is stays Is. Without an attribute, Op is used unchanged.
            var operatorForFieldForTextInput = SfAttribute != null ? 
                SfAttribute.KeywordField && Op != SearchOperator.Is ? 
                    SearchOperator.Keyword : Op
                : Op;

            var nodeType = (SearchNodeType?)(int?)SfAttribute?.NodeType ?? SearchNodeType.TERM;
            // For example, with DisplayType Contains the text "abc" becomes "*abc*". Any Lookup
            // then receives this wildcarded string, not the raw text.
            object valueForField = GetWildcardString(currentText);
            if(SfAttribute?.Lookup != null){
                valueForField = SfAttribute.Lookup.CreateSearchValue(valueForField);
            }
            return new List<SearchParam>
            {
                new SearchParam
                {
                    CommonName = FieldCommonName,
                    Values = valueForField,
                    ValType = FieldValueType,
                    Occurance = SearchOccurance.Must,
                    Operator = operatorForFieldForTextInput,
                    BoostLeafNode = SfAttribute?.BoostLeafNode,
                    NodeType = nodeType
                }
            };
        }

        private string GetWildcardString(string currentText) {
            if(string.IsNullOrEmpty(currentText))
                return currentText;
            switch (DisplayType)
            {
                case SearchFormFieldDisplayTypeEnum.Contains:
                    return "*" + currentText + "*";
                case SearchFormFieldDisplayTypeEnum.StartsWith:
                    return currentText + "*";
                case SearchFormFieldDisplayTypeEnum.EndsWith:
                    return "*" + currentText;
                default:
                    return currentText;
            }
        }
        /// <summary>
        /// Trim removes every leading and trailing asterisk but keeps inner ones: "*a*b*" becomes
        /// "a*b".
        /// </summary>
        private string GetStringWithoutWildcards(string currentText) {
            if(string.IsNullOrEmpty(currentText))
                return currentText;
            return currentText.Trim('*');
        }

        /// <summary>
        /// Only the Is and IsNot operators are considered, in that order, and the first match is
        /// the single parameter reported as processed. Null or empty prefill, or no match, leaves
        /// the text untouched and processed empty.
        /// </summary>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed) {
            var tmpProcessed = new List<SearchParam>();            
            if(prefill?.Any() == true){
                var newAttrs = prefill.Where(x => x.CommonName == FieldCommonName && x.ValType == FieldValueType).ToList(); // ignores SearchOccurance
                var value = new List<SearchOperator>{SearchOperator.Is,SearchOperator.IsNot};
                if(newAttrs.Count > 0) {
                    foreach (var op in value){
                        var tmpparam = newAttrs.FirstOrDefault(x => x.Operator == op);
                        if(tmpparam != null){
                            // Assigning Text fires the change handler, so Value is rebuilt through
                            // the delayed action just as it is for typed input.
                            TbVM.Text = this.GetStringWithoutWildcards(tmpparam.Values?.ToString() ?? string.Empty);
                            tmpProcessed.Add(tmpparam);
                            break;
                        }
                    }
                }
            }
            processed = tmpProcessed;
        }
    }
}
