// Host the add-in runs in; the value is ThisAddIn.Owner (0 Word, 1 PowerPoint).
namespace SolroRa
{
    public enum PlatformType { MicrosoftWord = 0, MicrosoftPowerPoint = 1 }
}
