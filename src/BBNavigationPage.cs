/*
 * A navigation page that ignores the hardware back button and exposes its top page as a
 * ContentPage.
 */
using Xamarin.Forms;

namespace FenriZa
{
    public class BBNavigationPage : NavigationPage
    {
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so it never pops a page.
            return true;
        }

        public ContentPage ContentPage
        {
            get { return CurrentPage as ContentPage; }
        }
    }
}
