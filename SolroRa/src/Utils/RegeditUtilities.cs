/*
 * Maps a WRegisterRootKeyType to the matching Registry hive and opens subkeys under it.
 * GetRegistryKey opens a subkey read-only and hands it back for the caller to close, or returns
 * null when the path does not exist. The int SetRegistryValue overload opens a key writable,
 * writes a string value through the bool overload and closes the key itself. It reports 0 on
 * success and -1 on any failure.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using SolroRa.Utils;

namespace SolroRa.Utils
{
    class RegeditUtilities
    {
        /// <summary>
        /// 获取指定类型的注册表根键
        /// </summary>
        /// <param name="rootKeyType">根键类型</param>
        /// <returns></returns>
        public static RegistryKey GetRootRegisterKey(WRegisterRootKeyType rootKeyType)
        {
            // Only these four hives are mapped; any other enum value falls through to the
            // exception below.
            switch (rootKeyType)
            {
                case WRegisterRootKeyType.HkeyClassesRoot:
                    return Registry.ClassesRoot;
                case WRegisterRootKeyType.HkeyCurrentConfig:
                    return Registry.CurrentConfig;
                case WRegisterRootKeyType.HkeyCurrentUser:
                    return Registry.CurrentUser;
                case WRegisterRootKeyType.HkeyLocalMachine:
                    return Registry.LocalMachine;
            }
            throw new Exception("注册表类型未定义！");
        }
        /// <summary>
        /// 获取具体RegistryKey值
        /// </summary>
        /// <param name="rootKeyType">根键类型</param>
        /// <param name="keyPath">子键路径</param>
        /// <returns></returns>
        public static RegistryKey GetRegistryKey(WRegisterRootKeyType rootKeyType, string keyPath)
        {
            var installRegisterKey = GetRootRegisterKey(rootKeyType);

            //以只读方式打开子节点
            return installRegisterKey.OpenSubKey(keyPath, false);

        }
        /// <summary>
        /// 设置KeyValue
        /// </summary>
        /// <param name="key"></param>
        /// <param name="keyValueName"></param>
        /// <param name="keyValue"></param>
        /// <returns></returns>
        public static bool SetRegistryValue(RegistryKey key, string keyValueName, string keyValue)
        {

            // A string argument makes SetValue store a REG_SZ value. The true result is fixed, so
            // failures show up only as exceptions thrown by SetValue.
            key.SetValue(keyValueName, keyValue);
            return true;
        }
        public static int SetRegistryValue(WRegisterRootKeyType rootKeyType, string keyPath, string keyValueName, string keyValue)
        {
            int iRet = 0;
            RegistryKey thisRegisterKey = null;
            try
            {
                 // The key is not created when absent: OpenSubKey returns null, SetValue then
                 // throws, and the catch turns that into -1, as it does for a denied write.
                 thisRegisterKey = GetRootRegisterKey(rootKeyType).OpenSubKey(keyPath, true);
                if (!SetRegistryValue(thisRegisterKey, keyValueName, keyValue))
                {
                    iRet = -1;
                }
            }
            catch (Exception)
            {
                iRet = -1;
            }
            finally
            { 
                // The finally block closes the writable key on both the success and the failure
                // path.
                if (thisRegisterKey != null) { thisRegisterKey.Close(); }
            }
            return iRet;
        }
    }
}
