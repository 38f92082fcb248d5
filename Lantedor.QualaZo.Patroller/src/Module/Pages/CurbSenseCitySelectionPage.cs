/*
 * The CurbSense city choice, shown once the user is signed in to CurbSense: the cities of the
 * user's tenant; the chosen one becomes the CurbSense service's selected city (the reads it uploads
 * are filed under it) and the page closes.
 */
using System.Windows;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.ServiceProvider;
using Lantedor.QualaZo.CurbSense.Interfaces;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Strings = Lantedor.QualaZo.Resource.Strings.Language;
using Lantedor.Workspace;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Module.Pages
{
    [Task(TaskGuids.Patroller.CurbSenseCitySelectionString, "STE_LABEL_CURBSENSE_CITYSELECTION", LoginPage.NoCategory)]
    public sealed class CurbSenseCitySelectionPage : UserControl, IPage
    {
        private readonly IWorkspace m_workspace;
        private readonly ICitySelector m_citySelector;
        private readonly ListBox m_cities = new ListBox { DisplayMemberPath = "Name", MinHeight = 200 };

        public CurbSenseCitySelectionPage(IWorkspace workspace)
        {
            m_workspace = workspace;
            m_citySelector = QualazoServices.TryGet<ICurbSenseService>()?.CitySelector;

            var select = new Button { Content = Strings.STE_LABEL_OK, IsDefault = true };
            select.Click += OnSelectClicked;

            var panel = new StackPanel { Width = 320, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new Label { Content = Strings.STE_LABEL_CURBSENSE_CITYSELECTION });
            if (m_citySelector == null || m_citySelector.Cities.Count == 0)
            {
                panel.Children.Add(new TextBlock { Text = Strings.STE_MESSAGE_ERROR_CURB_SENSE_NO_CITY_FOR_CURRENT_USER, TextWrapping = TextWrapping.Wrap });
            }
            else
            {
                m_cities.ItemsSource = m_citySelector.Cities;
                m_cities.SelectedItem = m_citySelector.SelectedCity;
                panel.Children.Add(m_cities);
                panel.Children.Add(select);
            }

            Content = panel;
        }

        private void OnSelectClicked(object sender, RoutedEventArgs e)
        {
            if (m_cities.SelectedItem is Lantedor.QualaZo.CurbSense.Client.Generated.Models.CityModel city)
            {
                m_citySelector.SelectedCity = city;
                m_workspace.Services.Get<IPageService>()?.ClosePage();
            }
        }
    }
}
