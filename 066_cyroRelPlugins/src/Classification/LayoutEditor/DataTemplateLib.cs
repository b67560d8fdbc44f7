/*
 * A process-wide registry that pairs each designer control kind with a WPF DataTemplate, a display
 * title and a format parameter. Entries are appended with AddTemplate and found by a linear
 * search, either by key or by case-insensitive title. A miss logs a warning through ErrorLogger
 * and returns a fallback: null for templates, TextboxControl for keys, and an empty string for
 * format parameters. Reset empties the list, so every lookup misses until templates are added
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;



namespace cyroRel.Plugins.Classification.LayoutEditor
{
    public class DataTemplateLib : IClearable
    {

        /// <summary>
        /// One registered template. Duplicate keys or titles are not rejected, and a lookup returns
        /// the first match in insertion order.
        /// </summary>
        private class TemplateEntry
        {

            public DesignerControlType key;
            public string title;
            public string formatparam;
            public DataTemplate dt;
        }

        private List<TemplateEntry> templates = new List<TemplateEntry>();

        protected DataTemplateLib()
        {
        }

        /// <summary>
        /// Built when the type initializes and handed out by GetInstance. The protected constructor
        /// stops outside code from creating more instances, though subclasses still can.
        /// </summary>
        private static readonly DataTemplateLib _instance = new DataTemplateLib();


        public static DataTemplateLib GetInstance()
        {
            return _instance;
        }


        public DataTemplate GetTemplateByKey(DesignerControlType key)
        {

            TemplateEntry te = templates.Find(x => x.key == key);
            if (te != null)
            {
                return te.dt;
            }
            else
            {
                ErrorLogger.Instance.AddIssue(string.Format("Template key {0} not found",key.ToString()),"Warning");
                return null;
            }

        }

        public DataTemplate GetTemplateByTitle(string title)
        {

            // Both sides are lowercased before comparing, so a null argument or a null stored
            // title throws instead of missing.
            TemplateEntry te = templates.Find(x => x.title.ToLower() == title.ToLower());
            if (te != null)
            {
                return te.dt;
            }
            else
            {
                ErrorLogger.Instance.AddIssue(string.Format("Template with title {0} not found", title), "Warning");
                return null;
            }

        }

        public DesignerControlType GetKeyByTitle(string title)
        {

            TemplateEntry te = templates.Find(x => x.title.ToLower() == title.ToLower());
            if (te != null)
            {
                return te.key;
            }
            else
            {
                ErrorLogger.Instance.AddIssue(string.Format("DesignerControlType with title {0} not found ", title), "Warning");
                // An unknown title falls back to TextboxControl, so callers can't tell a miss from
                // a real textbox entry except through the logged warning.
                return DesignerControlType.TextboxControl;
            }

        }


        /// <summary>
        /// Matches on title, case-insensitively, in the same way as GetKeyByTitle.
        /// </summary>
        public string GetFormatParamByKey(string title)
        {

            TemplateEntry te = templates.Find(x => x.title.ToLower() == title.ToLower());
            if (te != null)
            {
                return te.formatparam;
            }
            else
            {
                ErrorLogger.Instance.AddIssue(string.Format("Format parameter with title {0} not found", title), "Warning");
                return string.Empty;
            }

        }


        public void AddTemplate(DesignerControlType key, string title, DataTemplate dt, string formatparam)
        {
            TemplateEntry te = new TemplateEntry();
            te.key = key;
            te.title = title;
            te.dt = dt;
            te.formatparam = formatparam;
            templates.Add(te);

        }

        private string process(string text)
        {
            return text.ToLower().Trim();
        }



        #region IClearable Members

        public void Reset()
        {
            // Drops every entry, including templates registered by other users of the shared
            // instance.
            templates.Clear();
        }

        #endregion



    }
}
