/*
 * Exposes localized text terms as read-only static string properties, grouped into nested classes
 * by category, so callers write ScriptLocalization.WorkingOnPC.INSTALL rather than a raw key. Each
 * getter passes a fixed "Category/Term" key to ScriptLocalization.Get and returns its result.
 * Nothing is cached, so every read performs a fresh lookup instead of reusing an earlier string.
 * The prefix of each key matches the nested class that holds it, and the part after the slash
 * matches the property name letter for letter, including case.
 */
namespace I2.Loc
{
	public static partial class ScriptLocalization
	{
		public static partial class UI
		{
			/// <summary>
			/// Terms under the UI/ prefix. The property name is only a handle for callers, and the
			/// string literal is what Get looks up. Renaming a property leaves the lookup
			/// unchanged, while editing the literal points the property at a different term.
			/// </summary>
			public static string MOTHERSHIP_BACK { get { return ScriptLocalization.Get("UI/MOTHERSHIP_BACK"); } }
			public static string MOTHERSHIP_BUY_NOW { get { return ScriptLocalization.Get("UI/MOTHERSHIP_BUY_NOW"); } }
			public static string MOTHERSHIP_CATEGORY_ALL_ITEMS { get { return ScriptLocalization.Get("UI/MOTHERSHIP_CATEGORY_ALL_ITEMS"); } }
			public static string MOTHERSHIP_FILTER_ALL { get { return ScriptLocalization.Get("UI/MOTHERSHIP_FILTER_ALL"); } }
			public static string MOTHERSHIP_FILTER_ITEMS { get { return ScriptLocalization.Get("UI/MOTHERSHIP_FILTER_ITEMS"); } }
			/// <summary>
			/// The key is matched exactly as written, so changing the spelling of RECIEVED in the
			/// literal alone would point this property at a term with another name.
			/// </summary>
			public static string MOTHERSHIP_ORDER_RECIEVED_3_5_DAYS { get { return ScriptLocalization.Get("UI/MOTHERSHIP_ORDER_RECIEVED_3_5_DAYS"); } }
			public static string MOTHERSHIP_ORDER_RECIEVED_NEXT_DAY { get { return ScriptLocalization.Get("UI/MOTHERSHIP_ORDER_RECIEVED_NEXT_DAY"); } }
			public static string MOTHERSHIP_ORDER_RECIEVED_SAME_DAY { get { return ScriptLocalization.Get("UI/MOTHERSHIP_ORDER_RECIEVED_SAME_DAY"); } }
			public static string MOTHERSHIP_SHOPPING_CART_TITLE { get { return ScriptLocalization.Get("UI/MOTHERSHIP_SHOPPING_CART_TITLE"); } }
			/// <summary>
			/// TICKIT_ terms share this class with the MOTHERSHIP_, UI_INVOICE_ and UNCLETIMS_
			/// groups. Grouping here follows the key prefix only, so the class boundary means
			/// nothing further to the lookup.
			/// </summary>
			public static string TICKIT_BACKLOG { get { return ScriptLocalization.Get("UI/TICKIT_BACKLOG"); } }
			public static string TICKIT_BLOCKED { get { return ScriptLocalization.Get("UI/TICKIT_BLOCKED"); } }
			public static string TICKIT_COMPLETED { get { return ScriptLocalization.Get("UI/TICKIT_COMPLETED"); } }
			public static string TICKIT_IN_PROGRESS { get { return ScriptLocalization.Get("UI/TICKIT_IN_PROGRESS"); } }
			public static string TICKIT_THIS_WEEKS_TASKS { get { return ScriptLocalization.Get("UI/TICKIT_THIS_WEEKS_TASKS"); } }
			/// <summary>
			/// The UI_ segment appears twice in the key, giving UI/UI_INVOICE_PAY, because the term
			/// itself starts with UI_. Both segments must stay for the lookup to match.
			/// </summary>
			public static string UI_INVOICE_FEEDBACK { get { return ScriptLocalization.Get("UI/UI_INVOICE_FEEDBACK"); } }
			public static string UI_INVOICE_PART_COST { get { return ScriptLocalization.Get("UI/UI_INVOICE_PART_COST"); } }
			public static string UI_INVOICE_PAY { get { return ScriptLocalization.Get("UI/UI_INVOICE_PAY"); } }
			public static string UI_INVOICE_PROFIT { get { return ScriptLocalization.Get("UI/UI_INVOICE_PROFIT"); } }
			public static string UI_INVOICE_STAFF_SATISFACTION { get { return ScriptLocalization.Get("UI/UI_INVOICE_STAFF_SATISFACTION"); } }
			public static string UNCLETIMS_BASKET_BOTTOM_TOTAL { get { return ScriptLocalization.Get("UI/UNCLETIMS_BASKET_BOTTOM_TOTAL"); } }
			public static string UNCLETIMS_BUTTON_ALL { get { return ScriptLocalization.Get("UI/UNCLETIMS_BUTTON_ALL"); } }
			public static string UNCLETIMS_BUTTON_LASTCHANCE { get { return ScriptLocalization.Get("UI/UNCLETIMS_BUTTON_LASTCHANCE"); } }
			public static string UNCLETIMS_BUTTON_NEW { get { return ScriptLocalization.Get("UI/UNCLETIMS_BUTTON_NEW"); } }
			public static string UNCLETIMS_BUTTON_TCS { get { return ScriptLocalization.Get("UI/UNCLETIMS_BUTTON_TCS"); } }
			/// <summary>
			/// Delivery and order terms come in SAME_DAY, NEXT_DAY and 3_5_DAYS variants. Nothing
			/// here maps a delivery choice to a term, so callers must pick the matching property
			/// themselves.
			/// </summary>
			public static string UNCLETIMS_DELIVERY_3_5_DAYS { get { return ScriptLocalization.Get("UI/UNCLETIMS_DELIVERY_3_5_DAYS"); } }
			public static string UNCLETIMS_DELIVERY_NEXT_DAY { get { return ScriptLocalization.Get("UI/UNCLETIMS_DELIVERY_NEXT_DAY"); } }
			public static string UNCLETIMS_DELIVERY_SAME_DAY { get { return ScriptLocalization.Get("UI/UNCLETIMS_DELIVERY_SAME_DAY"); } }
			public static string UNCLETIMS_LABEL_NEW { get { return ScriptLocalization.Get("UI/UNCLETIMS_LABEL_NEW"); } }
			/// <summary>
			/// This unsuffixed ORDER_RECIEVED term is a separate key from the three suffixed
			/// variants that follow it.
			/// </summary>
			public static string UNCLETIMS_ORDER_RECIEVED { get { return ScriptLocalization.Get("UI/UNCLETIMS_ORDER_RECIEVED"); } }
			public static string UNCLETIMS_ORDER_RECIEVED_3_5_DAYS { get { return ScriptLocalization.Get("UI/UNCLETIMS_ORDER_RECIEVED_3_5_DAYS"); } }
			public static string UNCLETIMS_ORDER_RECIEVED_NEXT_DAY { get { return ScriptLocalization.Get("UI/UNCLETIMS_ORDER_RECIEVED_NEXT_DAY"); } }
			public static string UNCLETIMS_ORDER_RECIEVED_SAME_DAY { get { return ScriptLocalization.Get("UI/UNCLETIMS_ORDER_RECIEVED_SAME_DAY"); } }
			public static string UNCLETIMS_YOUR_BASKET_ITEM { get { return ScriptLocalization.Get("UI/UNCLETIMS_YOUR_BASKET_ITEM"); } }
			public static string UNCLETIMS_YOUR_BASKET_NUMBER { get { return ScriptLocalization.Get("UI/UNCLETIMS_YOUR_BASKET_NUMBER"); } }
			public static string UNCLETIMS_YOUR_BASKET_TOTAL { get { return ScriptLocalization.Get("UI/UNCLETIMS_YOUR_BASKET_TOTAL"); } }
		}

		/// <summary>
		/// Terms under the VirusScan/ prefix come as title and body pairs for four states: CLEAN,
		/// DIRTY, IN_PROGRESS and STANDARD. Only DIRTY and STANDARD also have a button term, so
		/// CLEAN and IN_PROGRESS have no button text to fetch here.
		/// </summary>
		public static class VirusScan
		{
			public static string CLEAN_BODY { get { return ScriptLocalization.Get("VirusScan/CLEAN_BODY"); } }
			public static string CLEAN_TITLE { get { return ScriptLocalization.Get("VirusScan/CLEAN_TITLE"); } }
			public static string DIRTY_BODY { get { return ScriptLocalization.Get("VirusScan/DIRTY_BODY"); } }
			public static string DIRTY_BUTTON { get { return ScriptLocalization.Get("VirusScan/DIRTY_BUTTON"); } }
			public static string DIRTY_TITLE { get { return ScriptLocalization.Get("VirusScan/DIRTY_TITLE"); } }
			public static string IN_PROGRESS_BODY { get { return ScriptLocalization.Get("VirusScan/IN_PROGRESS_BODY"); } }
			public static string IN_PROGRESS_TITLE { get { return ScriptLocalization.Get("VirusScan/IN_PROGRESS_TITLE"); } }
			public static string STANDARD_BODY { get { return ScriptLocalization.Get("VirusScan/STANDARD_BODY"); } }
			public static string STANDARD_BUTTON { get { return ScriptLocalization.Get("VirusScan/STANDARD_BUTTON"); } }
			public static string STANDARD_TITLE { get { return ScriptLocalization.Get("VirusScan/STANDARD_TITLE"); } }
		}

		/// <summary>
		/// Every term under WallpaperApp/ also starts with WP_ inside the key, as in
		/// WallpaperApp/WP_TITLE, so both the prefix and the WP_ segment are needed for a match.
		/// </summary>
		public static class WallpaperApp
		{
			public static string WP_ASPECT_PRESERVE { get { return ScriptLocalization.Get("WallpaperApp/WP_ASPECT_PRESERVE"); } }
			public static string WP_CANCEL { get { return ScriptLocalization.Get("WallpaperApp/WP_CANCEL"); } }
			public static string WP_CHANGES_WARNING { get { return ScriptLocalization.Get("WallpaperApp/WP_CHANGES_WARNING"); } }
			public static string WP_DESCRIPTION { get { return ScriptLocalization.Get("WallpaperApp/WP_DESCRIPTION"); } }
			public static string WP_ENTER_TEXT { get { return ScriptLocalization.Get("WallpaperApp/WP_ENTER_TEXT"); } }
			/// <summary>
			/// WP_FRIENDS_ONLY, WP_PRIVATE and WP_PUBLIC are separate terms next to WP_VISIBILITY.
			/// No property combines them, so any option list is built by the caller from individual
			/// reads.
			/// </summary>
			public static string WP_FRIENDS_ONLY { get { return ScriptLocalization.Get("WallpaperApp/WP_FRIENDS_ONLY"); } }
			public static string WP_OPEN_WORKSHOP { get { return ScriptLocalization.Get("WallpaperApp/WP_OPEN_WORKSHOP"); } }
			public static string WP_PRIVATE { get { return ScriptLocalization.Get("WallpaperApp/WP_PRIVATE"); } }
			public static string WP_PUBLIC { get { return ScriptLocalization.Get("WallpaperApp/WP_PUBLIC"); } }
			public static string WP_SAVE_AND_UPLOAD { get { return ScriptLocalization.Get("WallpaperApp/WP_SAVE_AND_UPLOAD"); } }
			public static string WP_SELECT_WALLPAPER { get { return ScriptLocalization.Get("WallpaperApp/WP_SELECT_WALLPAPER"); } }
			public static string WP_TAB_CUSTOM { get { return ScriptLocalization.Get("WallpaperApp/WP_TAB_CUSTOM"); } }
			public static string WP_TAB_DEFAULT { get { return ScriptLocalization.Get("WallpaperApp/WP_TAB_DEFAULT"); } }
			public static string WP_TAB_WORKSHOP { get { return ScriptLocalization.Get("WallpaperApp/WP_TAB_WORKSHOP"); } }
			public static string WP_TITLE { get { return ScriptLocalization.Get("WallpaperApp/WP_TITLE"); } }
			public static string WP_UPLOAD_WORKSHOP { get { return ScriptLocalization.Get("WallpaperApp/WP_UPLOAD_WORKSHOP"); } }
			/// <summary>
			/// WP_UPLOADING and WP_UPLOAD_WORKSHOP are distinct keys. Members sort
			/// case-insensitively with the underscore before letters, which is why UPLOAD_ precedes
			/// UPLOADING.
			/// </summary>
			public static string WP_UPLOADING { get { return ScriptLocalization.Get("WallpaperApp/WP_UPLOADING"); } }
			public static string WP_VISIBILITY { get { return ScriptLocalization.Get("WallpaperApp/WP_VISIBILITY"); } }
		}

		/// <summary>
		/// WillItRun mixes lowercase keys with uppercase ones such as CPU, GPU, RAM and VRAM, and a
		/// few mixed-case ones such as SelectPrompt and Storage. Each property name mirrors its
		/// key's case exactly, and a key typed with different case would be a different term.
		/// </summary>
		public static class WillItRun
		{
			/// <summary>
			/// Members are ordered alphabetically ignoring case, so CPU falls between
			/// counter_strike and deadstick, and GOT and GPU fall before gtav. Placing new terms by
			/// the same rule keeps the list predictable.
			/// </summary>
			public static string adobe_photoshop { get { return ScriptLocalization.Get("WillItRun/adobe_photoshop"); } }
			public static string adobe_premiere { get { return ScriptLocalization.Get("WillItRun/adobe_premiere"); } }
			public static string battlefield { get { return ScriptLocalization.Get("WillItRun/battlefield"); } }
			public static string civ_six { get { return ScriptLocalization.Get("WillItRun/civ_six"); } }
			public static string counter_strike { get { return ScriptLocalization.Get("WillItRun/counter_strike"); } }
			public static string CPU { get { return ScriptLocalization.Get("WillItRun/CPU"); } }
			public static string deadstick { get { return ScriptLocalization.Get("WillItRun/deadstick"); } }
			public static string deerhuntingsim { get { return ScriptLocalization.Get("WillItRun/deerhuntingsim"); } }
			public static string doom { get { return ScriptLocalization.Get("WillItRun/doom"); } }
			public static string dota2 { get { return ScriptLocalization.Get("WillItRun/dota2"); } }
			public static string eurotruck_sim { get { return ScriptLocalization.Get("WillItRun/eurotruck_sim"); } }
			public static string f1 { get { return ScriptLocalization.Get("WillItRun/f1"); } }
			public static string fable_fortune { get { return ScriptLocalization.Get("WillItRun/fable_fortune"); } }
			public static string farcry { get { return ScriptLocalization.Get("WillItRun/farcry"); } }
			public static string farming_sim { get { return ScriptLocalization.Get("WillItRun/farming_sim"); } }
			public static string feudalfantasy { get { return ScriptLocalization.Get("WillItRun/feudalfantasy"); } }
			public static string flightsim { get { return ScriptLocalization.Get("WillItRun/flightsim"); } }
			public static string football_manager { get { return ScriptLocalization.Get("WillItRun/football_manager"); } }
			public static string GOT { get { return ScriptLocalization.Get("WillItRun/GOT"); } }
			public static string GPU { get { return ScriptLocalization.Get("WillItRun/GPU"); } }
			public static string gtav { get { return ScriptLocalization.Get("WillItRun/gtav"); } }
			public static string hatoful { get { return ScriptLocalization.Get("WillItRun/hatoful"); } }
			public static string hearthstone { get { return ScriptLocalization.Get("WillItRun/hearthstone"); } }
			public static string league { get { return ScriptLocalization.Get("WillItRun/league"); } }
			/// <summary>
			/// min and rec are used exactly as named. The lookup depends only on the literal after
			/// the slash, not on any meaning of the name.
			/// </summary>
			public static string min { get { return ScriptLocalization.Get("WillItRun/min"); } }
			public static string minecraft { get { return ScriptLocalization.Get("WillItRun/minecraft"); } }
			/// <summary>
			/// MISSING_PART and NEEDS are complete terms on their own. Any text that combines them
			/// with other values is assembled by the caller, not by these getters.
			/// </summary>
			public static string MISSING_PART { get { return ScriptLocalization.Get("WillItRun/MISSING_PART"); } }
			public static string NEEDS { get { return ScriptLocalization.Get("WillItRun/NEEDS"); } }
			public static string overwatch { get { return ScriptLocalization.Get("WillItRun/overwatch"); } }
			public static string pubg { get { return ScriptLocalization.Get("WillItRun/pubg"); } }
			public static string RAM { get { return ScriptLocalization.Get("WillItRun/RAM"); } }
			public static string rec { get { return ScriptLocalization.Get("WillItRun/rec"); } }
			public static string rocket_league { get { return ScriptLocalization.Get("WillItRun/rocket_league"); } }
			public static string sailaway { get { return ScriptLocalization.Get("WillItRun/sailaway"); } }
			/// <summary>
			/// SelectPrompt and Storage use mixed case in both the property and the key, unlike
			/// most of their neighbours.
			/// </summary>
			public static string SelectPrompt { get { return ScriptLocalization.Get("WillItRun/SelectPrompt"); } }
			public static string Storage { get { return ScriptLocalization.Get("WillItRun/Storage"); } }
			public static string sublevel_zero { get { return ScriptLocalization.Get("WillItRun/sublevel_zero"); } }
			public static string subsim { get { return ScriptLocalization.Get("WillItRun/subsim"); } }
			public static string tanks { get { return ScriptLocalization.Get("WillItRun/tanks"); } }
			public static string VRAM { get { return ScriptLocalization.Get("WillItRun/VRAM"); } }
			public static string warcraft { get { return ScriptLocalization.Get("WillItRun/warcraft"); } }
			public static string x4k { get { return ScriptLocalization.Get("WillItRun/x4k"); } }
		}

		/// <summary>
		/// WorkingOnPC holds two pairs that differ only in case, Install/INSTALL and Remove/REMOVE.
		/// C# treats each pair as two members, and each member looks up its own key, so choose the
		/// one whose stored text is wanted.
		/// </summary>
		public static class WorkingOnPC
		{
			public static string APPLY_PASTE { get { return ScriptLocalization.Get("WorkingOnPC/APPLY_PASTE"); } }
			public static string BEND { get { return ScriptLocalization.Get("WorkingOnPC/BEND"); } }
			/// <summary>
			/// Eight action terms have a matching _TOOLTIP term: BEND, CABLE, EXIT, INSTALL, PIPES,
			/// POWER, REMOVE and REMOVE_CORNER. APPLY_PASTE has none, and each tooltip costs its
			/// own lookup.
			/// </summary>
			public static string BEND_TOOLTIP { get { return ScriptLocalization.Get("WorkingOnPC/BEND_TOOLTIP"); } }
			public static string CABLE { get { return ScriptLocalization.Get("WorkingOnPC/CABLE"); } }
			public static string CABLE_TOOLTIP { get { return ScriptLocalization.Get("WorkingOnPC/CABLE_TOOLTIP"); } }
			public static string Close { get { return ScriptLocalization.Get("WorkingOnPC/Close"); } }
			public static string Connect { get { return ScriptLocalization.Get("WorkingOnPC/Connect"); } }
			/// <summary>
			/// Empty is a term name here. Inside this class a bare Empty resolves to this property,
			/// not to string.Empty.
			/// </summary>
			public static string Empty { get { return ScriptLocalization.Get("WorkingOnPC/Empty"); } }
			public static string EXIT { get { return ScriptLocalization.Get("WorkingOnPC/EXIT"); } }
			public static string EXIT_TOOLTIP { get { return ScriptLocalization.Get("WorkingOnPC/EXIT_TOOLTIP"); } }
			public static string Fill { get { return ScriptLocalization.Get("WorkingOnPC/Fill"); } }
			public static string Install { get { return ScriptLocalization.Get("WorkingOnPC/Install"); } }
			public static string INSTALL { get { return ScriptLocalization.Get("WorkingOnPC/INSTALL"); } }
			public static string INSTALL_TOOLTIP { get { return ScriptLocalization.Get("WorkingOnPC/INSTALL_TOOLTIP"); } }
			public static string LOOP_INCOMPLETE { get { return ScriptLocalization.Get("WorkingOnPC/LOOP_INCOMPLETE"); } }
			public static string Open { get { return ScriptLocalization.Get("WorkingOnPC/Open"); } }
			public static string OpenCaseToClean { get { return ScriptLocalization.Get("WorkingOnPC/OpenCaseToClean"); } }
			public static string PIPES { get { return ScriptLocalization.Get("WorkingOnPC/PIPES"); } }
			public static string PIPES_TOOLTIP { get { return ScriptLocalization.Get("WorkingOnPC/PIPES_TOOLTIP"); } }
			public static string POWER { get { return ScriptLocalization.Get("WorkingOnPC/POWER"); } }
			/// <summary>
			/// POWER_OFF_COMPUTER and POWER_ON_COMPUTER are separate terms, and choosing between
			/// them by power state is left to callers.
			/// </summary>
			public static string POWER_OFF_COMPUTER { get { return ScriptLocalization.Get("WorkingOnPC/POWER_OFF_COMPUTER"); } }
			public static string POWER_ON_COMPUTER { get { return ScriptLocalization.Get("WorkingOnPC/POWER_ON_COMPUTER"); } }
			public static string POWER_TOOLTIP { get { return ScriptLocalization.Get("WorkingOnPC/POWER_TOOLTIP"); } }
			public static string PUMP_NOT_POWERED { get { return ScriptLocalization.Get("WorkingOnPC/PUMP_NOT_POWERED"); } }
			public static string Remove { get { return ScriptLocalization.Get("WorkingOnPC/Remove"); } }
			public static string REMOVE { get { return ScriptLocalization.Get("WorkingOnPC/REMOVE"); } }
			public static string REMOVE_CORNER { get { return ScriptLocalization.Get("WorkingOnPC/REMOVE_CORNER"); } }
			public static string REMOVE_CORNER_TOOLTIP { get { return ScriptLocalization.Get("WorkingOnPC/REMOVE_CORNER_TOOLTIP"); } }
			public static string REMOVE_TOOLTIP { get { return ScriptLocalization.Get("WorkingOnPC/REMOVE_TOOLTIP"); } }
			public static string Unplug { get { return ScriptLocalization.Get("WorkingOnPC/Unplug"); } }
		}
	}
}
