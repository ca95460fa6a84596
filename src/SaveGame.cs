/*
 * Plain serializable data with no behaviour. Its collections start empty rather than null, so a
 * fresh save holds empty lists and an empty dictionary.
 */
using System;
using System.Collections.Generic;
using PCBS;

// The workshop's state after the header: PCs, peripherals per workshop id, post-its, furniture,
// the player and the career state.
[Serializable]
public class SaveGame
{
    public CareerStatus.State careerState;
    public List<ComputerSave> computersOnBenches = new List<ComputerSave>();
    public List<bool> computersPoweredOn = new List<bool>();
    public List<ComputerSave> computersInStorage = new List<ComputerSave>();
    public Dictionary<int, PerifSaveData[]> perifsOnBenches = new Dictionary<int, PerifSaveData[]>();
    public List<int> postItsOnBoard = new List<int>();
    public List<bool> builtFurniture = new List<bool>();
    public ComputerSave carryingComputer;
    public int carryingPostIt;
    /// <summary>
    /// Position is stored as three separate floats, and rotation only as X and Y, with no Z.
    /// </summary>
    public float posX;
    public float posY;
    public float posZ;
    public float rotX;
    public float rotY;
    public DecorationID m_activeDecoration;
    public List<string> m_notes = new List<string>();
    public SaveGameFlags m_flags;
    /// <summary>
    /// Starts at -1 rather than the int default of 0.
    /// </summary>
    public int m_videoWallWallpaper = -1;
}
