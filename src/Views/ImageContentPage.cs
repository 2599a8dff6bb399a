/*
 * An empty ContentPage subclass; SignaturePage derives from it.
 */
using System.Net.Sockets;
using FenriZa.Helpers;
using FenriZa.Services;
using Xamarin.Forms;

namespace FenriZa.Views
{
	public class ImageContentPage : ContentPage
	{
		public ImageContentPage()
		{

		}
	}
}
