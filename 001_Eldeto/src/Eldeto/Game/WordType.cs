/*
 * Word kinds Peng, Gang and Hu, numbered 0, 1 and 2.
 */
namespace Eldeto.Game
{
    public enum WordType : uint
    {
        Peng = 0,
        Gang,
        Hu
    }
}
