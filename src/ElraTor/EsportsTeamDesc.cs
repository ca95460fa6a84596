/*
 * Holds one team row from the team table. HTMLTableReader calls ImportProp once per column.
 * Initialise(_id) must run after that and before use: it stores the id, resolves the competitor
 * ids through EsportsStoryDLC, and loads the logo, banner, poster and flag textures. The per-round
 * budget and punishment-likes lookups clamp a round past the end to the last value, and give 0
 * when the list is empty. Most other methods build localisation keys from the franchise or the id,
 * and some pass those keys through Localized.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JetBrains.Annotations;
using Txt = System.String;
using UnityEngine;

namespace ElraTor {
	/// <summary>
	/// Data Container Class for Team information.
	/// </summary>
	public class EsportsTeamDesc : HTMLTableReadable {
		// Initial import start
		private string m_id;
		/// <summary>
		/// The franchise is the prefix for asset names and several localisation keys. The gift and
		/// CEO email keys take its ninth character, so it needs at least nine characters there.
		/// </summary>
		private string m_franchise;
		/// <summary>
		/// The ids keep their surrounding spaces until Initialise trims them.
		/// </summary>
		private string[] m_competitorIDs;
		private string m_workshopScene;

		/// <summary>
		/// The capacity of 4 is only a starting size; ImportProp appends every value that parses.
		/// </summary>
		private List<int> m_perRoundBudgets = new List<int> (4);
		private List<int> m_perRoundEasyBudgets = new List<int> (4);
		private List<int> m_perRoundPunishmentLikes = new List<int> (4);

		// Initial import end

		// Initialised Post Html Import Start
		private EsportsCompetitorDesc[] m_competitors;
		private EsportsSponsorDesc m_initialSponsor;

		private Texture2D m_logoSmall;
		private Texture2D m_banner;
		private Texture2D m_poster;
		private Texture2D m_countryFlag;

		// used to import the flag images for this team
		private string m_countryFlagName;

		private float m_ability;
		private int m_budgetRating;

		private Color m_brandEmissiveColour = Color.black;
		private int m_likesToJoin;
		private int m_previousEndWeekLookUpIndex = -1;
		// Initialised Post Html Import End

		public string ID { get { return m_id; } }
		public string Franchise { get { return m_franchise; } }
		public Texture2D LogoSmall { get { return m_logoSmall; } }
		public Texture2D Banner { get { return m_banner; } }
		public Texture2D Poster { get { return m_poster; } }
		public Texture2D Flag { get { return m_countryFlag; } }

		public string WorkshopScene { get { return m_workshopScene; } }

		public ReadOnlyCollection<EsportsCompetitorDesc> Competitors { get { return System.Array.AsReadOnly(m_competitors); } }
		public EsportsSponsorDesc InitialSponsor { get { return m_initialSponsor; } }
		public float Ability { get { return m_ability; } }
		public int BudgetRating { get { return m_budgetRating; } }

		/// <summary>
		/// Example: budgets [100, 200, 300] give 200 for round 1. Round 5 logs a warning and gives
		/// 300.
		/// </summary>
		public int GetBudget(int _round) {
			if (_round >= m_perRoundBudgets.Count) {
				Debug.LogWarningFormat ("EsportsTeamDesc:GetBudget:Team [{0}] do not have a budget for this round [{1}], check spreadsheet ", m_id, _round);

				if (m_perRoundBudgets.Count == 0) {
					return 0;
				}
				return m_perRoundBudgets [m_perRoundBudgets.Count - 1];
			}
			return m_perRoundBudgets [_round];
		}

		/// <summary>
		/// Uses the same clamping as GetBudget, applied to the easy-budget list.
		/// </summary>
		public int GetEasyBudget(int _round) {
			if (_round >= m_perRoundEasyBudgets.Count) {
				Debug.LogWarningFormat ("EsportsTeamDesc:GetEasyBudget:Team [{0}] do not have a budget for this round [{1}], check spreadsheet ", m_id, _round);

				if (m_perRoundEasyBudgets.Count == 0) {
					return 0;
				}
				return m_perRoundEasyBudgets [m_perRoundEasyBudgets.Count - 1];
			}
			return m_perRoundEasyBudgets [_round];
		}

		public Color BrandEmissiveColour { get { return m_brandEmissiveColour; } }
		public int LikesRequiredToJoin { get { return m_likesToJoin; } }

		/// <summary>
		/// Punishment likes follow the same rule: last entry past the end, 0 when the list is
		/// empty.
		/// </summary>
		public int GetPunishmentLikesForRound(int _round) {
			if (m_perRoundPunishmentLikes == null) {
				return 0;
			}
			if (_round >= m_perRoundPunishmentLikes.Count) {
				Debug.LogWarningFormat ("EsportsTeamDesc:GetPunishmentLikesForRound:Team [{0}] do not have a punishment likes for this round [{1}], check spreadsheet ", m_id, _round);

				if (m_perRoundPunishmentLikes.Count == 0) {
					return 0;
				}
				return m_perRoundPunishmentLikes [m_perRoundPunishmentLikes.Count - 1];
			}
			return m_perRoundPunishmentLikes [_round];
		}

		public bool ImportProp (string name, string value, GetString errorStack) {
			switch (name) {
				case "Franchise":
					m_franchise = value;
					return true;
				case "Competitors":
					// "A, B,,C" splits to "A", " B" and "C". The empty entry is dropped, and the
					// space is trimmed later in Initialise.
					m_competitorIDs = value.Split (new [] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
					return true;
				case "Workshop":
					m_workshopScene = value;
					return true;
				case "Comment":
					// don't want patch notes
					return true;
				case "Initial Sponsor":
					// The sponsor is resolved during import, so EsportsStoryDLC's sponsors must
					// already be loaded before the team table is read.
					m_initialSponsor = SceneOnlySingleton<EsportsStoryDLC>.Instance.Sponsors.GetSponsor(value); 
					return true;
				case "Ability":
					m_ability = HTMLTableReader.GetFloatFromString (errorStack, value);
					return true;
				case "New Budget":
				// Both budget columns share this parsing, and the column name picks the list. A
				// value that fails to parse is skipped with a warning, so later values move up a
				// round: "100, x, 300" gives round 0 = 100 and round 1 = 300.
				case "New Easy Budget": {
					var parts = value.Split(new [] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
					foreach (var p in parts) {
						var newP = p.Trim();
						int valueNum;
						if (int.TryParse (newP, out valueNum)) {
							if (name == "New Easy Budget") {
								m_perRoundEasyBudgets.Add (valueNum);
							} else {
								m_perRoundBudgets.Add (valueNum);
							}
						} else {
							Debug.LogWarningFormat("EsportsTeamDesc:Unable to parse [{0}] budgets properly [{1}], wrong values will be used. This is an issue with a team in Franchise: [{2}]. Try opening the 'DLC1 - EsportsTeams.html file' in Chrome to see if anything looks wrong ", name, value, m_franchise);
						}
					}
					return true;
				}
				case "Budget Rating":
					m_budgetRating = HTMLTableReader.GetIntFromString (errorStack, value);
					return true;
				case "Flag Name":
					m_countryFlagName = value;
					return true;
				case "Brand Emissive Colour":
					m_brandEmissiveColour = HTMLTableReader.GetColorFromString (errorStack, value);
					return true;
				case "Likes To Join":
					m_likesToJoin = HTMLTableReader.GetIntFromString (errorStack, value);
					return true;
				case "Punishment Likes Per Week": {
					// An empty value leaves the list empty, so GetPunishmentLikesForRound returns
					// 0 for every round.
					if (string.IsNullOrEmpty (value)) {
						// This is used for team C (the player's team);
						return true;
					}

					var parts = value.Split (new [] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
					foreach (var p in parts) {
						var newP = p.Trim ();
						int valueNum;
						if (int.TryParse (newP, out valueNum)) {
							m_perRoundPunishmentLikes.Add (valueNum);
						} else {
							Debug.LogWarningFormat ("EsportsTeamDesc:Unable to parse punishment likes properly [{0}], wrong values will be used. This is an issue with a team in Franchise: [{1}]. Try opening the 'DLC1 - EsportsTeams.html file' in Chrome to see if anything looks wrong ", value, m_franchise);
						}
					}
					return true;
				}
			}
			// No column sets the id; it arrives through Initialise, from the table's dictionary
			// key.
			return false;
		}
		public void Initialise(string _id) {
			m_id = _id;

			// With zero ids no array is allocated, and the loop below does not run.
			if (m_competitorIDs.Length <= 0) {
				Debug.LogWarning ("EsportsTeamDesc:Initialise:No teams set up");
			} else {
				m_competitors = new EsportsCompetitorDesc [m_competitorIDs.Length];
			}

			for (int i = 0; i < m_competitorIDs.Length; ++i) {
				// Trimming lets " B" from the import match the competitor "B".
				m_competitorIDs [i] = m_competitorIDs [i].Trim ();
				// The lookup result is stored as it is. A null entry is later shown as "MISSING"
				// in GetLocalisedTeamMembersAsSingleString.
				m_competitors[i] = SceneOnlySingleton<EsportsStoryDLC>.Instance.Competitors.GetCompetitor(m_competitorIDs[i]);
			}

			// attempt to load images
			var logoDir = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory ("Team_Logos");
			// A missing directory leaves the texture null. The "as" cast also gives null if the
			// asset is not a Texture2D.
			if (logoDir != null) {
				var logoAssetName = m_franchise + "_Logo_Small";
				m_logoSmall = logoDir.RetrieveAsset (logoAssetName) as Texture2D;
			}

			var bannerDir = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory ("Team_Banners");
			if (bannerDir != null) {
				var bannerAssetName = m_franchise + "_Banner";
				m_banner = bannerDir.RetrieveAsset (bannerAssetName) as Texture2D;
			}

			var posterDir = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory ("Team_Posters");
			if (posterDir != null) {
				var posterAssetName = m_franchise + "_Poster";
				m_poster = posterDir.RetrieveAsset (posterAssetName) as Texture2D;
			}

			var countryDir = SceneOnlySingleton<GenericAssetWrangler>.Instance.GetDirectory ("Flags");
			if (countryDir != null) {
				// The flag is found by the "Flag Name" column, not by the franchise like the other
				// images.
				var flagName = m_countryFlagName;
				m_countryFlag = countryDir.RetrieveAsset (flagName) as Texture2D;
			}
		}

		public string GetLocalisedName() {
			// Franchise "COMPANY_A" gives the key "Team/COMPANY_A_NAME".
			string lookUp = "Team/" + m_franchise + "_NAME";
			return lookUp.Localized();
		}

		public string GetLocalisedDescription() {
			string lookUp = "Team/" + m_franchise + "_DESCRIPTION";
			return lookUp.Localized();
		}

		// email address used in emails and a few other places
		public string GetEmailAddressLookUp() {
			// This key uses the team ID, whereas the CEO address key below uses the franchise.
			return "Team/" + ID + "_EMAIL";
		}

		public string GetLocalisedEmailAddress() {
			string emailLookUp = GetEmailAddressLookUp ();
			return emailLookUp.Localized();
		}

		// these are the ceo email addresses for the companies
		public string GetCEOEmailAddressLookUp() {
			return "Team/" + Franchise + "_EMAIL";
		}

		public string GetLocalisedCEOEmailAddress() {
			string ceoEmailLookUp = GetCEOEmailAddressLookUp ();
			return ceoEmailLookUp.Localized ();
		}

		/// <summary>
		/// Returns the raw key; GetLocalisedPleaseJoinMessageShort localises it.
		/// </summary>
		public string GetPleaseJoinShortLookUp() {
			string lookUp = "Team/" + ID + "_PLEASE_JOIN_SHORT";
			return lookUp;
		}

		public string GetLocalisedPleaseJoinMessageShort() {
			string lookUp = GetPleaseJoinShortLookUp ();
			return lookUp.Localized();
		}

		/// <summary>
		/// Returns the raw key; GetLocalisedPleaseJoinMessageLong localises it.
		/// </summary>
		public string GetLocalisedPleaseJoinLongLookUp() {
			string lookUp = "Team/" + ID + "_PLEASE_JOIN_LONG";
			return lookUp;
		}

		public string GetLocalisedPleaseJoinMessageLong() {
			string lookUp = GetLocalisedPleaseJoinLongLookUp ();
			return lookUp.Localized();
		}

		/// Creates a comma separated string of the competitors' names
		public string GetLocalisedTeamMembersAsSingleString() {
			string singleString = string.Empty;

			// Names "X", null and "Z" give "X, MISSING, Z", with no separator after the last one.
			for (int i = 0; i < m_competitors.Length; ++i) {
				if ( m_competitors[i] == null ) {
					singleString += "MISSING";
				} else {
					singleString += m_competitors[i].GetLocalisedName ();
				}

				if (i != (m_competitors.Length - 1)) {
					singleString += ", ";
				}
			}
			return singleString;
		}

		public int GetIndexForCompetitor(Txt _id) {
			for (int i = 0; i < m_competitors.Length; i++) {
				// Compares with the invariant culture and ignores case. The first match wins; no
				// match logs a warning and returns -1.
				if (string.Equals (m_competitors [i].ID, _id, System.StringComparison.InvariantCultureIgnoreCase)) {
					return i;
				}
			}
			Debug.LogWarning("EsportsTeamDesc:GetCompetitorIndex:Unable to find Competitor Index for: " + _id);
			return -1;
		}

		public EsportsCompetitorDesc GetCompetitorByIndex(int _index) {
			// An index at or past the end gives null.
			if (_index < m_competitors.Length) {
				return m_competitors [_index];
			}
			return null;
		}

		public void GetTeamManagerMondayMessage(EsportsPlayerScoring.HappinessLevel _managerHappiness, int _messagesAreForRound, out string _bodyLookUp, out string _subjectLookUp) {
			string _happinessPostFix = EsportsPlayerScoring.GetHappinessPostFix (_managerHappiness);

			// The body key is "Team/" + ID + the happiness postfix + "_" + round. The subject key
			// is that same key with "_SUBJECT" added.
			string lookUp = "Team/" + ID + _happinessPostFix + "_" + _messagesAreForRound;

			_bodyLookUp = lookUp;
			_subjectLookUp = lookUp + "_SUBJECT";
		}

		public string GetTeamManagerBudgetLookUpFromIndex() {
			// The key is built from m_id only.
			string lookUp = "Email/BETA_MANAGER_BUDGET_" + m_id + "_BODY";
			return lookUp;
		}

		public string GetTeamManagerBudgetMessageLookUp() {
			string lookUp = GetTeamManagerBudgetLookUpFromIndex ();
			return lookUp;
		}

		public string GetManagerGiftLookUp(EsportsGift.GiftLevel giftLevel)
		{
			string giftEnding = string.Empty;
			switch (giftLevel) {
				case EsportsGift.GiftLevel.Low:
					giftEnding = "_WATCH_BRONZE";
					break;
				case EsportsGift.GiftLevel.Medium:
					giftEnding = "_WATCH_SILVER";
					break;
				case EsportsGift.GiftLevel.High:
					giftEnding = "_WATCH_GOLD";
					break;

				default:
					Debug.LogWarning ("GiveManagerGifts:Unknown Gift Level: " + giftLevel);
					break;
			}
			// For "COMPANY_A", Substring(8, 1) gives "A", so Low returns "Team/A_WATCH_BRONZE". An
			// unknown level leaves the ending empty, which gives "Team/A".
			string lookUp = "Team/" + Franchise.Substring (8, 1) + giftEnding;
			return lookUp;
		}

		public void GetCEOFinalMondayEmailInfo(bool _wonLeague, out string _subject, out string _body) {
			// Franchise "COMPANY_B" with a lost league gives "Email/B_LG4_CEO_LOSE_SUBJECT" and
			// "Email/B_LG4_CEO_LOSE_BODY".
			var companyLetter = Franchise.Substring(8, 1);
			var lookUp = $"Email/{companyLetter}_LG4_CEO_";

			string winOrLose = "WIN_";
			if (!_wonLeague) {
				winOrLose = "LOSE_";
			}

			_subject = lookUp + winOrLose + "SUBJECT";
			_body = lookUp + winOrLose + "BODY";
		}

		public string IDForTextMessages()
		{
			string ogId = "NO FAKE ID";
			// Only the three listed franchises map to a team id; any other franchise returns "NO
			// FAKE ID".
			switch (Franchise) {
				case "COMPANY_A":
					ogId = "TEAM_A_1";
					break;
				case "COMPANY_B":
					ogId = "TEAM_B_2";
					break;
				case "COMPANY_C":
					ogId = "TEAM_C_3";
					break;
			}

			return ogId;
		}
	}
}
