public enum TikkITCardPopupState
{
    Hidden,
    CardPopup,
    DiscardConfirmationPopup
}
