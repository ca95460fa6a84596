// Offsite benches are 11.. and offsite printers 21.. (cast from an index). SAT1 + n is the seat of
// a must-be-sat objective, which is the stage table the competitor's PC stands on.
public enum PerifBenchID
{
    NONE = 0,
    ESportsDLC_StageTable1 = 1,
    ESportsDLC_StageTable2 = 2,
    ESportsDLC_StageTable3 = 3,
    ESportsDLC_StageTable4 = 4,
    ESportsDLC_StageTable5 = 5,
    SAT1 = ESportsDLC_StageTable1,
    ITSupportDLC_MainPrinter = 10
}
