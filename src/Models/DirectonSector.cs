/*
 * Four numbered sectors, one to four; the default value zero matches no member.
 */
namespace KransdarTransport.Models
{
    public enum DirectonSector
    {
        sectorOne = 1,
        sectorTwo = 2,
        sectorThree = 3,
        sectorFour = 4
    }
}
