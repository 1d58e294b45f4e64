/*
 * Reads a value from a key under the current user's registry hive as text, returning an empty
 * string when the key cannot be opened or the read fails.
 */
using System;
using Microsoft.Win32;

namespace nsoftware.core {
internal class ipe81co
{
  public static String a(String keyPath, String valueName) {
    return readValue(Microsoft.Win32.Registry.CurrentUser, keyPath, valueName);
  }

  private static String readValue(RegistryKey root, String keyPath, String valueName) {
    RegistryKey key = root.OpenSubKey(keyPath);
    if (key == null) {
      return String.Empty;
    }
    try {
      return key.GetValue(valueName).ToString();
    }
 catch (Exception) {
      return String.Empty;
    }
  }
}
}
