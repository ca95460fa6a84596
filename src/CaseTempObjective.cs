/*
 * Sets a maximum case temperature under load; for random jobs the limit becomes the finish build's
 * case load temperature, rounded up, and a save passes only after an OCCT run at or below it.
 */
using System;
using UnityEngine;

[Serializable]
public class CaseTempObjective : Objective
{
    private float m_temp;

    public CaseTempObjective(ObjectiveDesc desc, Job forJob) : base(desc)
    {
        m_temp = desc.GetTarget()
          ;
    }

    public override void ConditionRandomComputer(Job job, ComputerSave start, ComputerSave finish)
    {
        // we always have to validate at least one case in this situation
        m_temp = Mathf.Ceil(finish.GetCaseLoadTemp());
    }

    public override string GetTagContents(Job job)
    {
        return ((int)m_temp).ToCelsius();
    }

    public override bool TestSatisifiedBy(Job job, ComputerSave save)
    {
        return save.m_status.ranOCCT && save.GetCaseLoadTemp() <= m_temp;
    }
}
