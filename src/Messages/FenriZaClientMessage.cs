/*
 * Messages that describe what the client receives: a screen layout with its controls, skin
 * information, and device information. Each typed message returns a fixed
 * FenriZaClientMessageType; the base FenriZaClientMessage lets the type be set freely.
 */
using System;
using System.Collections.Generic;
using FenriZa.Controls;
using FenriZa.Models;
using Xamarin.Forms.Xaml;

namespace FenriZa.Messages
{
    public class FenriZaClientMessage : IFenriZaClientMessage
    {
        public FenriZaClientMessageType Type
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Carries a screen type and the list of ControlData from which the controls are built.
    /// </summary>
    public class ScreenLayoutMessage : IFenriZaClientMessage
    {
        public FenriZaClientMessageType Type
        {
            get
            {
                return FenriZaClientMessageType.ScreenLayout;
            }
        }

        public string ScreenType { get; set; }

        public List<ControlData> Controls { get; set; }
    }

    public class SkinInformationMessage : IFenriZaClientMessage
    {
        public FenriZaClientMessageType Type
        {
            get
            {
                return FenriZaClientMessageType.SkinInformation;
            }
        }

        public SkinInformation SkinInformation { get; set; }
    }

    public class DeviceInformationMessage : IFenriZaClientMessage
    {
        public FenriZaClientMessageType Type
        {
            get
            {
                return FenriZaClientMessageType.DeviceInformation;
            }
        }

        public DeviceInformation DeviceInformation { get; set; }
    }
}
