/*
 * Base class for game states: subclasses must supply Tick and GetState, and every other hook
 * defaults to a no-op or a fixed answer. Being overlaid by another state runs the exit hook by
 * default.
 */
using PCBS;

public abstract class State
{
	public abstract void Tick();
    public abstract GameState GetState();

    /// <summary>
    /// Field initializers run before a subclass constructor body, so constructors such as
    /// SwapPeripheralState's can already use ctrl.
    /// </summary>
    protected GameController ctrl = GameController.Get();

    public virtual void LateTick()
    {
        // nop
    }

    public virtual void OnStateEnter()
    {
        // nop
    }

	public virtual void OnStateExit()
	{
        // nop
	}

    public virtual void OnStateOverlayed()
    {
        OnStateExit();
    }

    public virtual void OnStateDestroy()
    {
        // nop
    }

    public virtual bool ShowExitButton()
    {
        return true;
    }

	public virtual bool HandleExit()
	{
        return false;
	}

    public virtual void BlockInput(bool block)
    {
        // nop
    }
    
    public virtual void HideUI(bool hide)
    {
        // nop
    }

    public virtual bool IsOverlayState()
    {
        return false;
    }
}
