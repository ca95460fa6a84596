using System;
using UnityEngine;

// One physical part. Its identity (m_uid) is kept by copies and saves, so the same part compares
// equal in a cloned or reloaded ComputerSave.
[Serializable]
public class PartInstance
{
    private string m_id;
    private Guid m_uid = Guid.NewGuid();
    private bool m_new;
    private bool m_broken;
    private float m_filth;
    private int m_jobId;
    private bool m_flipped;
    private string m_decorationId;
    // 0 (worst chip) to 100 (best chip).
    private int m_siliconLottery = UnityEngine.Random.Range(0, 101);
    // Set when a PC is saved from the bench: the part is cabled up / piped into its loop.
    public bool m_connected = true;
    public bool m_onLoop = true;
    // Stands for a slot covered by a part in a neighbouring slot.
    public bool m_isProxy;
    // The drive's contents; null for a blank drive.
    public ComputerSoftware m_software;
    [NonSerialized] private PartDesc m_desc;

    public PartInstance NextPartInstanceInCombo { get; set; }
    // The part's slots still have their default parts to spawn.
    public bool AutoInstantiatePartsPending { get; set; } = true;

    public PartInstance(string _id)
    {
        m_id = _id;
    }

    public PartDesc GetPart() => m_desc ??= PartsDatabase.GetDesc(m_id);
    public string GetPartId() => m_id;

    public bool IsNew() => m_new;
    public void SetNew() => m_new = true;
    public bool IsBroken() => m_broken;
    public void SetBroken() => m_broken = true;
    public float GetFilth() => m_filth;
    public void SetFilth(float _filth) => m_filth = Mathf.Clamp01(_filth);
    // Working in the PC: not broken and connected.
    public bool IsActive() => !m_broken && m_connected;
    public bool IsConnected() => m_connected;
    public bool IsOnLoop() => m_onLoop;
    public bool IsProxy() => m_isProxy;
    public bool IsFlipped() => m_flipped;
    public void SetFlipped(bool _flipped) => m_flipped = _flipped;
    public string GetDecorationId() => m_decorationId;
    public void SetDecorationId(string _id) => m_decorationId = _id;
    public int GetSiliconLottery() => m_siliconLottery;

    public int GetJobId() => m_jobId;
    public void LockToJob(int _jobId) => m_jobId = _jobId;
    public void UnlockJob() => m_jobId = 0;

    // Parts of a job, loose case panels and one-off purchases cannot be sold.
    public bool CanSell() => m_jobId == 0 && GetPart().m_subPart == null && !GetPart().IsOneTimePurchase();
    public int GetNewValue() => GetPart().m_price;
    // New parts sell for three quarters of the price, used ones for half, broken ones for a tenth.
    public int GetResaleValue() => Mathf.FloorToInt(GetNewValue() * (m_broken ? 0.1f : m_new ? 0.75f : 0.5f));
    // What the part costs a job: new parts at full price, used ones at their resale value.
    public int GetBudgetValue() => m_new ? GetNewValue() : GetResaleValue();

    // The highest voltage the chip takes: the overclocking ceiling, less up to 5% for a poor chip.
    public float GetMaxVoltage()
    {
        float max = GetPart().m_type == PartDesc.Type.RAM ? OverclockConstants.s_memoryvmax : OverclockConstants.s_cpuvmax;
        return max * (0.95f + 0.0005f * m_siliconLottery);
    }

    public override bool Equals(object _other) => _other is PartInstance other && other.m_uid == m_uid;
    public override int GetHashCode() => m_uid.GetHashCode();
}
