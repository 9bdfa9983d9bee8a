/*
 * Check scope levels; the numbers don't follow scope size, since Province is 4 and City is 5,
 * after Org at 3.
 */
namespace SolroRa.Interfaces
{
    public enum EnumCheckRelateLevel
    {
        EnumCheckRelateAll = 0,
        EnumCheckRelateDistrict = 1,
        EnumCheckRelateBureau = 2,
        EnumCheckRelateOrg = 3,
        EnumCheckRelateProvince = 4,
        EnumCheckRelateCity = 5,
    }
}
