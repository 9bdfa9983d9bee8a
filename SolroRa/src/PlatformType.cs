namespace SolroRa
{
    public enum PlatformType { MicrosoftWord = 0, MicrosoftPowerPoint = 1 }
}
