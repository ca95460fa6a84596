/*
 * Serializable record holding an id, a saved computer, and three integer values.
 */
using System;
using UnityEngine;

[Serializable]
public class Offer
{
    public string m_id;

    public int m_cost;

    public int m_rrp;

    public int m_delivery;

    public ComputerSave m_computer;
}
