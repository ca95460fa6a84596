using System.Linq;
using PCBS;

// Which career the next load is for (a CareerID as int, -1 for none), which picks the loading
// screen; and whether a DLC career can be played here (its workshops are present).
public class CareerModeManager : Singleton<CareerModeManager>
{
    public int CareerModeToLoad { get; set; } = -1;

    public static int ToCareerMode(GameMode _mode)
    {
        return _mode == GameMode.DLC_ESPORTS ? (int)CareerID.Esports : _mode == GameMode.DLC_ITSUPPORT ? (int)CareerID.IT : -1;
    }

    public bool IsCareerDLCValid(CareerID _id)
    {
        return Singleton<WorkshopManager>.Instance.GetWorkshops(_id == CareerID.IT ? GameMode.DLC_ITSUPPORT : GameMode.DLC_ESPORTS).Any();
    }
}
