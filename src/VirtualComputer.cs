using UnityEngine;
using UnityEngine.UI;

// The PC on a workstation's monitor: follows the case's power, shows the boot screen (or why it will not start),
// then runs the OS on the computer that sits in the workstation's bench slot. The setup key pressed while it boots
// shows its firmware settings instead, until they are left.
public class VirtualComputer : MonoBehaviour
{
    public OS m_os;
    public GameObject m_offScreen;
    public GameObject m_bootScreen;
    public Text m_bootText;
    public BiosScreen m_bios;
    public float m_bootTime = 3f;

    private enum Power { OFF, BOOTING, FAILED, BIOS, OS }

    private Power m_power;
    private float m_bootTimer;
    // Set when the OS shut down while the case still has power: the PC stays off until the power is cycled.
    private bool m_waitForPowerOff;
    private ComputerSim m_sim;

    private void Start()
    {
        Show();
    }

    private Case GetCase()
    {
        WorkStation station = GetComponentInParent<WorkStation>();
        return station && station.m_slot ? station.m_slot.GetCaseInSlot() : null;
    }

    // The bench slot's up-to-date save of its case, carrying the slot's career status (boot and benchmark results).
    public ComputerSave GetComputer()
    {
        WorkStation station = GetComponentInParent<WorkStation>();
        return station && station.m_slot ? station.m_slot.GetComputer() : null;
    }

    // The sim of the case in the slot; once the case has left it (carried away running), the one the OS ran on, so its
    // windows still close and free their memory as it shuts down.
    public ComputerSim GetComputerSim()
    {
        Case caseC = GetCase();
        if (caseC)
        {
            m_sim = caseC.GetComponentInChildren<ComputerSim>();
        }
        return m_sim;
    }

    public bool InOS()
    {
        return m_power == Power.OS;
    }

    public void OnGainFocus()
    {
        if (InOS())
        {
            m_os.OnGainFocus();
        }
    }

    public void JumpStraightToOS(bool _playStartUpSounds)
    {
        if (InOS())
        {
            return;
        }
        m_waitForPowerOff = false;
        m_power = Power.OS;
        Show();
        m_os.OnStartup(GetComputer(), _playStartUpSounds);
    }

    public void Shutdown(bool _fromOS)
    {
        if (InOS())
        {
            m_os.OnShutdown();
            SoundPlayer player = SoundPlayer.Get();
            if (_fromOS && player)
            {
                player.PlaySoundAtSource(player.m_osShutdownSound, transform);
            }
        }
        Case caseC = GetCase();
        m_waitForPowerOff = _fromOS && caseC && caseC.IsRunning();
        m_power = Power.OFF;
        Show();
    }

    public void Restart()
    {
        Shutdown(false);
        m_waitForPowerOff = false;
        StartBoot();
    }

    private void StartBoot()
    {
        m_power = Power.BOOTING;
        m_bootTimer = m_bootTime;
        if (m_bootText)
        {
            m_bootText.text = "Bios/PRESS_SETUP_KEY".Localized();
        }
        Show();
    }

    // The setup key, while the PC boots.
    public void EnterBios()
    {
        if (m_power == Power.BOOTING && m_bios)
        {
            m_power = Power.BIOS;
            Show();
            m_bios.Open(GetComputer());
        }
    }

    // Leaving the firmware settings: the boot goes on with them.
    public void LeaveBios()
    {
        if (m_power == Power.BIOS)
        {
            m_power = Power.BOOTING;
            m_bootTimer = 0f;
            Show();
        }
    }

    private void Update()
    {
        Case caseC = GetCase();
        if (!caseC || !caseC.IsRunning())
        {
            m_waitForPowerOff = false;
            if (m_power != Power.OFF)
            {
                Shutdown(false);
            }
            return;
        }
        if (m_power == Power.OFF && !m_waitForPowerOff)
        {
            StartBoot();
        }
        if (m_power != Power.BOOTING)
        {
            return;
        }
        m_bootTimer -= Time.deltaTime;
        if (m_bootTimer > 0f)
        {
            return;
        }
        ComputerSave save = GetComputer();
        string reason = null;
        if (save != null && save.CheckStatus(out reason))
        {
            if (save.m_software == null)
            {
                // A boot drive with nothing on it (new, or wiped by a reformat) gets a clean OS as the PC boots.
                save.m_software = new ComputerSoftware();
            }
            // The OS finds the lights of the parts installed now.
            save.m_software.m_LEDConfig = LEDDriverConfig.CreateForComputer(save);
            m_power = Power.OS;
            Show();
            m_os.OnStartup(save);
        }
        else
        {
            m_power = Power.FAILED;
            if (m_bootText)
            {
                m_bootText.text = reason;
            }
            Show();
        }
    }

    private void Show()
    {
        m_os.gameObject.SetActive(m_power == Power.OS);
        if (m_offScreen)
        {
            m_offScreen.SetActive(m_power == Power.OFF);
        }
        if (m_bootScreen)
        {
            m_bootScreen.SetActive(m_power == Power.BOOTING || m_power == Power.FAILED);
        }
        if (m_bios)
        {
            m_bios.gameObject.SetActive(m_power == Power.BIOS);
        }
    }
}
