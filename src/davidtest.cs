/// <summary>
/// Drives several in-game computer screens: an email reader with action buttons, the email list
/// rows, a GPU overclocking tuner built from slider rows, and an expandable hardware-info tree.
/// EmailPane.Set picks a row prefab by email type, using the IT support variants only while that
/// DLC is active. It copies the selected row into that prefab, stacks a job-details block beneath
/// it and sizes the scroll content to their combined height. Set and the click handlers ask the
/// EmailApp parent to refresh, and EmailPane.UpdateStatus refreshes the row, the job details and
/// the buttons. GPUTuner copies BIOS values into local fields that slider callbacks overwrite, and
/// writes them back only in OnApply; HWInfoRow keeps its children's visibility in step with its
/// expanded flag.
/// </summary>
public class EmailPane : UnityEngine.MonoBehaviour {
	public UnityEngine.UI.ScrollRect m_pane;
	public EmailRow m_panePrefab;
	public ElraTor.ITSupportEmailRowJob m_itSupportJobPanePrefab;
	public ElraTor.ITSupportEmailRowBudget m_itSupportBudgetEmailPrefab;
	public ElraTor.ITSupportEmailRowAppraisal m_itSupportAppraisalEmailPrefab;
	public ElraTor.ITSupportEmailRowSell m_itSupportSellEmailPrefab;
	public ElraTor.ITSupportEmailRowNewStock m_itSupportNewStockEmailPrefab;

	public EmailJobDetails m_jobDetailsPrefab;
	public UnityEngine.UI.Button m_positiveButton;
	public UnityEngine.UI.Button m_negativeButton;
	public UnityEngine.UI.Button m_dlc2AlternateButton;

	IEmail m_email;
	EmailRowBase m_contents;
	EmailJobDetails m_jobDetails;

	public UnityEngine.GameObject m_esportsAdditionalInfo;

	/// <summary>
	/// Guards Clear so that whichever of Start or Set runs first hides the buttons and empties the
	/// pane once; later calls skip it.
	/// </summary>
	bool m_initialised = false;
	bool m_dlc2PositiveDisabled;

	private void Start() {
		InitialiseIfRequired();
	}

	private void InitialiseIfRequired() {
		if ( m_initialised )
			return;
	
		Clear();
		m_initialised = true;
	}

	public void Clear() {
		m_positiveButton.gameObject.SetActive(false);
		m_negativeButton.gameObject.SetActive(false);
		if (m_dlc2AlternateButton != null)
		{
			m_dlc2AlternateButton.gameObject.SetActive(false);
		}

		if (m_esportsAdditionalInfo != null)
			m_esportsAdditionalInfo.SetActive(false);

		// Object.Destroy is deferred to the end of the frame, so childCount and the indices stay
		// fixed during the loop and every current child is removed.
		for ( int i=0; i<m_pane.content.childCount; i++ ) {
			UnityEngine.Object.Destroy( m_pane.content.GetChild(i).gameObject );
		}
		m_email = null;
		m_jobDetails = null;
	}

	public void Set(EmailRowBase row,bool _dlc2IsShowingOnTablet) {
		InitialiseIfRequired();

		// OnRead fires on every Set, including when the same email is shown again.
		m_email = row.GetEmail();
		m_email.OnRead();

		for ( int i=0; i<m_pane.content.childCount; i++ ) {
			UnityEngine.Object.Destroy( m_pane.content.GetChild(i).gameObject );
		}

		if (m_dlc2AlternateButton != null)
		{
			m_dlc2AlternateButton.gameObject.SetActive(false);
		}

		// job is null for non-Job emails. Branch order matters because the first matching type
		// wins. An IT support job of type MESSAGE skips the first branch and, if no later check
		// matches, gets the default row.
		Job job = m_email as Job;
		bool usingITSupport = GameController.IsITSupportDLC();
		if (usingITSupport && m_email is ElraTor.ITSupportJob && job.GetJobType() != JobDesc.Type.MESSAGE)
		{
			m_contents = UnityEngine.Object.Instantiate(m_itSupportJobPanePrefab, m_pane.content);
		}
		else if (usingITSupport && m_email is ElraTor.ITSupportBudgetSummaryEmailMessage)
		{
			m_contents = UnityEngine.Object.Instantiate(m_itSupportBudgetEmailPrefab, m_pane.content);
		}
		else if (usingITSupport && m_email is ElraTor.ITSupportAppraisalEmailMessage)
		{
			m_contents = UnityEngine.Object.Instantiate(m_itSupportAppraisalEmailPrefab, m_pane.content);
		}
		else if (usingITSupport && m_email is ElraTor.ITSupportSellEmailMessage)
		{
			m_contents = UnityEngine.Object.Instantiate(m_itSupportSellEmailPrefab, m_pane.content);
		}
		else if (usingITSupport && m_email is ElraTor.ITSupportShopEmailMessage && (m_email as ElraTor.ITSupportShopEmailMessage).GetMessageType() == ElraTor.ITSupportShopEmailMessage.MessageType.NEW_ITEMS)
		{
			m_contents = UnityEngine.Object.Instantiate(m_itSupportNewStockEmailPrefab, m_pane.content);
		}
		else
		{
			m_contents = UnityEngine.Object.Instantiate(m_panePrefab, m_pane.content);
		}


		// The new row takes the selected row's email through SetEmail; a source row with no email
		// leaves it unfilled.
		m_contents.Set(row);

		// Job details sit directly below this height and their own height is added, so the sum
		// becomes the content height. For example, a start of 300 and 180-high details place the
		// details at y = -300 and give a content height of 480.
		float jobInfoStartHeight = m_contents.GetJobInfoStartHeight();

		if ( job != null && job.GetJobType() != JobDesc.Type.MESSAGE ) {
			m_jobDetails = UnityEngine.Object.Instantiate(m_jobDetailsPrefab, m_pane.content);
			m_jobDetails.Set(job,_dlc2IsShowingOnTablet);

			var rt = m_jobDetails.transform as UnityEngine.RectTransform;
			// Rebuilds the layout immediately so rt.rect.height gives the filled-in size this
			// frame instead of the prefab's.
			UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate( rt );

			rt.anchoredPosition = new UnityEngine.Vector2( rt.anchoredPosition.x, -jobInfoStartHeight );
			jobInfoStartHeight += rt.rect.height;
		}


		// Unlike the click handlers, this call assumes an EmailApp exists among the parents.
		GetComponentInParent<EmailApp>().UpdateStatus();

		m_pane.content.sizeDelta = new UnityEngine.Vector2( m_pane.content.sizeDelta.x, jobInfoStartHeight );	
		// scroll to the top
		m_pane.verticalNormalizedPosition = 1.0f;

	}

	public void UpdateStatus() {
		// Unity's object test skips instances that were never created or have been destroyed.
		if ( m_contents )
			m_contents.UpdateStatus();

		if ( m_jobDetails )
			m_jobDetails.UpdateStatus();

		if ( m_email != null ) {
			m_email.UpdateCompletion();
			UpdateJobInfo();
		}
	}

	void UpdateJobInfo() {

		// An empty action string hides its button; otherwise the same string becomes the button
		// label.
		var positiveAction = m_email.GetPositiveAction();
		var negativeAction = m_email.GetNegativeAction();

		m_positiveButton.gameObject.SetActive( positiveAction != string.Empty );
		m_negativeButton.gameObject.SetActive( negativeAction != string.Empty );

		m_positiveButton.GetComponentInChildren<UnityEngine.UI.Text>(true).text =  positiveAction;
		m_negativeButton.GetComponentInChildren<UnityEngine.UI.Text>(true).text =  negativeAction;

		if (m_esportsAdditionalInfo != null)
		{
			// The extra info shows only for an EsportsJob that is not a side job, and it is hidden
			// for every other email.
			var showEsportsAdditionalInfo = false;
			var esportsJob = m_email as ElraTor.EsportsJob;
			if (esportsJob != null && !esportsJob.IsASideJob()) showEsportsAdditionalInfo = true;

			m_esportsAdditionalInfo.SetActive(showEsportsAdditionalInfo);
		}

		// Reset on each refresh so a disable left by the drop-PC case below does not carry over to
		// the next email.
		m_positiveButton.interactable = true;

		if (GameController.IsITSupportDLC())
		{
			ElraTor.ITSupportJob itJob = m_email as ElraTor.ITSupportJob;
			if (itJob != null && itJob.GetJobType() != JobDesc.Type.MESSAGE)
			{

				// The TikkIT shortcut shows only for an IT support job that is neither COLLECTED
				// nor DONE, and only once the tablet is unlocked.
				bool showCTA = itJob.GetStatus() != Job.Status.COLLECTED && itJob.GetStatus() != Job.Status.DONE;
				if (!ElraTor.SceneOnlySingleton<ElraTor.ITSupportStoryDLC>.Instance.Progression.GetUnlockData().TabletUnlocked)
				{
					showCTA = false;
				}

				m_dlc2AlternateButton.gameObject.SetActive(showCTA);
				m_dlc2AlternateButton.GetComponentInChildren<UnityEngine.UI.Text>(true).text = StringExt.Localized("TikkIT/GO_TO_TIKKIT_BUTTON", true);

				// If the positive action is the drop-PC action, the button stays visible but
				// cannot be clicked.
				if (ElraTor.TabletTikkITCardPopup.IsDropPCButton(positiveAction))
				{
					m_positiveButton.interactable = false;
				}
			}
		}
	}

	public void OnClickPositive() {
		// Runs the action, then refreshes the app so the buttons show the new state; a missing
		// EmailApp is tolerated here.
		m_email.OnPositiveAction();

		EmailApp app = GetComponentInParent<EmailApp>();
		if ( app != null )
			app.UpdateStatus();
	}

	public void OnClickNegative() {
		m_email.OnNegativeAction();

		EmailApp app = GetComponentInParent<EmailApp>();
		if ( app != null )
			app.UpdateStatus();
	}

	public void OnClickAlternate()
	{
		if (GameController.IsITSupportDLC())
		{
			// The cast yields null when the shown email is not an IT support job.
			ElraTor.SceneOnlySingleton<ElraTor.ITSupportStoryDLC>.Instance.TikkitBoard.ForceOpenCardForJobFromEmail(m_email as ElraTor.ITSupportJob);
			
		}
	}
}
public class EmailRow : EmailRowBase
{
	public UnityEngine.UI.Text m_body;

	override protected void UpdateJobInfo()
	{
		base.UpdateJobInfo();
		if (m_body)
		{
			m_body.text = m_email.GetBody();
		}
	}

	public override float GetJobInfoStartHeight()
	{
		// Worked example: a preferred height of 250 and an offsetMin.y of -40 return 290.
		return m_body.preferredHeight - m_body.rectTransform.offsetMin.y; ;
	}
}
public class EmailRowBase : UnityEngine.MonoBehaviour {
	public UnityEngine.UI.Text m_from;
	public UnityEngine.UI.Text m_title;
	public UnityEngine.UI.Text m_date;
	public UnityEngine.UI.Image m_image;

	public UnityEngine.UI.Image[] m_new;

	public UnityEngine.GameObject m_selectHighlight;
	public UnityEngine.GameObject m_jobHighlight;

	public UnityEngine.Color m_selectedTextColour;
	public UnityEngine.Color m_normalTextColour;
	public UnityEngine.Color m_unreadTextColour;

	bool m_unread;
	bool m_selected;
	/// <summary>
	/// Kept only so that GetReceivedTime can return it.
	/// </summary>
	long m_receivedTime;

	protected IEmail m_email = null;

	void Start() {
		// Reapplies a selection stored before the first frame, such as SetSelected called right
		// after instantiation.
		SetSelected( m_selected );
	}

	public void SetEmail( IEmail email ) {
		m_email = email;
		m_email.UpdateCompletion();

		m_from.text = email.GetFrom();
		m_title.text = email.GetSubject();
		// Non-story IT support jobs get a localized subject prefix; the cast means such jobs are
		// treated as Job instances.
		if (GameController.IsITSupportDLC() && email is ElraTor.ITSupportJob && !((Job)email).GetDesc().m_isStory)
		{
			m_title.text = StringExt.Localized("Job/SUBJECT_PREFIX", true) + m_title.text;
		}
		m_date.text = CareerStatus.Get().GetCalendar().GetDateString(email.GetCreationDay(), "d" );
		m_receivedTime = email.GetCreationTime();
		m_image.sprite = email.GetIcon();

		if ( m_jobHighlight )
			m_jobHighlight.SetActive( ( email as Job ) != null );

		UpdateJobInfo();
	}

	public void SetSelected( bool sel ) {
		m_selected = sel;

		if ( m_selectHighlight )
			m_selectHighlight.SetActive( sel );

		// Precedence: the selected colour overrides the unread colour, which overrides the normal
		// one.
		var textCol = sel ? m_selectedTextColour : ( m_unread ? m_unreadTextColour : m_normalTextColour );

		m_from.color = textCol;
		m_title.color = textCol;
		m_date.color = textCol;
	}

	public void UpdateStatus() {
		if ( m_email != null ) {
			m_email.UpdateCompletion();
			UpdateJobInfo();
		}
	}

	/// <summary>
	/// Subclasses extend this. The base version re-reads the unread flag, reapplies the colours and
	/// toggles every new-marker image.
	/// </summary>
	virtual protected void UpdateJobInfo() {
		m_unread = m_email.IsUnread();
		SetSelected( m_selected );

		foreach( var t in m_new ) {
			t.gameObject.SetActive( m_unread );
		}
	}

	public IEmail GetEmail() {
		return m_email;
	}

	public long GetReceivedTime() {
		return m_receivedTime;
	}

	public void OnClick() {
		GetComponentInParent<EmailApp>().OnClickRow(this);
	}

	public void Set(EmailRowBase rhs)
	{
		if (rhs.m_email != null)
		{
			SetEmail(rhs.m_email);
		}
	}

	virtual public float GetJobInfoStartHeight()
	{
		// Base rows reserve no height, so job details start at the top of the content.
		return 0;
	}
}
public class GPUTuner : UnityEngine.MonoBehaviour {
	public GPUTunerParam m_tunerParamPrefab;

	public UnityEngine.Transform m_sliderWindow;
	public UnityEngine.UI.Text m_clockSpeedText;
	public UnityEngine.UI.Text m_memSpeedText;
	public UnityEngine.UI.Text m_voltageText;

	/// <summary>
	/// Working copies of the BIOS values. Slider callbacks write here, and nothing reaches the BIOS
	/// until OnApply.
	/// </summary>
	int m_gpuMemClock;
	int m_gpuClock;
	int m_gpuVoltagePercent;

	GPUTunerParam m_clockParam;
	GPUTunerParam m_memParam;
	GPUTunerParam m_voltsParam;

	private void Start() {
		var computer = GetComponentInParent<VirtualComputer>().GetComputer();
		var bios = computer.GetBiosConfig();
		var gpu = computer.GetGPU();
		var gpuDesc = gpu.GetPart() as PartDescGPU;

		m_gpuClock = bios.m_gpuClock;
		m_gpuMemClock = bios.m_gpuMemClock;
		m_gpuVoltagePercent = bios.m_gpuVoltagePercent;
		// Voltage is a percentage centred on 100. For example, a maxVoltageIncrease of 10 gives a
		// slider from 90 to 110, and offsets are shown relative to 100.
		m_voltsParam = m_tunerParamPrefab.Instantiate(m_sliderWindow, m_voltageText,
			I2.Loc.ScriptLocalization.GPUTuner.CoreVoltage,
			100, m_gpuVoltagePercent, 100 - gpuDesc.m_maxVoltageIncrease, 100 + gpuDesc.m_maxVoltageIncrease,
			x => { m_gpuVoltagePercent = x; },
			ToPercentage);

		// The range mirrors the overclock headroom below stock before GetTunerRange adjusts it.
		// For example, stock 1500 and max 1800 give a raw range of 1200 to 1800.
		m_clockParam = AddQuantisedRange(I2.Loc.ScriptLocalization.GPUTuner.CoreClock, m_clockSpeedText, m_gpuClock,
			gpuDesc.m_coreClockFreq - (gpuDesc.m_maxCoreClockFreq - gpuDesc.m_coreClockFreq), gpuDesc.m_maxCoreClockFreq,
			x => { m_gpuClock = x; }, ToHZ);

		m_memParam = AddQuantisedRange(I2.Loc.ScriptLocalization.GPUTuner.MemClock, m_memSpeedText, m_gpuMemClock,
			gpuDesc.m_memClockFreq - (gpuDesc.m_maxMemClockFreq - gpuDesc.m_memClockFreq), gpuDesc.m_maxMemClockFreq,
			x => { m_gpuMemClock = x; }, ToHZ);
	}

	/// <summary>
	/// The non-breaking space keeps the number and its unit on one line; the size tags are rich
	/// text that shrink the unit.
	/// </summary>
	static string ToHZ(int x) { return x.ToString() + "<size=20>\u00a0" + I2.Loc.ScriptLocalization.ShopProp.Frequency_Unit + "</size>"; }
	static string ToPercentage(int x) { return x.ToString() + "<size=10>\u00a0</size>%";}

	GPUTunerParam AddQuantisedRange(string name, UnityEngine.UI.Text text, int value, int min, int max,
		System.Action<int> applyFn, System.Func<int, string> stringifyFn) {

		// Taken before GetTunerRange overwrites min and max. For the mirrored ranges above, the
		// midpoint equals stock, e.g. (1200 + 1800) / 2 = 1500, so offsets read relative to stock.
		// Integer division truncates odd sums.
		var baseValue = (max + min) / 2;
		PartDescGPU.GetTunerRange(min, max, out min, out max);
		return m_tunerParamPrefab.Instantiate(m_sliderWindow, text, name, baseValue, value, min, max, applyFn, stringifyFn);
	}

	public void OnApply() {
		var computer = GetComponentInParent<VirtualComputer>().GetComputer();
		var bios = computer.GetBiosConfig();

		bios.m_gpuClock = m_gpuClock;
		bios.m_gpuMemClock = m_gpuMemClock;
		bios.m_gpuVoltagePercent = m_gpuVoltagePercent;
	}

	public void OnReset() {
		var computer = GetComponentInParent<VirtualComputer>().GetComputer();
		var gpu = computer.GetGPU();
		var gpuDesc = gpu.GetPart() as PartDescGPU;

		// Setting slider values fires onValueChanged, which updates the working fields before
		// OnApply copies them into the BIOS.
		m_clockParam.m_slider.value = gpuDesc.m_coreClockFreq;
		m_memParam.m_slider.value = gpuDesc.m_memClockFreq;
		m_voltsParam.m_slider.value = 100;
		OnApply();
	}
}
public class GPUTunerParam : UnityEngine.MonoBehaviour {
	public UnityEngine.UI.Text m_name;
	public UnityEngine.UI.Text m_value;
	public UnityEngine.UI.Slider m_slider;

	UnityEngine.UI.Text m_absValue;
	int m_baseValue;

	/// <summary>
	/// Called on the prefab. It clones itself under parent, initialises the clone and returns it.
	/// </summary>
	public GPUTunerParam Instantiate(UnityEngine.Transform parent, UnityEngine.UI.Text absValueText, string name,
		int baseValue, int defValue, int min, int max, System.Action<int> applyFn, System.Func<int, string> stringifyFn) {

		var ret = UnityEngine.Object.Instantiate(this, parent);
		ret.Init(absValueText, name, baseValue, defValue, min, max, applyFn, stringifyFn);

		return ret;
	}

	void Init(UnityEngine.UI.Text absValueText, string name, int baseValue, int defValue, int min, int max, System.Action<int> applyFn, System.Func<int, string> stringifyFn) {
		m_name.text = name.ToUpper();
		m_baseValue = baseValue;
		m_absValue = absValueText;
		m_absValue.text = stringifyFn( defValue );
		// A "+" is added for zero or positive offsets, while negative values get their minus sign
		// from the stringifier. For example, base 1500 and value 1450 give "-50" plus the unit.
		m_value.text = (defValue < baseValue ? string.Empty : "+") + stringifyFn(defValue - baseValue);

		m_slider.minValue = min;
		m_slider.maxValue = max;
		// The value is set before the listener is added, so this first assignment does not call
		// applyFn.
		m_slider.value = defValue;

		m_slider.onValueChanged.AddListener( x => {
			// Slider floats are truncated to int before display and before applyFn.
			m_value.text = (x < m_baseValue ? string.Empty : "+") + stringifyFn((int)x - m_baseValue);
			m_absValue.text = stringifyFn((int)x);
			applyFn((int)x);
		});
	}

	public void Change(int dir) {
		// The slider clamps the result to its range and fires the listener when the value changes.
		m_slider.value += dir;
	}
}
public class HWInfoRow : UnityEngine.MonoBehaviour {
	public UnityEngine.UI.Text m_key;
	public UnityEngine.UI.Text m_value;
	public UnityEngine.UI.Button m_expand;
	public UnityEngine.UI.Button m_collapse;
	public UnityEngine.UI.Image m_icon;
	public UnityEngine.UI.Image m_tree;

	System.Collections.Generic.List<HWInfoRow> m_children = new System.Collections.Generic.List<HWInfoRow>();

	/// <summary>
	/// Set only by the second Init overload; Update polls it while it is non-null.
	/// </summary>
	System.Func<string> m_dynamicValue;
	float m_nextUpdate;

	bool m_expanded = false;
	UnityEngine.GameObject m_hackObj;


	public void Init( string key, string value ) {
		m_key.text = key;
		m_value.text = value;

		if ( m_expand ) {
			m_expand.gameObject.SetActive( !m_expanded );
			m_collapse.gameObject.SetActive( m_expanded );
		}
	}

	public void Init( string key, System.Func<string> value ) {
		m_key.text = key;
		m_dynamicValue = value;
		m_value.text = m_dynamicValue.Invoke();
	}

	public void AddChild( HWInfoRow child ) {
		// The previous last child gets a full tree fill. The new child keeps its prefab fill until
		// another child follows.
		if ( m_children.Count > 0 )
			m_children[ m_children.Count - 1 ].SetNotLastChild();

		m_children.Add( child );
		// A new child's visibility follows the current expansion state.
		child.gameObject.SetActive( m_expanded );
	}

	public void SetNotLastChild() {
		if ( m_tree )
			m_tree.fillAmount = 1;
	}

	public void SetExpanded( bool expand ) {
		m_expanded = expand;

		if ( m_expand ) {
			m_expand.gameObject.SetActive( !expand );
			m_collapse.gameObject.SetActive( expand );
		}

		foreach ( var child in m_children )
			child.gameObject.SetActive( expand );

		if ( expand ) {
			// Each expand destroys the previous m_hackObj and parents a fresh empty object next to
			// this row; collapsing leaves the last one in place.
			if ( m_hackObj )
				UnityEngine.Object.Destroy( m_hackObj );

			m_hackObj = new UnityEngine.GameObject();
			m_hackObj.transform.parent = transform.parent;
		}
	}

	public void Update() {
		if ( m_dynamicValue != null ) {
			// Frame time accumulates until it passes one second. The value then refreshes and the
			// counter resets to zero, dropping the overshoot, e.g. 0.98 + 0.05 = 1.03 triggers a
			// refresh.
			m_nextUpdate += UnityEngine.Time.deltaTime;

			if ( m_nextUpdate > 1.0f ) {
				m_value.text = m_dynamicValue.Invoke();
				m_nextUpdate = 0.0f;
			}
		}
	}
}
