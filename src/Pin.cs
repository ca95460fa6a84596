using System;

// A named pin of a case or part (a side panel's latch, a drive cage's lever...). The events tell
// the bench when any pin starts moving and when it has opened or closed.
public class Pin : CPin
{
    public static Action<CPin> s_onPinChange;
    public static Action<CPin> s_onPinStartAnimating;
}
