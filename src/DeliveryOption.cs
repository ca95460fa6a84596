using System;

// A way to have an order delivered: its name, its cost and how many working days it takes.
[Serializable]
public class DeliveryOption
{
    public string m_name;
    public int m_cost;
    public int m_minWorkingDays;
    public int m_maxWorkingDays;
}
