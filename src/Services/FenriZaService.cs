/*
 * Runs a thin-client session over TCP. It connects to a configured host and exchanges
 * subscription, device and skin data in a handshake. It then loops reading framed messages and
 * renders each screen layout as a Xamarin.Forms grid of controls. User input goes back through
 * ButtonCommand, which gathers named field values, may upload a picture, clears the screen and
 * sends a confirm message. ActiveFields, TabControls and ActiveImage hold the current screen's
 * state: ProcessScreenlayout fills them and ClearScreen empties them. A read failure or an
 * unexpected handshake message ends in Restart, which closes the socket, stops the heartbeat and
 * asks the App to restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using FenriZa.Controls;
using FenriZa.Messages;
using FenriZa.Models;
using System.Text;
using Xamarin.Forms;

[assembly: Dependency(typeof(FenriZa.Services.FenriZaService))]

namespace FenriZa.Services
{
	public class FenriZaService : IFenriZaService
	{
		/// <summary>
		/// The control that last got focus, as set by Uicontrol_Focused; TriggerTab moves on from
		/// it.
		/// </summary>
		object focusedItem;
		TcpClient client = new TcpClient();
		Stream stream;

		ILocalizationService _locationService;
		LoadingView loadingView = new LoadingView();

		/// <summary>
		/// Gate for Restart. Initialize sets it and Disconnect clears it, so once a session is
		/// disconnected, later Restart calls do nothing.
		/// </summary>
		private bool isActive;
		int connectioncount;
		/// <summary>
		/// Latch that lets ProcessAction run at most once per screen. It is cleared while a layout
		/// is built and set again 100 ms after it is shown.
		/// </summary>
		bool enableAction = true;

		/// <summary>
		/// Controls of the current screen whose values can be returned, keyed by control name. Add
		/// throws on a duplicate name.
		/// </summary>
		Dictionary<string, IBBVariable> ActiveFields = new Dictionary<string, IBBVariable>();
		/// <summary>
		/// Tab order of the current screen, keyed by TabIndex. Labels and controls with TabIndex
		/// 999 are left out.
		/// </summary>
		Dictionary<int, View> TabControls = new Dictionary<int, View>();

		Timer timer;
		/// <summary>
		/// Time of the last message received or heartbeat sent. HeartbeatTick compares it against
		/// 65 seconds.
		/// </summary>
		DateTime lastMessage;

		BBImageControl ActiveImage;

		void Uicontrol_Unfocused(object sender, FocusEventArgs e)
		{
		}

		void Uicontrol_Focused(object sender, FocusEventArgs e)
		{
			focusedItem = sender;
		}

		/// <summary>
		/// Waits 100 ms, then advances focus from the last focused control as if it had completed
		/// input.
		/// </summary>
		public async void TriggerTab() {
			await Task.Delay (100);
			FenriZaService_Completed (focusedItem, null);
		}

		public SubscriptionInformation SubscriptionInformation
		{
			get;
			set;
		}

		public DeviceInformation DeviceInformation
		{
			get;
			set;
		}

		public async Task Login()
		{
			// MainPage logs in from its constructor: yield so that it is the current page, which
			// the loading screen goes on, before the connection starts.
			await Task.Yield();
			var info = new SubscriptionInformation {
				HostName = Settings.HostName, 
				Port = int.Parse(Settings.Port), 
				DeviceId = Settings.DeviceId, 
				DeviceType = Settings.DeviceType, 
				LicenseCode = "LicenseCode",
				Version = "Version"
			};
			await Initialize(info);
		}

		/// <summary>
		/// Each call replaces the TcpClient. Any exception while connecting or during the whole
		/// session goes to Restart without being awaited.
		/// </summary>
		public async Task Initialize(SubscriptionInformation info = null)
		{
			isActive = true;

			connectioncount++;
			try
			{
				ShowConnectingScreen();

				client = new TcpClient();

				_locationService = new LocalizationService();

				// With a null argument, the previously stored SubscriptionInformation is reused.
				if (info != null)
				{
					SubscriptionInformation = info;
				}

				var host = SubscriptionInformation.HostName;
				var port = SubscriptionInformation.Port;

				client.Connect(host, port);
				stream = client.GetStream();
				// This await only returns when the session ends, because SetupConnection finishes
				// by running the message loop.
				await SetupConnection();
			}
			catch
			{
				Restart();
			}
		}

		/// <summary>
		/// Handshake in a fixed order: the server asks for subscription info, the client sends it,
		/// then the server returns device info. A skin is requested if needed, and a start-process
		/// message begins the session.
		/// </summary>
		async Task SetupConnection()
		{
			var response = await AwaitMessage();

			if (response.Type == FenriZaClientMessageType.RequestSubscriptionInformation)
			{
				var subscriptionInfo = new SubscriptionInformationMessage
				{
					SubscriptionInformation = SubscriptionInformation
				};
				await SendMessage(subscriptionInfo);

			}
			else
			{
				await Restart();
				return;
			}
			var deviceInfo = await AwaitMessage();
			if (deviceInfo.Type == FenriZaClientMessageType.DeviceInformation)
			{
				DeviceInformation = (deviceInfo as DeviceInformationMessage).DeviceInformation;

			}
			else
			{
				await App.Navigation.DisplayAlert("Error", "Invalid subscriptioninfo", "OK");
				// A bad reply here gives Restart(false), unlike the automatic restart used when
				// the first message is unexpected.
				Restart(false);
				return;
			}

			// The skin is only fetched when none is stored or the stored skin id differs from the
			// device's, so a matching cached skin skips a round trip.
			if (StateStorage.SkinInformation == null || Settings.SkinId != DeviceInformation.SkinId)
			{
				var requestSkinInfo = new RequestSkinInformationMessage
				{
					DeviceId = SubscriptionInformation.DeviceId
				};
				await SendMessage(requestSkinInfo);

				var skinInfo = await AwaitMessage();

				if (skinInfo.Type == FenriZaClientMessageType.SkinInformation)
				{
					var skin = (skinInfo as SkinInformationMessage).SkinInformation;
					// The skin is stamped with the device's skin id so the comparison above
					// matches on the next connection.
					skin.Id = DeviceInformation.SkinId;

					StateStorage.SkinInformation = skin;
				}
			}

			var startProcessInfo = new StartProcessMessage
			{
				DeviceId = SubscriptionInformation.DeviceId
			};
			await SendMessage(startProcessInfo);

			StartHeartbeat();

			await RunProcess();
		}

		public async Task Disconnect()
		{
			isActive = false;

			connectioncount--;
			ShowConnectingScreen();
			StopHeartBeat();
			try
			{
				client.Close();
				client = null;
				await ClearScreen();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Teardown order: show the connecting screen, close and dispose the socket, stop the
		/// heartbeat, clear screen state, then wait 2.5 s before the App restarts. If any step
		/// throws, the App restart still happens.
		/// </summary>
		public async Task Restart(bool auto = true)
		{
			if (isActive)
			{
				try
				{

					ShowConnectingScreen();
					if (client != null)
					{
						try
						{
							client.Close();
						}
						catch {}

						client.Dispose();
						client = null;
					}

					StopHeartBeat();

					await ClearScreen();

					await Task.Delay(2500);


					(Application.Current as App).Restart(auto);
				}
				catch
				{
					(Application.Current as App).Restart(auto);
				}
			}
		}

		void ShowConnectingScreen()
		{
			ShowLoadingScreen("Connecting");
		}

		void ShowImageUploadingScreen()
		{
			ShowLoadingScreen("Uploading image...");
		}

		void ShowLoadingScreen(string text="Loading")
		{
			loadingView.LoadingText = text;
			App.Navigation.ContentPage.Content = loadingView;
		}

		async Task ShowErrorMessage(string message)
		{
			await Application.Current.MainPage.DisplayAlert("Error", message, "OK");
		}

		void StartHeartbeat()
		{
			StopHeartBeat();
			// The timer fires every 5 s, starting after 5 s. It only sends a heartbeat once 65 s
			// pass without traffic, so the idle-to-heartbeat time is between 65 and 70 s.
			timer = new Timer(HeartbeatTick, null, 5000, 5000);
			lastMessage = DateTime.Now;
		}

		void StopHeartBeat()
		{
			if (timer != null)
			{
				timer.Dispose();
				timer = null;
			}
		}

		/// <summary>
		/// Runs on a timer thread. lastMessage is reset after each heartbeat, so one is sent at
		/// most every 65 s while the line is idle.
		/// </summary>
		async void HeartbeatTick(object state)
		{
			if (DateTime.Now - lastMessage > TimeSpan.FromSeconds(65))
			{
				var heartbeat = new HeartbeatMessage
				{
					DeviceId = SubscriptionInformation.DeviceId
				};
				await SendMessage(heartbeat);
				lastMessage = DateTime.Now;
			}
		}

		/// <summary>
		/// Reads messages until an exception occurs, then restarts once. Handshake message types
		/// arriving mid-session are thrown as errors, and types not listed in the switch are
		/// ignored.
		/// </summary>
		async Task RunProcess()
		{
			var error = false;
			while (!error)
			{
				try
				{
					DebugHelper.Start();
					DebugHelper.Tick("Start process loop");
					var message = await AwaitMessage();
					DebugHelper.Tick("Message received");
					// Any received message counts as traffic and postpones the client's own
					// heartbeat.
					lastMessage = DateTime.Now;
					switch (message.Type)
					{
						case FenriZaClientMessageType.RequestSubscriptionInformation:
							throw new Exception();
						case FenriZaClientMessageType.InvalidSubscriptionInformation:
							throw new Exception();
						case FenriZaClientMessageType.DeviceInformation:
							throw new Exception();
						case FenriZaClientMessageType.SkinInformation:
							throw new Exception();
						case FenriZaClientMessageType.ScreenLayout:
							ProcessScreenlayout(message as ScreenLayoutMessage);
							break;

						case FenriZaClientMessageType.Heartbeat:
							// A server heartbeat is answered immediately with one carrying this
							// device's id.
							await SendMessage(new HeartbeatMessage{DeviceId=SubscriptionInformation.DeviceId});
							break;
					}

					DebugHelper.Tick("Complete process loop");	
				}
				catch (Exception)
				{
					error = true;
					Restart();
				}
			}
		}

		/// <summary>
		/// Builds a grid of GridColumns by GridRows equal star-sized cells; with 4 columns, each is
		/// a quarter of the width. Each control is placed in the grid and registered in the
		/// screen's state.
		/// </summary>
		void ProcessScreenlayout(ScreenLayoutMessage message)
		{
			// Input is blocked while the layout is rebuilt, so a press cannot act on a half-built
			// screen.
			enableAction = false;
			DebugHelper.Tick("Process screenlayout");
			var grid = new Grid();
			grid.ColumnDefinitions = new ColumnDefinitionCollection();
			grid.RowDefinitions = new RowDefinitionCollection();
			grid.BackgroundColor = Color.Black;
			for (var i = 0; i < DeviceInformation.GridColumns; i++)
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = new GridLength(1, GridUnitType.Star)
				});
			}

			for (var i = 0; i < DeviceInformation.GridRows; i++) 
			{
				grid.RowDefinitions.Add (new RowDefinition {
					Height = new GridLength(1, GridUnitType.Star)
				});
			}

			DebugHelper.Tick("Parsing controls");
			foreach (var control in message.Controls)
			{
				var view = ProcessControl(control);

				view.BindingContext = control;
				if (control.Type == FenriZaControlType.Button) {
					(view as Button).Command = ButtonCommand;
					(view as Button).CommandParameter = control;
				}
				else if (control.Type == FenriZaControlType.TextBox) {
					// A duplicate control name makes Add throw. In RunProcess that ends the loop
					// and restarts the session.
					ActiveFields.Add(control.Name, view as IBBVariable);
					if (view is IEntry) {
						view.Focused += Uicontrol_Focused;
						view.Unfocused += Uicontrol_Unfocused;
					}
				}
				else if (control.Type == FenriZaControlType.Grid) {
					ActiveFields.Add(control.Name, view as IBBVariable);
					if (view is BBIconGrid) {
						(view as BBIconGrid).Command = ButtonCommand;
						(view as BBIconGrid).CommandParameter = message.Controls.FirstOrDefault (x => x.Name == "@Confirm");
					}
				}
				else if (control.Type == FenriZaControlType.Image) {
					ActiveImage = view as BBImageControl;
				}

				// Add the controls to the tablist of controls
				if (control.Type != FenriZaControlType.Label && control.TabIndex != 999) {
					// Two controls with the same TabIndex make Add throw.
					TabControls.Add (control.TabIndex, view);
				}

				grid.Children.Add(view);
			}
			DebugHelper.Tick("Show page in UI");
			// Show the page to the user
			App.Navigation.ContentPage.Content = grid;
			DebugHelper.Tick("Complete page in UI");

			// Sort the tablist of controls
			TabControls = TabControls.OrderBy (x => x.Key).ToDictionary (x => x.Key, x => x.Value);

			// Set the focus on the first control
			if (TabControls.Any ()) {
				TabControls.First ().Value.Focus ();
			}

			DelayAction();
		}

		async void DelayAction() {
			await Task.Delay(100);
			enableAction = true;
		}

		/// <summary>
		/// Moves on after a control completes. The next control is looked up by exact key tabIndex
		/// + 1, so with tab indexes 3 and 5, completing 3 keeps focus on 3.
		/// </summary>
		void FenriZaService_Completed (object sender, EventArgs e)
		{
			if (sender != null) 
			{
				var tabIndex = ((sender as BindableObject).BindingContext as ControlData).TabIndex;
				// The next control is the one with the key tabIndex + 1; without it the sender keeps
				// the focus.
				if (TabControls.ContainsKey(tabIndex + 1)) //Next control is available
				{
					var nextControl = TabControls [tabIndex + 1];
					if (nextControl is IEntry) 
					{
						nextControl.Focus();
					}
					else if (nextControl is Button) 
					{
						// A button as the next control is pressed rather than focused; its command
						// runs on the main thread after a short delay.
						Device.BeginInvokeOnMainThread(async () =>
							{
								await Task.Run(() => Task.Delay(1));
								(nextControl as Button).Command.Execute((nextControl as Button).CommandParameter);
							});                   
					}
				}
				else {
					(sender as View).Focus();
				}
			}
		}

		/// <summary>
		/// Each read returns a new Command that forwards its parameter to ProcessAction.
		/// </summary>
		private ICommand ButtonCommand
		{
			get {
				return new Command(x=>
				{
					ProcessAction(x);
				});
			}
		}

		async void ProcessAction(object x)
		{
			// enableAction acts as a one-shot latch: it is only turned back on by the next screen
			// layout or a failed picture upload, so a second press before then is ignored.
			if (enableAction)
			{
				enableAction = false;
				StateStorage.NoRestart = false;
				if (x is ControlData) 
				{
					var controlData = x as ControlData;
					var message = new ScreenLayoutConfirmMessage ();
					message.DeviceId = SubscriptionInformation.DeviceId;
					message.ButtonPressed = controlData;
					message.Variables = new Dictionary<string, string> ();
					// Only return fields that exist on the current screen are sent; unknown names
					// are skipped silently.
					foreach (string s in controlData.ReturnFields) {
						if (ActiveFields.ContainsKey(s)) 
						{
							message.Variables.Add(s, ActiveFields[s].Value);
						}
					}

					if (ActiveImage != null && controlData.Name == "@Confirm") {
						// A failed upload keeps the screen, so the user can confirm again.
						if (!await ProcessPicture ()) {
							enableAction = true;
							return;
						}
					}

					// The screen is cleared before sending, so the next layout starts from empty
					// state.
					await ClearScreen();

					//Give the server a bit more time.
					await Task.Delay(20);
					await SendMessage(message);
				}
			}
		}

		/// <summary>
		/// Returns true when there is no image file to upload. On a failed upload, it shows an
		/// error, restores the screen saved before the uploading view and returns false.
		/// </summary>
		async Task<bool> ProcessPicture ()
		{
			if (ActiveImage.ImageFile != null) {
				var screen = App.Navigation.ContentPage.Content;
				ShowImageUploadingScreen ();

				var service = new UploadService ();
				service.Initialize ();
				var result = await service.Upload (ActiveImage.ImageFile, string.Format("{0}.png", ActiveImage.FileName));
				if (!result.Uploaded) {
					await ShowErrorMessage ("Error uploading, please try again");
					App.Navigation.ContentPage.Content = screen;
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Shows the processing view, then detaches focus handlers from entries before clearing the
		/// per-screen state.
		/// </summary>
		async Task ClearScreen()
		{
			ShowLoadingScreen("Processing...");
			foreach(var entry in ActiveFields.Values) 
			{
				if (entry is IEntry)
				{
					(entry as View).Focused -= Uicontrol_Focused;
					(entry as View).Unfocused -= Uicontrol_Unfocused;
				}
			}

			ActiveFields.Clear();
			TabControls.Clear();
			ActiveImage = null;
		}

		/// <summary>
		/// Creates the view for one control, then applies skin styling when the control's StyleId
		/// matches a skin item. Finally it places the view in its grid cell and span.
		/// </summary>
		View ProcessControl(ControlData control)
		{
			DebugHelper.Tick ("Parse controldata for UI");
			IBBControl view = null;
			switch (control.Type)
			{
				case FenriZaControlType.Label:
					view = new BBLabel {Text = control.Text, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Start};
					break;
				case FenriZaControlType.TextBox:
					if (Settings.UseBarcode) {
						view = new BBBarcodeEntry {Keyboard = null, Text = control.Text};
					} else {
						view = new BBEntry { Keyboard = null, Text = control.Text };
					}
					break;
				case FenriZaControlType.Button:
					view = new BBButton { Text = control.Text, BorderRadius = 0, BorderWidth = 0};

					break;
				case FenriZaControlType.Grid:
					DebugHelper.Tick ("Parse grid");
					if (control.IsIconGrid) {
						// The first row of the grid data is skipped; each remaining row becomes a
						// tuple of the control, the row values and the current skin.
						view = new BBIconGrid { BindingContext = control.Rows.Skip (1).Select (x => new Tuple<ControlData, IList<string>, SkinInformation> (control, x, StateStorage.SkinInformation)) };
					} else {
						var listView = new BBListView { SeparatorVisibility = SeparatorVisibility.Default, SeparatorColor = Color.Gray };
						listView.ItemTemplate = new DataTemplate (typeof(BBListViewCell));
						listView.HeaderTemplate = new DataTemplate (typeof(BBListViewHeaderGrid));
						listView.Header = new Tuple<ControlData, SkinInformation> (control, StateStorage.SkinInformation);
						listView.ItemsSource = control.Rows.Skip (1).Select (x => new Tuple<ControlData, IList<string>, SkinInformation> (control, x, StateStorage.SkinInformation));
						view = listView;
					}
					break;
				case FenriZaControlType.Image:
					view = new BBImageControl (App.Navigation);
					break;
			}

			if (control.StyleId != string.Empty && StateStorage.SkinInformation.Items.Any (x => x.Id == control.StyleId)) {
				// Single throws if the skin holds more than one item with this id.
				var values = StateStorage.SkinInformation.Items.Single (x => x.Id == control.StyleId).Values;

				FontAttributes fontattribute = FontAttributes.None;
				double fontsize = 0;
				foreach(var value in values) 
				{
					switch(value.Key) 
					{
						case "Foreground":
							{
								view.TextColor = Color.FromHex(value.Value);
								break;
							}
						case "Background":
							{
								view.BackgroundColor = Color.FromHex(value.Value);
								break;
							}
						case "FontSize":
							{
								if (view is IBBFont) 
								{
									if (view is BBButton) {
										(view as IBBFont).FontSize = double.Parse (value.Value) * 1.5 * (Device.Idiom == TargetIdiom.Tablet ? 1.5 : 1.2);
									} else {
										(view as IBBFont).FontSize = double.Parse (value.Value) * 1.5 * (Device.Idiom == TargetIdiom.Tablet ? 2 : 1.2);
									}
								}
								else {
									// For views without IBBFont, size and weight are collected
									// here and applied to entries after the loop.
									fontsize = double.Parse(value.Value) * 1.5 * (Device.Idiom == TargetIdiom.Tablet ? 2 : 1.2);
								}
								break;
							}
						case "FontWeight":
							{
								if (view is IBBFont && value.Value == "Bold")
								{
									(view as IBBFont).FontAttributes = FontAttributes.Bold;
								}
								else if (value.Value == "Bold")
								{
									fontattribute = FontAttributes.Bold;
								}
								break;
							}
						case "RowHeight":
							{
								if (view is BBListView) {
									(view as BBListView).RowHeight = int.Parse (value.Value);
								}
								break;
							}
						case "AlternatingBackColor":
							{
								if (view is BBListView) {
									(view as BBListView).AlternatingRowBackgroundColor = Color.FromHex (value.Value);
								}
								break;
							}
						case "Keyboard":
							{
								if (value.Value == "GPS")
								{
									if (view is BBBarcodeEntry) 
									{
										// GPS and barcode settings replace the view with a
										// wrapping control. Style values read after this apply to
										// the new view.
										view = new GPSBBEntry(view as BBBarcodeEntry);
									}
									else {
										view = new GPSBBEntry(view as BBEntry);
									}
								}
								else if (value.Value == "BarcodeScanner") 
								{
									if (!(view is BBBarcodeEntry) && view is BBEntry) 
									{
										view = new BBBarcodeEntry(view as BBEntry);
									}
								} 
								else if (value.Value == "Number") 
								{
									(view as IEntry).Keyboard = Keyboard.Numeric;
								}
								else if (value.Value == "DatePicker")
								{
									(view as IEntry).Keyboard = Keyboard.Numeric;
								}
								break;
							}
						case "SignatureStrokeWidth":
							{
								if (view is BBImageControl) 
								{
									(view as BBImageControl).Type = ImageType.Signature;
									(view as BBImageControl).Styling = value.Value;
									(view as BBImageControl).FileName = control.ColumnHeaders.FirstOrDefault();
								}
								break;
							}
						case "ImageType":
							{
								if (value.Value == "Photo" && (view is BBImageControl)) 
								{
									(view as BBImageControl).Type = ImageType.Picture;
									(view as BBImageControl).FileName = control.ColumnHeaders.FirstOrDefault();
								}
								break;
							}
						case "ImageQuality":
							{
								if (view is BBImageControl && (view as BBImageControl).Type == ImageType.Picture) 
								{
									(view as BBImageControl).Styling = value.Value;
								}
								break;                        
							}
					}
				}

				if (view is IEntry)
				{
					var entry = view as IEntry;
					// Without a FontSize value, only the collected weight is applied to the
					// entry's existing font.
					if (fontsize > 0)
					{
						entry.Font = Font.SystemFontOfSize(fontsize, fontattribute);
					}
					else
					{
						entry.Font = entry.Font.WithAttributes(fontattribute);
					}
				}
			}

			var result = view as View;
			Grid.SetColumn(result, control.Column);
			Grid.SetRow(result, control.Row);
			Grid.SetColumnSpan(result, control.ColumnSpan);
			Grid.SetRowSpan(result, control.RowSpan);
			DebugHelper.Tick ("Complete parse controldata");
			return result;
		}

		/// <summary>
		/// Reads one byte at a time until a 0x02 arrives, then drops the first and last bytes. For
		/// bytes 01 'h' 'i' 02 the payload is "hi", which is decoded as UTF-8, trimmed and parsed.
		/// A closed stream raises IOException.
		/// </summary>
		async Task<IFenriZaClientMessage> AwaitMessage()
		{
			DebugHelper.Tick ("Start await message");
			var currentByte = new byte[1];
			List<byte> result = new List<byte>();
			// currentByte starts at 0, so the loop always reads at least one byte.
			while (currentByte[0] != 0x02)
			{
				var read = await stream.ReadAsync(currentByte, 0, 1).ConfigureAwait(false);
				if (read == 0)
				{
					throw new IOException("Connection closed while reading message");
				}
				result.Add(currentByte[0]);
			}
				
			result.RemoveAt(0);
			result.RemoveAt(result.Count - 1);
			DebugHelper.Tick ("message read");
			return ClientMessageParser.Parse(Encoding.UTF8.GetString(result.ToArray()).Trim());
		}

		async Task SendMessage(IFenriZaServerMessage message)
		{
			// The text is sent as UTF-8, as AwaitMessage reads it. The payload is framed as 0x01,
			// payload, 0x02 to match AwaitMessage.
			var bytes = Encoding.UTF8.GetBytes(message.GetMessage()).ToList();
			bytes.Insert(0, 0x01);
			bytes.Add(0x02);
			await stream.WriteAsync(bytes.ToArray(), 0, bytes.Count);
		}
	}
}
