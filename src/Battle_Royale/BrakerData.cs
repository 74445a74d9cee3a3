/*
 * Holds chance, time, price and upgradeChance values as plain public fields.
 */
namespace Battle_Royale
{
    public class BrakerData
    {
        public          int   chance;
        public          float time;
        public          int   price;
        public          int   upgradeChance;
    }
}
