// Smallest first: objectives compare sizes with >=.
public enum PSUSize
{
    SFX,
    ATX
}
