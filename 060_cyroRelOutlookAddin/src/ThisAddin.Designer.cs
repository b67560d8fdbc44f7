namespace cyroRel.OutlookAddin {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Applications.Graph.OutlookAddInItemGenerator", "14.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class ThisFormRegionCollection : global::Microsoft.Office.Tools.Outlook.FormRegionCollectionBase {
        
        public ThisFormRegionCollection(global::System.Collections.Generic.IList<global::Microsoft.Office.Tools.Outlook.IFormRegion> list) : 
                base(list) {
        }
        
        internal WindowFormRegionCollection this[global::Microsoft.Office.Interop.Outlook.Explorer explorer] {
            get {
                return Globals.ThisAddIn.GetFormRegions(explorer, typeof(WindowFormRegionCollection))
                            as WindowFormRegionCollection;
            }
        }
        
        internal WindowFormRegionCollection this[global::Microsoft.Office.Interop.Outlook.Inspector inspector] {
            get {
                return Globals.ThisAddIn.GetFormRegions(inspector, typeof(WindowFormRegionCollection))
                            as WindowFormRegionCollection;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Applications.Graph.OutlookAddInItemGenerator", "14.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class WindowFormRegionCollection : global::Microsoft.Office.Tools.Outlook.FormRegionCollectionBase {
        
        public WindowFormRegionCollection(global::System.Collections.Generic.IList<global::Microsoft.Office.Tools.Outlook.IFormRegion> list) : 
                base(list) {
        }
    }
}
