using System;
using System.Net.NetworkInformation;

namespace nsoftware.core {
  // Identifies this machine for Config("NodeID").
  internal class ipe81bc {
    public static string a() {
      try {
        foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces()) {
          byte[] address = card.GetPhysicalAddress().GetAddressBytes();
          // The first non-loopback card with a hardware address wins, in the order the system
          // lists them. Its bytes become upper-case hex, 12 characters for 6 bytes.
          if (card.NetworkInterfaceType != NetworkInterfaceType.Loopback && address.Length > 0) {
            return BitConverter.ToString(address).Replace("-", "");
          }
        }
      }
      catch (Exception) {
      }
      // The machine name is used on any failure, or when no such card exists.
      return Environment.MachineName;
    }
  }
}
