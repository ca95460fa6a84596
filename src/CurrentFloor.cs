// One floor per IT support workshop (Workshop_DLC2_1..3).
public enum CurrentFloor
{
    BASEMENT,
    FLOOR_1,
    FLOOR_2
}
