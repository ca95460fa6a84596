/*
 * Describes one calendar entry: the day it falls on, its kind and a few generic parameters whose
 * meaning depends on that kind. OnDay decides whether the entry falls on a given day index, and it
 * treats rent, utility, bank charges and their reminders as monthly events that are keyed by day
 * of month and moved past weekends. The Calendar runs OnEvening and OnMorning on matching entries
 * to apply their effects through the career, workshop and DLC singletons. GetDescription,
 * GetColour and IsVisible serve the calendar display, and FixForVersion catches up job deliveries
 * that are due but still in transit.
 */
using System;
using ElraTor;
using I2.Loc;
using UnityEngine;

[Serializable]
public class CalendarEvent
{
	/// <summary>
	/// Used for every kind except whole-computer deliveries; the computer field stays null.
	/// </summary>
	public CalendarEvent(int day, CalendarEvent.Type type, int param, string strParam, bool boolParam = false)
	{
		this.m_day = day;
		this.m_type = type;
		this.m_param = param;
		this.m_strParam = strParam;
		this.m_boolParam = boolParam;
	}

	/// <summary>
	/// Used for delivering a whole computer; the string parameter stays null, and OnMorning and
	/// GetDescription tell the two delivery forms apart by checking whether the computer is null.
	/// </summary>
	public CalendarEvent(int day, CalendarEvent.Type type, int param, ComputerSave compParam, bool boolParam = false)
	{
		this.m_day = day;
		this.m_type = type;
		this.m_param = param;
		this.m_computerParam = compParam;
		this.m_boolParam = boolParam;
	}

	/// <summary>
	/// The kinds whose m_day holds a day of the month and repeat every month.
	/// </summary>
	private bool IsRecurring()
	{
		return this.m_type == CalendarEvent.Type.RENT || this.m_type == CalendarEvent.Type.UTILITY || this.m_type == CalendarEvent.Type.BANK_CHARGE || this.m_type == CalendarEvent.Type.RENT_REMIND || this.m_type == CalendarEvent.Type.UTILITY_REMIND;
	}

	/// <summary>
	/// A deadline shows only while its job exists and is unfinished; rent and utility reminders
	/// stay hidden.
	/// </summary>
	public bool IsVisible()
	{
		if (this.m_type == CalendarEvent.Type.JOB_DUE)
		{
			Job job = CareerStatus.Get().GetJob(this.m_param);
			return job != null && job.GetStatus() != Job.Status.FINISHED;
		}
		return this.m_type != CalendarEvent.Type.RENT_REMIND && this.m_type != CalendarEvent.Type.UTILITY_REMIND;
	}

	/// <summary>
	/// Bank charges match no day while the career is not charging. For recurring kinds, the event's
	/// day of month is placed in the same month as the given day and then moved to the next
	/// weekday: with m_day 25 and the 25th on a Saturday, the entry matches only Monday the 27th. A
	/// day of 0 or less skips this step and compares the index with m_day directly.
	/// </summary>
	public bool OnDay(Calendar cal, int day)
	{
		if (this.m_type == CalendarEvent.Type.BANK_CHARGE && !CareerStatus.Get().IsBankCharging())
		{
			return false;
		}
		if (this.IsRecurring() && day > 0)
		{
			DateTime date = cal.GetDate(day);
			DateTime eventDate = new DateTime(date.Year, date.Month, this.m_day);
			int eventDay = day + (eventDate - date).Days;
			eventDay = cal.GetNextWorkingDay(eventDay);
			return eventDay == day;
		}
		return day == this.m_day;
	}

	public bool IsForJob(int jobId)
	{
		return (this.m_type == CalendarEvent.Type.JOB_DUE || this.m_type == CalendarEvent.Type.JOB_DELIVERY) && this.m_param == jobId;
	}

	public string GetDescription()
	{
		// The format string's localization key is Calendar/ plus the enum name, and each kind
		// fills its placeholders from a different parameter.
		string text = ("Calendar/" + this.m_type.ToString()).Localized(true);
		switch (this.m_type)
		{
		case CalendarEvent.Type.DELIVERY:
			if (this.m_computerParam != null)
			{
				return string.Format(text, this.m_computerParam.GetUIName());
			}
			// Here m_strParam is a part id, and its display name comes from the parts database.
			return string.Format(text, PartsDatabase.GetDesc(this.m_strParam, null).m_uiName);

		case CalendarEvent.Type.RENT:
			return string.Format(text, this.m_param.ToCash());

		case CalendarEvent.Type.UTILITY:
			return text;

		case CalendarEvent.Type.BANK_CHARGE:
			return text;

		case CalendarEvent.Type.JOB_DUE:
			if (GameController.IsEsportsDLC())
			{
				return string.Format("Calendar/DEADLINE".Localized(true), this.m_strParam);
			}
			return string.Format(text, this.m_strParam);

		case CalendarEvent.Type.COLOUR:
			return this.m_strParam.Localized(true);

		case CalendarEvent.Type.JOB_DELIVERY:
		{
			Job job = CareerStatus.Get().GetJob(this.m_param);
			return string.Format(text, job.GetFrom(), ("JobType/" + job.GetJobType()).Localized(true));
		}

		case CalendarEvent.Type.DLC1_ESPORTS_EVENT:
		{
			EsportsEventDesc @event = SceneOnlySingleton<EsportsStoryDLC>.Instance.Events.GetEvent(this.m_strParam);
			return @event.GetCalendarRoundNameLookUp(this.m_param).Localized(true);
		}

		case CalendarEvent.Type.DLC2_MOTHERSHIP_DELIVERY:
			return text;

		case CalendarEvent.Type.DLC2_BARGAIN_BASEMENT_DELIVERY:
			return text;

		case CalendarEvent.Type.DLC2_SELL_DAY:
			return "Calendar/SELL_EVENT".Localized(true);
		}
		// A kind without a case above logs an error and returns an empty string.
		Debug.LogError("Unknown type");
		return string.Empty;
	}

	/// <summary>
	/// A case needs a spawn place in the workshop, and when none can be spawned it counts as a
	/// missed delivery and returns false. Any other part is added to the delivery list and returns
	/// true.
	/// </summary>
	private static bool AddPartToInventory(string _id, bool _isNew, bool _isBroken)
	{
		PartInstance partInstance = new PartInstance(_id);
		if (_isNew)
		{
			partInstance.SetNew();
		}
		if (_isBroken)
		{
			partInstance.SetBroken();
		}
		if (PartsDatabase.GetDesc(_id, null).m_type == PartDesc.Type.CASE)
		{
			if (!WorkshopController.Get().SpawnCase(partInstance))
			{
				CareerStatus.Get().AddMissedDelivery();
				return false;
			}
		}
		else
		{
			CareerStatus.Get().AddDelivery(partInstance);
		}
		return true;
	}

	/// <summary>
	/// When a delivery cannot be placed, a missed delivery is recorded and m_day moves to tomorrow.
	/// Calendar.FinishDay then offers the delivery again the next morning, and repeats this after
	/// each further failure.
	/// </summary>
	public void OnMorning()
	{
		switch (this.m_type)
		{
		case CalendarEvent.Type.DELIVERY:
			if (this.m_computerParam != null)
			{
				if (!WorkshopController.Get().SpawnPC(this.m_computerParam, null, true))
				{
					CareerStatus.Get().AddMissedDelivery();
					this.m_day++;
				}
			}
			else if (!CalendarEvent.AddPartToInventory(this.m_strParam, this.m_boolParam, false))
			{
				this.m_day++;
			}
			break;

		case CalendarEvent.Type.RENT:
			CareerStatus.Get().OnRentDue();
			break;

		case CalendarEvent.Type.UTILITY:
			CareerStatus.Get().OnUtilityDue();
			break;

		case CalendarEvent.Type.BANK_CHARGE:
			break;

		case CalendarEvent.Type.JOB_DUE:
			break;

		case CalendarEvent.Type.COLOUR:
			break;

		case CalendarEvent.Type.JOB_DELIVERY:
		{
			Job job = CareerStatus.Get().GetJob(this.m_param);
			if (WorkshopController.Get().SpawnPC(job.GetStartComputer(), null, true))
			{
				job.OnArrived();
				GameController.Get().ShowTutorial(PCBS.GameTutorial.PC_ARRIVED);
			}
			else
			{
				CareerStatus.Get().AddMissedDelivery();
				this.m_day++;
			}
			break;
		}

		case CalendarEvent.Type.RENT_REMIND:
			break;

		case CalendarEvent.Type.UTILITY_REMIND:
			break;

		case CalendarEvent.Type.DLC1_ESPORTS_EVENT:
			break;

		case CalendarEvent.Type.DLC2_MOTHERSHIP_DELIVERY:
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.Mothership.AddCommaSeparatedIDsToDeliveryBox(this.m_strParam);
			break;

		case CalendarEvent.Type.DLC2_BARGAIN_BASEMENT_DELIVERY:
		{
			// Calendar.ScheduleBargainBasementDelivery creates this kind as an
			// ITSupportCalendarEvent, and its flaw type and percentage are read here.
			ITSupportCalendarEvent itsupportCalendarEvent = this as ITSupportCalendarEvent;
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.BargainBasement.AddCommaSeparatedIDsToDeliveryBox(this.m_strParam, itsupportCalendarEvent.FlawType, itsupportCalendarEvent.FlawPercentage);
			break;
		}

		case CalendarEvent.Type.DLC2_SELL_DAY:
			SceneOnlySingleton<ITSupportStoryDLC>.Instance.StoryScheduler.SendSellEmail();
			break;

		default:
			Debug.LogError("Unknown type");
			break;
		}
	}

	/// <summary>
	/// Runs on the entry's own day before the calendar advances, so bank charges, job time-outs and
	/// the rent and utility reminders happen at the end of their day.
	/// </summary>
	public void OnEvening()
	{
		switch (this.m_type)
		{
		case CalendarEvent.Type.DELIVERY:
			break;

		case CalendarEvent.Type.RENT:
			break;

		case CalendarEvent.Type.UTILITY:
			break;

		case CalendarEvent.Type.BANK_CHARGE:
			CareerStatus.Get().PayBankCharges();
			break;

		case CalendarEvent.Type.JOB_DUE:
			CareerStatus.Get().OnJobTimeOut(this.m_param);
			break;

		case CalendarEvent.Type.COLOUR:
			break;

		case CalendarEvent.Type.JOB_DELIVERY:
			break;

		case CalendarEvent.Type.RENT_REMIND:
			CareerStatus.Get().OnRentRemind();
			break;

		case CalendarEvent.Type.UTILITY_REMIND:
			CareerStatus.Get().OnUtilityRemind();
			break;

		case CalendarEvent.Type.DLC1_ESPORTS_EVENT:
			break;

		case CalendarEvent.Type.DLC2_SELL_DAY:
			break;

		case CalendarEvent.Type.DLC2_BARGAIN_BASEMENT_DELIVERY:
			break;

		case CalendarEvent.Type.DLC2_MOTHERSHIP_DELIVERY:
			break;

		default:
			Debug.LogError("Unknown type");
			break;
		}
	}

	public Color GetColour()
	{
		switch (this.m_type)
		{
		case CalendarEvent.Type.DELIVERY:
			return CalendarEvent.s_deliveryCol;

		case CalendarEvent.Type.RENT:
			return CalendarEvent.s_paymentCol;

		case CalendarEvent.Type.UTILITY:
			return CalendarEvent.s_paymentCol;

		case CalendarEvent.Type.BANK_CHARGE:
			return CalendarEvent.s_paymentCol;

		case CalendarEvent.Type.JOB_DUE:
			return CalendarEvent.s_deadlineCol;

		case CalendarEvent.Type.COLOUR:
			return Color.white;

		case CalendarEvent.Type.JOB_DELIVERY:
			return CalendarEvent.s_jobCol;

		case CalendarEvent.Type.RENT_REMIND:
			return CalendarEvent.s_paymentCol;

		case CalendarEvent.Type.UTILITY_REMIND:
			return CalendarEvent.s_paymentCol;

		case CalendarEvent.Type.DLC1_ESPORTS_EVENT:
			return SceneOnlySingleton<EsportsStoryDLC>.Instance.EsportsCalendarColour;

		case CalendarEvent.Type.DLC2_BARGAIN_BASEMENT_DELIVERY:
			return CalendarEvent.s_deliveryCol;

		case CalendarEvent.Type.DLC2_MOTHERSHIP_DELIVERY:
			return CalendarEvent.s_deliveryCol;

		case CalendarEvent.Type.DLC2_SELL_DAY:
			return SceneOnlySingleton<ITSupportStoryDLC>.Instance.SellCalendarColour;
		}
		Debug.LogError("Unknown type");
		return Color.white;
	}

	/// <summary>
	/// A job delivery dated today or earlier whose job is still in transit is moved to today and
	/// delivered at once through OnMorning; if that fails, it moves to tomorrow as usual. A stored
	/// computer is handed the version for its own fix-up.
	/// </summary>
	public void FixForVersion(int version, Calendar cal)
	{
		if (this.m_type == CalendarEvent.Type.JOB_DELIVERY)
		{
			Job job = CareerStatus.Get().GetJob(this.m_param);
			if (this.m_day <= cal.GetToday() && job.GetStatus() == Job.Status.IN_TRANSIT)
			{
				this.m_day = cal.GetToday();
				this.OnMorning();
			}
		}
		if (this.m_computerParam != null)
		{
			this.m_computerParam.FixOldVersions(version);
		}
	}

	private CalendarEvent.Type m_type;

	/// <summary>
	/// Meaning depends on the kind: the cost for rent and deliveries, the job id for job entries,
	/// the 1-based round for esports rounds.
	/// </summary>
	private int m_param;

	/// <summary>
	/// Meaning depends on the kind: a part id, a job name, a localization key for colour entries,
	/// an esports event ID, or comma-separated ids for DLC2 deliveries.
	/// </summary>
	private string m_strParam;

	private ComputerSave m_computerParam;

	/// <summary>
	/// For part deliveries, whether the delivered part is marked as new.
	/// </summary>
	private bool m_boolParam;

	private static Color s_paymentCol = UnityExt.NewColour(16711680);

	private static Color s_deliveryCol = UnityExt.NewColour(1885782);

	private static Color s_deadlineCol = UnityExt.NewColour(16711680);

	private static Color s_jobCol = UnityExt.NewColour(15897856);

	/// <summary>
	/// A day of the month for recurring kinds; otherwise an absolute day index on the Calendar's
	/// scale.
	/// </summary>
	private int m_day;

	/// <summary>
	/// GetDescription builds localization keys from these member names, so renaming a member
	/// changes its text lookup.
	/// </summary>
	public enum Type
	{
		DELIVERY,
		RENT,
		UTILITY,
		BANK_CHARGE,
		JOB_DUE,
		COLOUR,
		JOB_DELIVERY,
		RENT_REMIND,
		UTILITY_REMIND,
		DLC1_ESPORTS_EVENT,
		DLC2_MOTHERSHIP_DELIVERY,
		DLC2_BARGAIN_BASEMENT_DELIVERY,
		DLC2_SELL_DAY
	}
}
