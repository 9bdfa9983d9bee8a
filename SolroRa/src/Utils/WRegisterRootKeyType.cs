/*
 * Registry root selector with ordinals zero to four, not the Win32 HKEY values.
 */
namespace SolroRa.Utils
{
    public enum WRegisterRootKeyType
    {
        HkeyClassesRoot = 0,
        HkeyCurrentUser = 1,
        HkeyLocalMachine = 2,
        HkeyUsers = 3,
        HkeyCurrentConfig = 4,
    }
}
