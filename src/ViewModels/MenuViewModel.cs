/*
 * An empty view model with only a parameterless constructor.
 */
using SyviTor.CommonHelper;
using SyviTor.Models;
using SyviTor.Utilities;
using Xamarin.Essentials;

namespace SyviTor.ViewModels
{
    public class MenuViewModel
    {
        public MenuViewModel()
        {

        }
    }
}
