/*
 * Messages sent to the server, each turned into a "|"-separated line by GetMessage. Every line
 * starts with the name of the message type. Most then add the device id, and the layout
 * confirmation adds the pressed button and the entered variables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriZa.Models;

namespace FenriZa.Messages
{
    public class FenriZaServerMessage : IFenriZaServerMessage
    {
        public FenriZaServerMessageType Type
        {
            get;
            set;
        }

        public string GetMessage()
        {
            return Type.ToString();
        }
    }

    public class SubscriptionInformationMessage : IFenriZaServerMessage
    {
        public FenriZaServerMessageType Type
        {
            get
            {
                return FenriZaServerMessageType.SubscriptionInformation;
            }
        }

        public SubscriptionInformation SubscriptionInformation { get; set; }

        public string GetMessage()
        {
            // For example "SubscriptionInformation|type|id|code|version", with the fields taken
            // from SubscriptionInformation, which must not be null.
            return $"{Type.ToString()}|{SubscriptionInformation.DeviceType}|{SubscriptionInformation.DeviceId}|{SubscriptionInformation.LicenseCode}|{SubscriptionInformation.Version}";
        }
    }

    public class StartProcessMessage : IFenriZaServerMessage
    {
        public FenriZaServerMessageType Type
        {
            get
            {
                return FenriZaServerMessageType.StartProcess;
            }
        }

        public string DeviceId { get; set; }

        public string GetMessage()
        {
            return $"{Type.ToString()}|{DeviceId}";
        }
    }

    public class HeartbeatMessage : IFenriZaServerMessage
    {
        public FenriZaServerMessageType Type
        {
            get
            {
                return FenriZaServerMessageType.Heartbeat;
            }
        }

        public string DeviceId { get; set; }

        public string GetMessage()
        {
            return $"{Type.ToString()}|{DeviceId}";
        }
    }

    public class ScreenLayoutConfirmMessage : IFenriZaServerMessage
    {
        public FenriZaServerMessageType Type
        {
            get
            {
                return FenriZaServerMessageType.ScreenLayoutConfirm;
            }
        }

        public string DeviceId { get; set; }

        public ControlData ButtonPressed { get; set; }

        public Dictionary<string, string> Variables { get; set; }

        /// <summary>
        /// Variables are joined with "`". Each one is "Row" or "Single", then the key, then the
        /// value, split by the first element of Constants.ListItemContentSeparator. A value counts
        /// as "Row" when it contains "#", as BBListView values always do; Base64 entry values never
        /// contain "#", so they are "Single".
        /// </summary>
        public string GetMessage()
        {
            return $"{Type.ToString()}|{DeviceId}|{ButtonPressed.Name}|{ButtonPressed.ProcessId}|{string.Join("`", Variables.Select(x => (x.Value.Contains("#") ? "Row" : "Single") + Constants.ListItemContentSeparator[0] + x.Key + Constants.ListItemContentSeparator[0] + x.Value))}";
        }
    }

    public class RequestSkinInformationMessage : IFenriZaServerMessage
    {
        public FenriZaServerMessageType Type { get { return FenriZaServerMessageType.RequestSkinInformation; } }

        public string DeviceId { get; set; }

        public string GetMessage()
        {
            return $"{Type.ToString()}|{DeviceId}";
        }
    }
}
