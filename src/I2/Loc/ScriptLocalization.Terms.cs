/*
 * Gives typed access to localization terms. Each nested class stands for one term category, and
 * each property passes the fixed key "Category/Name" to Get, which asks LocalizationManager for
 * the text in the current language. Nothing is cached, so reading a property again after a
 * language change returns the new text.
 */
namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		// A term with no text in the current language gives an empty string.
		public static string Get(string _term)
		{
			// Every property below ends here, so a change to the lookup affects all of them at
			// once.
			return LocalizationManager.GetTranslation(_term);
		}

		/// <summary>
		/// The key is a string literal, so renaming a property leaves its key unchanged; both must
		/// be kept matched to the term table by hand. For example, AddPrograms.INSTALLING reads
		/// "AddPrograms/INSTALLING".
		/// </summary>
		public static class AddPrograms
		{
			public static string ALL_INSTALLED { get { return ScriptLocalization.Get("AddPrograms/ALL_INSTALLED"); } }
			public static string INSERT_USB { get { return ScriptLocalization.Get("AddPrograms/INSERT_USB"); } }
			public static string INSTALLING { get { return ScriptLocalization.Get("AddPrograms/INSTALLING"); } }
			public static string NO_MATCHING { get { return ScriptLocalization.Get("AddPrograms/NO_MATCHING"); } }
			public static string NONE_INSTALLED { get { return ScriptLocalization.Get("AddPrograms/NONE_INSTALLED"); } }
			public static string REMOVING { get { return ScriptLocalization.Get("AddPrograms/REMOVING"); } }
		}

		/// <summary>
		/// Inside ScriptLocalization, a bare Calendar names this class rather than
		/// System.Globalization.Calendar.
		/// </summary>
		public static class Calendar
		{
			public static string LOCALE { get { return ScriptLocalization.Get("Calendar/LOCALE"); } }
		}

		/// <summary>
		/// Each of the three NEW_LEVEL_BODY terms is a separate key looked up on its own.
		/// </summary>
		public static class Email
		{
			public static string ACCEPT { get { return ScriptLocalization.Get("Email/ACCEPT"); } }
			public static string BUDGET { get { return ScriptLocalization.Get("Email/BUDGET"); } }
			public static string CANT_ACCEPT { get { return ScriptLocalization.Get("Email/CANT_ACCEPT"); } }
			public static string COLLECT { get { return ScriptLocalization.Get("Email/COLLECT"); } }
			public static string DISCARD { get { return ScriptLocalization.Get("Email/DISCARD"); } }
			public static string EXPIRED { get { return ScriptLocalization.Get("Email/EXPIRED"); } }
			public static string FROM_WELLWISHER { get { return ScriptLocalization.Get("Email/FROM_WELLWISHER"); } }
			public static string GO_TO_WHITEBOARD { get { return ScriptLocalization.Get("Email/GO_TO_WHITEBOARD"); } }
			public static string GO_TO_WORKBENCH { get { return ScriptLocalization.Get("Email/GO_TO_WORKBENCH"); } }
			public static string IN_TRANSIT { get { return ScriptLocalization.Get("Email/IN_TRANSIT"); } }
			public static string LABOUR { get { return ScriptLocalization.Get("Email/LABOUR"); } }
			public static string NEW_LEVEL_BODY_1 { get { return ScriptLocalization.Get("Email/NEW_LEVEL_BODY_1"); } }
			public static string NEW_LEVEL_BODY_2 { get { return ScriptLocalization.Get("Email/NEW_LEVEL_BODY_2"); } }
			public static string NEW_LEVEL_BODY_3 { get { return ScriptLocalization.Get("Email/NEW_LEVEL_BODY_3"); } }
			public static string NEW_LEVEL_TEASER { get { return ScriptLocalization.Get("Email/NEW_LEVEL_TEASER"); } }
			public static string NO_SPACE_FOR_POST_IT { get { return ScriptLocalization.Get("Email/NO_SPACE_FOR_POST_IT"); } }
			public static string PAY { get { return ScriptLocalization.Get("Email/PAY"); } }
			public static string PICK_UP_PC { get { return ScriptLocalization.Get("Email/PICK_UP_PC"); } }
			public static string PREREQ_LEVEL { get { return ScriptLocalization.Get("Email/PREREQ_LEVEL"); } }
			public static string PREREQ_RATING { get { return ScriptLocalization.Get("Email/PREREQ_RATING"); } }
			public static string QUIT { get { return ScriptLocalization.Get("Email/QUIT"); } }
			public static string QUIT_JOB_OVER { get { return ScriptLocalization.Get("Email/QUIT_JOB_OVER"); } }
			public static string QUIT_JOB_REFUSED { get { return ScriptLocalization.Get("Email/QUIT_JOB_REFUSED"); } }
			public static string QUIT_JOB_TITLE { get { return ScriptLocalization.Get("Email/QUIT_JOB_TITLE"); } }
			public static string QUIT_JOB_UNDER { get { return ScriptLocalization.Get("Email/QUIT_JOB_UNDER"); } }
			public static string REJECT { get { return ScriptLocalization.Get("Email/REJECT"); } }
		}

		/// <summary>
		/// Property names keep the exact case of the key suffix: CoreClock reads
		/// "GPUTuner/CoreClock".
		/// </summary>
		public static class GPUTuner
		{
			public static string CoreClock { get { return ScriptLocalization.Get("GPUTuner/CoreClock"); } }
			public static string CoreVoltage { get { return ScriptLocalization.Get("GPUTuner/CoreVoltage"); } }
			public static string MemClock { get { return ScriptLocalization.Get("GPUTuner/MemClock"); } }
		}

		/// <summary>
		/// Inside ScriptLocalization, a bare Input names this class rather than UnityEngine.Input.
		/// </summary>
		public static class Input
		{
			public static string PressNew { get { return ScriptLocalization.Get("Input/PressNew"); } }
			public static string Rebind_Body { get { return ScriptLocalization.Get("Input/Rebind_Body"); } }
			public static string Rebind_Title { get { return ScriptLocalization.Get("Input/Rebind_Title"); } }
		}

		/// <summary>
		/// Underscores in names such as Cant_Use and No_Items_Fit are part of the key and must be
		/// kept.
		/// </summary>
		public static class Inventory
		{
			public static string Cant_Use { get { return ScriptLocalization.Get("Inventory/Cant_Use"); } }
			public static string ForAnotherJob { get { return ScriptLocalization.Get("Inventory/ForAnotherJob"); } }
			public static string Incompatible { get { return ScriptLocalization.Get("Inventory/Incompatible"); } }
			public static string MustDropItem { get { return ScriptLocalization.Get("Inventory/MustDropItem"); } }
			public static string No_Items { get { return ScriptLocalization.Get("Inventory/No_Items"); } }
			public static string No_Items_Fit { get { return ScriptLocalization.Get("Inventory/No_Items_Fit"); } }
			public static string No_Items_Search { get { return ScriptLocalization.Get("Inventory/No_Items_Search"); } }
			public static string NotCustomersPart { get { return ScriptLocalization.Get("Inventory/NotCustomersPart"); } }
			public static string Property_Of { get { return ScriptLocalization.Get("Inventory/Property_Of"); } }
			/// <summary>
			/// The title and body of this pair, and of SellTitle and SellBody, are separate keys,
			/// each fetched on its own.
			/// </summary>
			public static string SellAllBrokenBody { get { return ScriptLocalization.Get("Inventory/SellAllBrokenBody"); } }
			public static string SellAllBrokenTitle { get { return ScriptLocalization.Get("Inventory/SellAllBrokenTitle"); } }
			public static string SellBody { get { return ScriptLocalization.Get("Inventory/SellBody"); } }
			public static string SellTitle { get { return ScriptLocalization.Get("Inventory/SellTitle"); } }
			public static string WontFit { get { return ScriptLocalization.Get("Inventory/WontFit"); } }
		}

		/// <summary>
		/// All keys in this group are upper case after the "InWorldActions/" prefix.
		/// </summary>
		public static class InWorldActions
		{
			public static string BASH { get { return ScriptLocalization.Get("InWorldActions/BASH"); } }
			public static string BENCH_EMPTY { get { return ScriptLocalization.Get("InWorldActions/BENCH_EMPTY"); } }
			public static string BEND_PIPE { get { return ScriptLocalization.Get("InWorldActions/BEND_PIPE"); } }
			public static string BUILD_FURNITURE { get { return ScriptLocalization.Get("InWorldActions/BUILD_FURNITURE"); } }
			public static string BUTTON_CALL { get { return ScriptLocalization.Get("InWorldActions/BUTTON_CALL"); } }
			public static string BUTTON_FLOOR { get { return ScriptLocalization.Get("InWorldActions/BUTTON_FLOOR"); } }
			public static string CALENDAR { get { return ScriptLocalization.Get("InWorldActions/CALENDAR"); } }
			public static string CANT_BUILD_FURNITURE { get { return ScriptLocalization.Get("InWorldActions/CANT_BUILD_FURNITURE"); } }
			public static string CANT_ROUTE_FLEXIBLE_PIPE { get { return ScriptLocalization.Get("InWorldActions/CANT_ROUTE_FLEXIBLE_PIPE"); } }
			public static string COLLECT_MOTHERSHIP_DELIVERY { get { return ScriptLocalization.Get("InWorldActions/COLLECT_MOTHERSHIP_DELIVERY"); } }
			public static string COLLECT_MOTHERSHIP_HIDDEN_ITEM { get { return ScriptLocalization.Get("InWorldActions/COLLECT_MOTHERSHIP_HIDDEN_ITEM"); } }
			public static string DOOR { get { return ScriptLocalization.Get("InWorldActions/DOOR"); } }
			public static string DROP_TO_INTERACT { get { return ScriptLocalization.Get("InWorldActions/DROP_TO_INTERACT"); } }
			public static string FRIDGE { get { return ScriptLocalization.Get("InWorldActions/FRIDGE"); } }
			public static string GBA_ELEVATOR { get { return ScriptLocalization.Get("InWorldActions/GBA_ELEVATOR"); } }
			public static string GBA_ENTER_VR_SET { get { return ScriptLocalization.Get("InWorldActions/GBA_ENTER_VR_SET"); } }
			public static string LIFT_CALL { get { return ScriptLocalization.Get("InWorldActions/LIFT_CALL"); } }
			public static string NO_SLOTS { get { return ScriptLocalization.Get("InWorldActions/NO_SLOTS"); } }
			public static string PARKING { get { return ScriptLocalization.Get("InWorldActions/PARKING"); } }
			public static string PICK_UP_CASE { get { return ScriptLocalization.Get("InWorldActions/PICK_UP_CASE"); } }
			public static string PICK_UP_PC { get { return ScriptLocalization.Get("InWorldActions/PICK_UP_PC"); } }
			public static string PLACE_PC { get { return ScriptLocalization.Get("InWorldActions/PLACE_PC"); } }
			public static string PLACE_POST_IT { get { return ScriptLocalization.Get("InWorldActions/PLACE_POST_IT"); } }
			public static string POWER { get { return ScriptLocalization.Get("InWorldActions/POWER"); } }
			public static string PRINTER { get { return ScriptLocalization.Get("InWorldActions/PRINTER"); } }
			public static string RAZER_LOGIN { get { return ScriptLocalization.Get("InWorldActions/RAZER_LOGIN"); } }
			public static string REMOVE_BEND { get { return ScriptLocalization.Get("InWorldActions/REMOVE_BEND"); } }
			public static string SET_FLOOR { get { return ScriptLocalization.Get("InWorldActions/SET_FLOOR"); } }
			public static string START_AUCTION { get { return ScriptLocalization.Get("InWorldActions/START_AUCTION"); } }
			public static string STORE_JOB { get { return ScriptLocalization.Get("InWorldActions/STORE_JOB"); } }
			public static string SWAP_PC { get { return ScriptLocalization.Get("InWorldActions/SWAP_PC"); } }
			public static string SWITCH_OFF_PC { get { return ScriptLocalization.Get("InWorldActions/SWITCH_OFF_PC"); } }
			public static string SWITCH_ON_PC { get { return ScriptLocalization.Get("InWorldActions/SWITCH_ON_PC"); } }
			public static string TRAY { get { return ScriptLocalization.Get("InWorldActions/TRAY"); } }
			public static string USE_SLIDE { get { return ScriptLocalization.Get("InWorldActions/USE_SLIDE"); } }
			public static string WORK_ON_PC { get { return ScriptLocalization.Get("InWorldActions/WORK_ON_PC"); } }
		}

		/// <summary>
		/// Each property reads its term anew on every access.
		/// </summary>
		public static class JobStatus
		{
			public static string BudgetOver { get { return ScriptLocalization.Get("JobStatus/BudgetOver"); } }
			public static string BudgetRemaining { get { return ScriptLocalization.Get("JobStatus/BudgetRemaining"); } }
			public static string ObjectiveTab { get { return ScriptLocalization.Get("JobStatus/ObjectiveTab"); } }
			public static string PartTab { get { return ScriptLocalization.Get("JobStatus/PartTab"); } }
			public static string ResaleValue { get { return ScriptLocalization.Get("JobStatus/ResaleValue"); } }
			public static string RetailValue { get { return ScriptLocalization.Get("JobStatus/RetailValue"); } }
		}

		/// <summary>
		/// Inside ScriptLocalization, a bare Menu names this class.
		/// </summary>
		public static class Menu
		{
			public static string AutoSave { get { return ScriptLocalization.Get("Menu/AutoSave"); } }
			public static string Copyright { get { return ScriptLocalization.Get("Menu/Copyright"); } }
			public static string DeleteSave { get { return ScriptLocalization.Get("Menu/DeleteSave"); } }
			public static string DiscardChangesBody { get { return ScriptLocalization.Get("Menu/DiscardChangesBody"); } }
			public static string DiscardChangesTitle { get { return ScriptLocalization.Get("Menu/DiscardChangesTitle"); } }
			public static string FreeBuild { get { return ScriptLocalization.Get("Menu/FreeBuild"); } }
			public static string Hard { get { return ScriptLocalization.Get("Menu/Hard"); } }
			public static string HardModeWarning { get { return ScriptLocalization.Get("Menu/HardModeWarning"); } }
			public static string LoadErrorBody { get { return ScriptLocalization.Get("Menu/LoadErrorBody"); } }
			public static string LoadErrorTitle { get { return ScriptLocalization.Get("Menu/LoadErrorTitle"); } }
			public static string LoadSavedGame { get { return ScriptLocalization.Get("Menu/LoadSavedGame"); } }
			public static string NewFreeBuildWarning { get { return ScriptLocalization.Get("Menu/NewFreeBuildWarning"); } }
			public static string NewGameWarning { get { return ScriptLocalization.Get("Menu/NewGameWarning"); } }
			public static string SaveGame { get { return ScriptLocalization.Get("Menu/SaveGame"); } }
		}

		public static class MusicPlayerApp
		{
			public static string SOUNDTRACK_NAME { get { return ScriptLocalization.Get("MusicPlayerApp/SOUNDTRACK_NAME"); } }
		}

		/// <summary>
		/// TODAY, TOMORROW and N_DAYS are three distinct keys; choosing among them is left to the
		/// caller.
		/// </summary>
		public static class Objectives
		{
			public static string MISSED_DEADLINE { get { return ScriptLocalization.Get("Objectives/MISSED_DEADLINE"); } }
			public static string N_DAYS { get { return ScriptLocalization.Get("Objectives/N_DAYS"); } }
			public static string TODAY { get { return ScriptLocalization.Get("Objectives/TODAY"); } }
			public static string TOMORROW { get { return ScriptLocalization.Get("Objectives/TOMORROW"); } }
			public static string WITH_COLOUR { get { return ScriptLocalization.Get("Objectives/WITH_COLOUR"); } }
		}

		public static class OptionsMenu
		{
			public static string FreebuildOptions { get { return ScriptLocalization.Get("OptionsMenu/FreebuildOptions"); } }
			public static string ResetWorkshop { get { return ScriptLocalization.Get("OptionsMenu/ResetWorkshop"); } }
			public static string ResetWorkshopWarning { get { return ScriptLocalization.Get("OptionsMenu/ResetWorkshopWarning"); } }
			public static string ToolOptions { get { return ScriptLocalization.Get("OptionsMenu/ToolOptions"); } }
		}

		public static class PartTypes
		{
			public static string Thermal_Paste_Function { get { return ScriptLocalization.Get("PartTypes/Thermal_Paste_Function"); } }
			public static string Vacuum_Function { get { return ScriptLocalization.Get("PartTypes/Vacuum_Function"); } }
		}

		/// <summary>
		/// Current and final bid texts are separate terms, each read on its own.
		/// </summary>
		public static class PCBayApp
		{
			public static string AuctionFinished { get { return ScriptLocalization.Get("PCBayApp/AuctionFinished"); } }
			public static string Collect { get { return ScriptLocalization.Get("PCBayApp/Collect"); } }
			public static string CurrentBid { get { return ScriptLocalization.Get("PCBayApp/CurrentBid"); } }
			public static string CurrentNumberBids { get { return ScriptLocalization.Get("PCBayApp/CurrentNumberBids"); } }
			public static string FinalBid { get { return ScriptLocalization.Get("PCBayApp/FinalBid"); } }
			public static string FinalNumberBids { get { return ScriptLocalization.Get("PCBayApp/FinalNumberBids"); } }
			public static string Offer { get { return ScriptLocalization.Get("PCBayApp/Offer"); } }
			public static string RemainingDays { get { return ScriptLocalization.Get("PCBayApp/RemainingDays"); } }
			public static string Remove { get { return ScriptLocalization.Get("PCBayApp/Remove"); } }
		}

		/// <summary>
		/// Keys in this group are upper case after the "PCStatus/" prefix.
		/// </summary>
		public static class PCStatus
		{
			public static string ADD_CASE { get { return ScriptLocalization.Get("PCStatus/ADD_CASE"); } }
			public static string COLLECT_FROM_EMAIL { get { return ScriptLocalization.Get("PCStatus/COLLECT_FROM_EMAIL"); } }
			public static string NOT_PLUGGED_IN { get { return ScriptLocalization.Get("PCStatus/NOT_PLUGGED_IN"); } }
			public static string PC_STATUS { get { return ScriptLocalization.Get("PCStatus/PC_STATUS"); } }
		}

		/// <summary>
		/// The class name is the key's prefix: this property reads "ShopProp/Frequency_Unit".
		/// </summary>
		public static class ShopProp
		{
			public static string Frequency_Unit { get { return ScriptLocalization.Get("ShopProp/Frequency_Unit"); } }
		}

		/// <summary>
		/// The popup text and its title are separate keys.
		/// </summary>
		public static class Tutorial
		{
			public static string RAZER_LOGIN_POPUP { get { return ScriptLocalization.Get("Tutorial/RAZER_LOGIN_POPUP"); } }
			public static string RAZER_LOGIN_POPUP_TITLE { get { return ScriptLocalization.Get("Tutorial/RAZER_LOGIN_POPUP_TITLE"); } }
		}
	}
}
