using System;

namespace ElraTor
{
    // One entry of the lift's floor lookup: the floor and the name of its lift button.
    [Serializable]
    public struct OfficeFloor
    {
        public CurrentFloor associatedFloor;
        public string buttonName;
    }
}
