/*
 * Ties a day-end callback to a component's lifetime: OnEnd subscribes it and attaches a monitor
 * whose OnDestroy unsubscribes it.
 */
using System;
using UnityEngine;

public class DayMonitor : MonoBehaviour
{
    public static void OnEnd(Component forComponent, Action action)
    {
        DayMonitor monitor = forComponent.gameObject.AddComponent<DayMonitor>();
        monitor.m_action = action;
        CareerStatus.s_onDayEnd += action;
    }

    void OnDestroy()
    {
        CareerStatus.s_onDayEnd -= m_action;
    }

    Action m_action;
}
