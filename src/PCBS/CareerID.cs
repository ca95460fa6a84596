namespace PCBS
{
    // The DLC careers; cast to int for CareerModeManager.CareerModeToLoad (-1 is none).
    public enum CareerID
    {
        Esports,
        IT
    }
}
