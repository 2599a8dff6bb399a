/*
 * Holds an alert's title, message and cancel label, plus a callback to run when the alert
 * completes.
 */
using System;
using Xamarin.Forms;

namespace FenriZa.Helpers
{
	public class MessagingCenterAlert
	{
		public static void Init()
		{
			var date = DateTime.UtcNow;
		}

		public string Title { get; set; }

		public string Message { get; set; }

		public string Cancel { get; set; }

		public Action OnCompleted { get; set; }
	}
}
