/*
 * Holds the state that a menu page binds to: a guest name and five flags, each showing or hiding
 * one details section. Every setter stores the value and then calls OnPropertyChanged with the
 * property's name so that bound views refresh. MasterPageItem is a plain record for one menu entry
 * and the page type it points to.
 */
using System;

using Xamarin.Forms;

using SyviTor.ViewModels;
using SyviTor.Views;

namespace SyviTor.CustomControls
{
    public partial class MasterPage : ContentPage
    {
    }

    /// <summary>
    /// Plain data holder with no behaviour. TargetType holds a System.Type, so whatever reads an
    /// item decides which page, if any, to create from it.
    /// </summary>
    public class MasterPageItem
    {
        public string Title { get; set; }

        public string SubTitle { get; set; }

        public string IconSource { get; set; }

        public Type TargetType { get; set; }
    }

    public class MasterPageViewModel : ViewModelBase
    {
        private bool _ourStoryDetailsVisible;
        private bool _contactDetailsVisible;
        private string _guestName;
        private bool _ourRestaurantDetailsVisible;
        private bool _communityInvolvementDetailsVisible;
        private bool _promotionsDetailsVisible;

        public MasterPageViewModel()
        {
            // Assigned through the property rather than the field, so the GuestName change
            // notification is raised even during construction.
            GuestName = "Guest!!";
            
        }

        //--------------------
        //Our Story
        //--------------------
        public bool OurStoryDetailsVisible
        {
            get
            {
                return _ourStoryDetailsVisible;
            }
            set
            {
                _ourStoryDetailsVisible = value;
                // The string must match the property name exactly, because bindings listen for
                // that name; with a mismatch the view would keep showing the old visibility.
                OnPropertyChanged("OurStoryDetailsVisible");
            }
        }

        //--------------------
        //Contact Us
        //--------------------
        public bool ContactDetailsVisible
        {
            get
            {
                return _contactDetailsVisible;
            }
            set
            {
                // There is no equality check, so assigning the same value again still raises a
                // notification and bound views re-evaluate.
                _contactDetailsVisible = value;
                OnPropertyChanged("ContactDetailsVisible");
            }
        }

        //--------------------
        //Guest Name
        //--------------------
        public string GuestName
        {
            get
            {
                return _guestName;
            }
            set
            {
                _guestName = value;
                // Any string is stored as given, including null or empty.
                OnPropertyChanged("GuestName");
            }
        }

        //--------------------
        //Our Restaurant
        //--------------------
        public bool OurRestaurantDetailsVisible
        {
            get
            {
                return _ourRestaurantDetailsVisible;
            }
            set
            {
                _ourRestaurantDetailsVisible = value;
                OnPropertyChanged("OurRestaurantDetailsVisible");
            }
        }

        //--------------------
        //Community Involvement
        //--------------------
        public bool CommunityInvolvementDetailsVisible
        {
            get
            {
                return _communityInvolvementDetailsVisible;
            }
            set
            {
                _communityInvolvementDetailsVisible = value;
                OnPropertyChanged("CommunityInvolvementDetailsVisible");
            }
        }


        //--------------------
        //Promotions Details
        //--------------------
        public bool PromotionsDetailsVisible
        {
            get
            {
                return _promotionsDetailsVisible;
            }
            set
            {
                _promotionsDetailsVisible = value;
                OnPropertyChanged("PromotionsDetailsVisible");
            }
        }
    }
}
