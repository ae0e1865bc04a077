/*
 * Enumerates two dimension kinds, with values fixed explicitly at zero and one.
 */
namespace EchoEngine.Player;

public enum DimensionKind
{
    First = 0,
    Second = 1,
}
