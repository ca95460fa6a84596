// In the order of the options menu's language list.
public enum Language
{
    En,
    Fr,
    Ru,
    De,
    Pt,
    Ja,
    Zh,
    Es,
    Ko,
    Pl
}
