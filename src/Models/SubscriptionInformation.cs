using System;
namespace FenriZa.Models
{
    /// <summary>
    /// Send this information with the heartbeat
    /// </summary>
    public class SubscriptionInformation
	{
        /// <summary>
        /// The host name of the client
        /// </summary>
        /// <value>The name of the host.</value>
        public string HostName { get; set; }
        /// <summary>
        /// Port on which the client application is running
        /// </summary>
        /// <value>The port.</value>
        public int Port { get; set; }
        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType { get; set; }
        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        public string DeviceId { get; set; }
        /// <summary>
        /// Gets or sets the license code.
        /// </summary>
        /// <value>The license code.</value>
        public string LicenseCode { get; set; }
        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public string Version { get; set; }
	}
}
