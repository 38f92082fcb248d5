/*
 * Offers a read-only observable list of cities, a Loaded flag and a settable SelectedCity, with
 * change notification through INotifyPropertyChanged.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Lantedor.QualaZo.CurbSense.Client.Generated.Models;

namespace Lantedor.QualaZo.CurbSense.Interfaces
{
    public interface ICitySelector : INotifyPropertyChanged
    {
        ReadOnlyObservableCollection<CityModel> Cities { get; }
        bool Loaded { get; }
        CityModel SelectedCity { get; set; }
    }
}
