/*
 * A subtype of ImageContentPage whose constructor is empty, so it adds no behaviour of its own.
 */
using FenriZa.Views;
using Xamarin.Forms;

namespace FenriZa
{
    public class SignaturePage : ImageContentPage
    {
        public SignaturePage()
        {
        }
    }
}
