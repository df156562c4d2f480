/*
 * Fighter sex values; NULL is the zero default before Male and Female.
 */
namespace ThePit.Logic.Fighters
{
    public enum SexType
    {
        NULL,
        Male,
        Female
    }
}
