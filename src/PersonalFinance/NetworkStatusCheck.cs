using System;
using System.Net.NetworkInformation;
using System.Windows;

namespace PersonalFinance
{
    public class NetworkStatusCheck
    {
        static bool online;

        /// <summary>
        /// Each read takes a fresh availability reading and adds one more NetworkAddressChanged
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
        /// Keeps the cached flag current between reads of Online.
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


            NetworkChange.NetworkAddressChanged +=
                       new NetworkAddressChangedEventHandler(OnNetworkChange);
        }
    }
}
