/*
 * Shows a dialog for adding a template, passing itself, the culture to preselect and the existing
 * template names to an AddTemplateViewModel that becomes its data context, then giving that view
 * model callbacks that close the dialog with a false or true result.
 */
using cyroRel.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Admin.Templates
{
    /// <summary>
    /// Interaction logic for AddTemplateWindow.xaml
    /// </summary>
    public partial class AddTemplateWindow : CyroRelWindow
    {
        public string TemplateName { get; set; }
        public System.Globalization.CultureInfo Culture { get; set; }

        public AddTemplateWindow(String toSelectCulture, List<String> existingTemplateNames)
        {
            this.InitializeComponent();
            AddTemplateViewModel addTemplateViewModel = new AddTemplateViewModel(this, toSelectCulture, existingTemplateNames);
            this.DataContext = addTemplateViewModel;

            // Fills a callback only if the view model left it null, so one it already set is kept.
            if (addTemplateViewModel.CloseWindow == null)
            {
                addTemplateViewModel.CloseWindow = new Action(() =>
                {
                    // Setting DialogResult before Close makes ShowDialog return false to the
                    // caller.
                    this.DialogResult = false;
                    Close();
                });
            }
            if (addTemplateViewModel.CloseWindowOK == null)
            {
                addTemplateViewModel.CloseWindowOK = new Action(() =>
                {
                    // Makes ShowDialog return true, so the caller can tell confirmation from
                    // cancel.
                    this.DialogResult = true;
                    Close();
                });
            }
        }

    }
}
