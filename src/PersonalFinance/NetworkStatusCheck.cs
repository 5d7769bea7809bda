/*
 * Tracks network availability in a static flag. Reading Online re-reads availability and
 * re-subscribes to address changes. Between reads, OnNetworkChange keeps the flag current as
 * addresses change.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;

namespace PersonalFinance
{
    public class NetworkStatusCheck
    {
        /// <summary>
        /// Shared by all callers, and written both by reads of Online and by the change event.
        /// </summary>
        static bool online;

        /// <summary>
        /// Each read takes a fresh availability reading and keeps a single NetworkAddressChanged
        /// subscription.
        /// </summary>
        public static bool Online
        {
            get
            {
                NetworkStatusCheck.SetupNetworkChange();
                return (online);
            }
        }

        /// <summary>
        /// Sets the flag to the availability reported at the moment of the change; the inner checks
        /// only skip writes that would not alter it.
        /// </summary>
        static void OnNetworkChange(object sender, EventArgs e)
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                if (!online)
                    online = true;
            }
            else
            {
                if (online)
                    online = false;
            }
        }


        private static void SetupNetworkChange()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
                online = true;
            else
                online = false;


            // Removed first, so repeated reads keep a single subscription.
            NetworkChange.NetworkAddressChanged -=
                       new NetworkAddressChangedEventHandler(OnNetworkChange);
            NetworkChange.NetworkAddressChanged +=
                       new NetworkAddressChangedEventHandler(OnNetworkChange);
        }
    }
}
