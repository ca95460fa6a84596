/*
 * Shows one inventory part as a row with its name, icon, spec, condition, fit with the case being
 * worked on, job owner and resale price, plus install, sell and auction actions. Init builds the
 * tooltip and the blocking flags that InstallButtonClicked checks, and Start wires the install and
 * sell buttons. Pointer enter and exit toggle the highlight, the tooltip and, with a joystick,
 * button prompt icons. While those icons exist, Update maps the power and secondary-action inputs
 * onto the auction and sell actions. Selling and auctioning rebuild the parent Inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class ItemDisplay : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
	public Text title;
    public Image image;
    public Text details;
	public Text m_priceText;
	public ShopCategoryIcon m_shopCategoryIcon;
	public GameObject m_selectionHighlight;
	private string m_tooltip;

	public AuctionStatus m_auctionStatusPrefab;
	public AuctionStatus m_auctionStatus;

	bool m_isIncompatible;

    public GameObject broken;
    public GameObject used;
    public Text incompatible;

    public GameObject ownedBy;
    public Text ownedByText;
    public Button installBtn;
	public Button m_sellButton;
	public Button m_pcBayButton;
	bool m_noComputer;
	bool m_noPeripheralSlot;

	bool m_focused;

	PartInstance item;
	GameController ctrl;

	GameObject m_moreInfoIcon;
	GameObject m_sellIcon;

	public void Init( PartInstance item, Case forCase, bool anyJobParts, PeripheralSlot forPeripheralSlot ) {
		ctrl = GameController.Get();
		m_selectionHighlight.SetActive(false);

		PartDesc part = item.GetPart();

        title.text = part.m_uiName;
        image.sprite = PartsDatabase.GetProductIcon(part);
        details.text = part.m_uiLongSpec;
        this.item = item;
		m_shopCategoryIcon.SetCategory(part.m_shopCategory);

        broken.SetActive(item.IsBroken());
        // Marked as used only when the part is not new and belongs to no job (job id 0); customer
        // parts show their owner instead.
        used.SetActive(!item.IsNew() && item.GetJobId() == 0);

        var reason = string.Empty;
		// With no case, or a case whose m_computer is null, the part counts as compatible and
		// reason stays empty.
		ComputerSave save = forCase ? forCase.m_computer : null;
		Compatibility compatible = (save != null) ? forCase.GetCompatiblity(item.GetPart(), ref reason) : Compatibility.COMPATIBLE;

		m_tooltip = reason;

		// A case part that CanSwitchCase rejects gets this message in place of any compatibility
		// reason.
		if( item.GetPart().m_type == PartDesc.Type.CASE && !CanSwitchCase() ) {
			m_tooltip = I2.Loc.ScriptLocalization.Inventory.MustDropItem;
		}
		m_isIncompatible = compatible != Compatibility.COMPATIBLE;
		incompatible.gameObject.SetActive(m_isIncompatible);

		// Only these two outcomes set the label text; when the part is compatible the label is
		// hidden.
		switch( compatible ) {
			case Compatibility.INCOMPATIBLE:
				incompatible.text = I2.Loc.ScriptLocalization.Inventory.Incompatible;
			break;
			case Compatibility.WONT_FIT:
				incompatible.text = I2.Loc.ScriptLocalization.Inventory.WontFit;
			break;
		}

		bool doNotInstall = false;

		Job job = (item.GetJobId() != 0) ? CareerStatus.Get().GetJob(item.GetJobId()) : null;

		ownedBy.SetActive(job != null);
		if( job != null ) {
			ownedByText.text = string.Format(I2.Loc.ScriptLocalization.Inventory.Property_Of, job.GetFrom());
		}

		// is this case enabled for a job
		if( save != null && save.m_status.jobID != 0 ) {
			if( job != null ) {
				// check job id matches
				doNotInstall = (item.GetJobId() != save.m_status.jobID );
				// A customer part whose job differs from the case's job gets a red owner line, and
				// its message is added to the tooltip. For example, reason "X" becomes "X", a
				// newline, then the ForAnotherJob text; an empty reason gets no leading newline.
				if( doNotInstall ) {
					ownedByText.color = Color.red;
					m_tooltip = m_tooltip + ( ( m_tooltip.Length > 0 ) ? "\n" : string.Empty ) + string.Format(I2.Loc.ScriptLocalization.Inventory.ForAnotherJob, job.GetFrom());
					m_isIncompatible = true;
				}
			} else if( anyJobParts ) {
				// The player's own part in a job's case is flagged only when the list holds any
				// job parts at all (anyJobParts).
				m_tooltip = m_tooltip + ( ( m_tooltip.Length > 0 ) ? "\n" : string.Empty ) + string.Format(I2.Loc.ScriptLocalization.Inventory.NotCustomersPart);
				m_isIncompatible = true;
			}
		}

		if( item.GetPart().m_type == PartDesc.Type.TOOL_UPGRADE ) {
			// Tool upgrades overwrite the whole tooltip rather than appending to it.
			m_tooltip = I2.Loc.ScriptLocalization.Inventory.Cant_Use;
			m_isIncompatible = true;
		}

		m_noComputer = ( save == null );
		// True when there is no target peripheral slot or when the part's type is not in
		// PartDesc.s_peripheralTypes.
		m_noPeripheralSlot = ( forPeripheralSlot == null || !Array.Exists( PartDesc.s_peripheralTypes, t  => { return t == item.GetPart().m_type; } ) );

		m_auctionStatus = null;
		// In free build the sell, auction and price controls are hidden and m_auctionStatus stays
		// null.
		if( ctrl.m_gameMode == GameMode.FREEBUILD ) {
			m_sellButton.gameObject.SetActive(false);
			m_pcBayButton.gameObject.SetActive(false);
			m_priceText.gameObject.SetActive(false);
		}
		else {
			// Check if part is currently on auction
			Auction existingAuction = CareerStatus.Get().GetAuction(item);
			// A sellable part already on auction gets an AuctionStatus instance tied to the PC bay
			// button, instead of the Offer label and click listener.
			if (existingAuction != null && item.CanSell()) {
				m_auctionStatus = m_auctionStatusPrefab.Instantiate(existingAuction, m_pcBayButton, transform);
			}
			else {
				m_pcBayButton.GetComponentInChildren<Text>().text = I2.Loc.ScriptLocalization.PCBayApp.Offer;
				m_pcBayButton.onClick.AddListener(() => PCBayButtonClicked());
			}

			m_pcBayButton.gameObject.SetActive(item.CanSell());
			// Direct selling is withheld while an auction exists, but the PC bay button still
			// shows for sellable parts.
			m_sellButton.gameObject.SetActive(item.CanSell() && existingAuction == null);
			m_priceText.gameObject.SetActive(item.CanSell());
			m_priceText.text = item.GetResaleValue().ToCash();

			// Locked PCBay
			if (!CareerStatus.Get().UnlockedPCBay()) {
				// The PC bay button stays hidden until PCBay is unlocked, overriding the
				// visibility set above.
				m_pcBayButton.gameObject.SetActive(false);
			}
		}
	}

	void Start() {
		installBtn.onClick.AddListener( ()=> { InstallButtonClicked(); } );
		m_sellButton.onClick.AddListener( ()=> SellButtonClicked() );
	}

	void Update() {
		if ( m_focused ) {

			// The prompt icons are created only while the row is hovered in joystick mode with the
			// button active, so these shortcuts do nothing in other cases.
			if (m_moreInfoIcon && PCBSInput.m_power.IsDown()) {
				if (m_auctionStatus == null) {
					PCBayButtonClicked();
				}
				else {
					m_auctionStatus.OnAction();
				}
			}

			if (m_sellIcon && PCBSInput.m_secondaryAction.IsDown()) {
				SellButtonClicked();
			}

		}
	}

	/// <summary>
	/// When picking up is allowed this returns true. Otherwise a case can be swapped only if the
	/// carried case is empty, and carrying no case returns false.
	/// </summary>
	bool CanSwitchCase() {
		WorkshopController ctrl = WorkshopController.Get();
		if( !ctrl.CanPickUp() ) {
			Case curCase = ctrl.GetCarriedCase();
			if( !curCase ) {
				return false;
			}
			return curCase.m_computer.IsEmptyCase();
		}
		return true;
	}

	/// <summary>
	/// Case parts replace the carried case and leave the state at once. Other parts are returned
	/// through GameController.selectedItem before going back to the previous state.
	/// </summary>
	void InstallButtonClicked() {
		WorkshopController ctrl = WorkshopController.Get();

		if( item.GetPart().m_type == PartDesc.Type.CASE ) {

			if( !CanSwitchCase() ) {
				return;
			}

			Case curCase = ctrl.GetCarriedCase();
			if( curCase ) {
				// DestroyImmediate removes the carried case within this call, before the stored
				// case is picked up.
				GameObject.DestroyImmediate(curCase.gameObject);
			}

			// remove case
			ComputerSave save = new ComputerSave();
			save.caseID = new PartInstance(item.GetPartId());
			ctrl.slsys.PickupComputerFromStorage(save);
			GameController.Get().GoToPreviousState();
			return;
		}

		// Install is refused only when one of these blockers holds and the part also has no
		// peripheral slot; a part that has one is still handed back.
		if( m_isIncompatible || m_noComputer || m_auctionStatus != null ) {
			if( m_noPeripheralSlot ) {
				return;
			}
		}

		this.ctrl.selectedItem = this.item;
		this.ctrl.GoToPreviousState();
	}

	void SellButtonClicked() {
		// Get inventory
		Inventory inv = GetComponentInParent<Inventory>();

		// Broken parts are sold straight away; others first need confirmation in a message box
		// showing the name and resale value.
		if( item.IsBroken() ) {
			SellItem( inv, item );
		}
		else {
			MessageBox.Show( string.Format( I2.Loc.ScriptLocalization.Inventory.SellTitle, item.GetPart().m_uiName), string.Format( I2.Loc.ScriptLocalization.Inventory.SellBody, item.GetPart().m_uiName, item.GetResaleValue().ToCash() ), ()=> { SellItem( inv, item ); } );
		}
	}

	void SellItem( Inventory inv, PartInstance item ) {
		CareerStatus.Get().AddCash(item.GetResaleValue());
		inv.RemoveItemFromInventory(item);
		inv.ConstructInventory(true);
		SoundPlayer.Get().Play2DSound(SoundPlayer.Get().m_sellItemSound);

		// Clears the tooltip that OnPointerEnter registered for this display.
		ToolTips.Clear(this);
	}

	void PCBayButtonClicked()
	{
		CareerStatus.Get().StartAuction(item);
		Inventory inv = GetComponentInParent<Inventory>();
		// Rebuilds the inventory so it reflects the auction just started.
		inv.ConstructInventory(false);
	}

	public void OnPointerEnter(PointerEventData eventData) {
		// An empty tooltip registers nothing, so rows with no reason show no tooltip.
		if( !string.IsNullOrEmpty( m_tooltip ) ) {
			ToolTips.Set(m_tooltip, this);
		}
		if (PCBSInput.m_inputMode == PCBSInput.Mode.JOYSTICK) {
			InputIcon icon = CommonUI.inputIcon;
			if (m_pcBayButton.IsActive()) {
				m_moreInfoIcon = icon.Align(icon.CreateForCurrent(PCBSInput.m_power, m_pcBayButton.transform, 0.33f), 0f);
			}
			if (m_sellButton.IsActive()) {
				m_sellIcon = icon.Align(icon.CreateForCurrent(PCBSInput.m_secondaryAction, m_sellButton.transform, 0.33f), 0f);
			}
		}
		m_selectionHighlight.SetActive(true);
		m_focused = true;
	}

	public void OnPointerExit(PointerEventData eventData) {
		ToolTips.Clear(this);
		// The prompt icons are destroyed on exit; Unity's null check then reports them as missing,
		// which turns off Update's shortcuts.
		if (m_moreInfoIcon) {
			Destroy(m_moreInfoIcon.gameObject);
		}
		if (m_sellIcon) {
			Destroy(m_sellIcon.gameObject);
		}
		m_selectionHighlight.SetActive(false);
		m_focused = false;
	}
}
