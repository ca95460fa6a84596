/*
 * Fills the invoice shown after a job: the header, the objectives, and a breakdown of labour, new
 * parts and job parts with a total. Once reviews are unlocked it also shows the review, the star
 * rating and the hidden objectives. In the IT support mode the breakdown is recomputed from that
 * job type's pay and parts figures, and the stars use happiness sprites. OnOK returns to the
 * previous game state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using ElraTor;

public class JobResult : MonoBehaviour {
	public JobStatusHeader m_jobHeader;
	public JobStatusObjectivePane m_objectivePane;
	public JobStatusObjectivePane m_hiddenObjectivePane;

	public Text m_labour;
	public Text m_newParts;
	public Text m_usedParts;
	public Text m_total;

			public StarRating 	m_rating;
	public 	Text 				m_review;
	public 	GameObject			m_reviewPanel;

	[Header("DLC2 Specific")]
	public Text 	m_dlc2StaffReview;
	public Image[] 	m_starImages;		// Special images used by DLC2
	public Image[] 	m_starBackgroundImages;

	public void Init(Job job) {
		m_jobHeader.Init(job);
		m_objectivePane.Init(job, false, false);

		int labourValue = job.m_cashReward;

		var newParts = job.GetNewParts();

		// Parts are split by IsNew: new ones count as new parts and the rest as job parts. For
		// example, budget values of 150 new and 50 not new with labour 200 give a total of 400.
		int newValue = newParts.Where(x => x.IsNew()).Sum(x => x.GetBudgetValue());
		int jobValue = newParts.Where(x => !x.IsNew()).Sum(x => x.GetBudgetValue());

		// A failed job shows zero on every line and in the total.
		if (!job.IsSuccess()) {
			newValue = jobValue = labourValue = 0;
		}

		m_labour.text		= labourValue.ToCash();
		m_newParts.text 	= newValue.ToCash();
		m_usedParts.text 	= jobValue.ToCash();
		m_total.text 		= (labourValue + newValue + jobValue).ToCash();

		bool reviews = CareerStatus.Get().UnlockedReviews();
		m_reviewPanel.SetActive( reviews );
		if( reviews ) {
			m_hiddenObjectivePane.Init(job, true, true);
			var review = job.GetReview();
			// A non-empty review is wrapped in double quotes.
			m_review.text = ( !string.IsNullOrEmpty(review) ) ? ( "\"" + review + "\"" ) : string.Empty;
			m_rating.SetRating( job.GetStars() );

			if( GameController.IsITSupportDLC() ) {
				var itJob = job as ITSupportJob;
				var labour = itJob.GetAmountPayForJob();
				var newParts2 = itJob.GetAmountSpentOnParts();
				// Existing parts are the pay minus the parts spend, so 500 pay and 120 on parts
				// show 380; the total keeps the sum computed above.
				var existingParts = labour - newParts2;

				m_labour.text		= labour.ToCash();
				m_newParts.text 	= newParts2.ToCash();
				m_usedParts.text 	= existingParts.ToCash();

				string text  = StringExt.Localized("UI/UI_INVOICE_RATING");
				m_dlc2StaffReview.text = string.Format( text, itJob.GetStaffNameLocalised() );

				// Get the happiness sprite
				var happinessLevel = ITSupportUIScoring.GetHappinessFromStarRating( job.GetStars() );
				var happinessSprite = ITSupportStoryDLC.Instance.Scoring.GetHappinessSprite( happinessLevel );

				// Background and foreground star images all get the same happiness sprite.
				foreach( var starBackgroundImage in m_starBackgroundImages ) {
					starBackgroundImage.sprite = happinessSprite;
				}

				foreach( var starImage in m_starImages ) {
					starImage.sprite = happinessSprite;
				}
			}
		}
	}

    public void OnOK() {
        GameController.Get().GoToPreviousState();
    }
}
