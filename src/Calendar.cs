/*
 * Keeps the list of scheduled calendar events and the current day index, and turns day indices
 * into real dates for the active game mode. Schedule methods append events, count delivery lead
 * times in working days (Monday to Friday) and raise a dirty flag, which a caller polls and clears
 * with CheckDirty. FinishDay advances time: evening handlers of the current day run, the day index
 * increments, then morning handlers of the new day run one per frame. Each event's OnDay decides
 * whether it falls on a day, calling back into GetDate and GetNextWorkingDay here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ElraTor;
using UnityEngine;

[Serializable]
public class Calendar
{
	/// <summary>
	/// Filters lazily on every enumeration; callers that run handlers copy the result first, as
	/// FinishDay does.
	/// </summary>
	public IEnumerable<CalendarEvent> GetEventsOnDay(int day)
	{
		return this.m_events.Where((CalendarEvent x) => x.OnDay(this, day));
	}

	/// <summary>
	/// Rent and its reminder are recurring events, so 25 and 1 are days of the month, not day
	/// indices; the rent event carries the cost.
	/// </summary>
	public void ScheduleRent(int cost)
	{
		this.m_events.Add(new CalendarEvent(25, CalendarEvent.Type.RENT, cost, string.Empty, false));
		this.m_events.Add(new CalendarEvent(1, CalendarEvent.Type.RENT_REMIND, 0, string.Empty, false));
		this.m_dirty = true;
	}

	/// <summary>
	/// Also recurring by day of month: the bill on the 10th and its reminder on the 17th.
	/// </summary>
	public void ScheduleUtility()
	{
		this.m_events.Add(new CalendarEvent(10, CalendarEvent.Type.UTILITY, -1, string.Empty, false));
		this.m_events.Add(new CalendarEvent(17, CalendarEvent.Type.UTILITY_REMIND, 0, string.Empty, false));
		this.m_dirty = true;
	}

	public void ScheduleBankCharges()
	{
		this.m_events.Add(new CalendarEvent(20, CalendarEvent.Type.BANK_CHARGE, -1, string.Empty, false));
		this.m_dirty = true;
	}

	/// <summary>
	/// Lead time counts weekdays after today and skips weekends: 2 working days from a Friday lands
	/// on the Tuesday.
	/// </summary>
	public void ScheduleDelivery(int workingDays, string type, int cost, bool isNew)
	{
		this.m_events.Add(new CalendarEvent(this.GetWorkingDaysAfter(this.m_today, workingDays), CalendarEvent.Type.DELIVERY, cost, type, isNew));
		this.m_dirty = true;
	}

	public void ScheduleDelivery(int workingDays, ComputerSave comp, int cost, bool isNew)
	{
		this.m_events.Add(new CalendarEvent(this.GetWorkingDaysAfter(this.m_today, workingDays), CalendarEvent.Type.DELIVERY, cost, comp, isNew));
		this.m_dirty = true;
	}

	public void ScheduleMothershipDelivery(int workingDays, string type, int cost)
	{
		this.m_events.Add(new ITSupportCalendarEvent(this.GetWorkingDaysAfter(this.m_today, workingDays), CalendarEvent.Type.DLC2_MOTHERSHIP_DELIVERY, cost, type, BargainBasementFlawType.Flawless, 0));
		this.m_dirty = true;
	}

	public void ScheduleBargainBasementDelivery(int workingDays, string type, int cost, BargainBasementFlawType flawType, int brokenPercentage)
	{
		this.m_events.Add(new ITSupportCalendarEvent(this.GetWorkingDaysAfter(this.m_today, workingDays), CalendarEvent.Type.DLC2_BARGAIN_BASEMENT_DELIVERY, cost, type, flawType, brokenPercentage));
		this.m_dirty = true;
	}

	public void ScheduleJobDelivery(int workingDays, int jobId)
	{
		this.m_events.Add(new CalendarEvent(this.GetWorkingDaysAfter(this.m_today, workingDays), CalendarEvent.Type.JOB_DELIVERY, jobId, string.Empty, false));
		this.m_dirty = true;
	}

	/// <summary>
	/// Takes an absolute day index, unlike the delivery methods; the job name is the text shown in
	/// the deadline description.
	/// </summary>
	public void ScheduleJobTimeOut(int day, int jobId, string jobName)
	{
		this.m_events.Add(new CalendarEvent(day, CalendarEvent.Type.JOB_DUE, jobId, jobName, false));
		this.m_dirty = true;
	}

	/// <summary>
	/// Counts plain calendar days, weekends included, unlike the delivery methods.
	/// </summary>
	public void ScheduleColour(int days, string colour)
	{
		this.m_events.Add(new CalendarEvent(this.m_today + days, CalendarEvent.Type.COLOUR, 0, colour, false));
		this.m_dirty = true;
	}

	public void SetDirty()
	{
		this.m_dirty = true;
	}

	/// <summary>
	/// Adds one event per round, a week apart, with the 1-based round number as the event's param:
	/// 3 rounds starting on day 10 give days 10, 17 and 24.
	/// </summary>
	public void ScheduleEsportsEvent(EsportsEventDesc _event, int _firstRoundDay)
	{
		for (int i = 0; i < _event.Rounds; i++)
		{
			this.m_events.Add(new CalendarEvent(_firstRoundDay + i * 7, CalendarEvent.Type.DLC1_ESPORTS_EVENT, i + 1, _event.ID, false));
		}
		this.m_dirty = true;
	}

	/// <summary>
	/// Walks forward from today to the first day the story treats as a sell day, then adds 520
	/// weekly events, about ten years of sell days.
	/// </summary>
	public void ScheduleDLC2SellEvent()
	{
		int firstSellDay = this.GetToday();
		while (!ITSupportStoryDLC.IsSellDay(firstSellDay))
		{
			firstSellDay++;
		}
		for (int i = 0; i < 520; i++)
		{
			this.m_events.Add(new CalendarEvent(firstSellDay + i * 7, CalendarEvent.Type.DLC2_SELL_DAY, -1, string.Empty, false));
		}
		this.m_dirty = true;
	}

	/// <summary>
	/// Matches both the due event and the delivery event of the job by the job id stored in param.
	/// </summary>
	public void RemoveJobEvents(int jobId)
	{
		this.m_events.RemoveAll((CalendarEvent x) => x.IsForJob(jobId));
		this.m_dirty = true;
	}

	/// <summary>
	/// Reads and clears the flag, so only the first caller after a change sees true.
	/// </summary>
	public bool CheckDirty()
	{
		bool dirty = this.m_dirty;
		this.m_dirty = false;
		return dirty;
	}

	/// <summary>
	/// Returns the day itself when it is already a weekday; a Saturday or Sunday moves on to the
	/// following Monday.
	/// </summary>
	public int GetNextWorkingDay(int day)
	{
		while (!this.IsWorkingDay(day))
		{
			day++;
		}
		return day;
	}

	/// <summary>
	/// Counting starts on the day after the given day; zero or negative workingDays returns the
	/// input day unchanged.
	/// </summary>
	public int GetWorkingDaysAfter(int day, int workingDays)
	{
		while (workingDays > 0)
		{
			day++;
			if (this.IsWorkingDay(day))
			{
				workingDays--;
			}
		}
		return day;
	}

	public void SetToday(int day)
	{
		this.m_today = day;
	}

	public int GetToday()
	{
		return this.m_today;
	}

	/// <summary>
	/// Day index 0 is the start date of the active mode, and each index adds one calendar day.
	/// </summary>
	public DateTime GetDate(int day)
	{
		DateTime startDate;
		if (GameController.IsEsportsDLC())
		{
			EsportsConstantValues constants = SceneOnlySingleton<EsportsStoryDLC>.Instance.Constants;
			startDate = new DateTime(constants.StartDateYear, constants.StartDateMonth, constants.StartDateDay);
		}
		else if (GameController.IsITSupportDLC())
		{
			startDate = new DateTime(ITSupportCareerConstants.s_startDateYear, ITSupportCareerConstants.s_startDateMonth, ITSupportCareerConstants.s_startDateDay);
		}
		else
		{
			startDate = new DateTime(CareerConstants.s_startDateYear, CareerConstants.s_startDateMonth, CareerConstants.s_startDateDay);
		}
		return startDate.AddDays(day);
	}

	public string GetDateString(int day, string format)
	{
		CultureInfo provider = new CultureInfo(I2.Loc.ScriptLocalization.Calendar.LOCALE);
		return this.GetDate(day).ToString(format, provider);
	}

	/// <summary>
	/// US English uses a fixed short month-day pattern; every other locale uses the month-day
	/// pattern of its own culture.
	/// </summary>
	public string GetMonthDayString(int day)
	{
		CultureInfo provider = new CultureInfo(I2.Loc.ScriptLocalization.Calendar.LOCALE);
		DateTimeFormatInfo dateTimeFormat = CultureInfo.GetCultureInfo(I2.Loc.ScriptLocalization.Calendar.LOCALE).DateTimeFormat;
		DateTime date = this.GetDate(day);
		return date.ToString((!(I2.Loc.ScriptLocalization.Calendar.LOCALE == "en-US")) ? dateTimeFormat.MonthDayPattern : "MMM dd", provider);
	}

	public string GetLongDateString(int day)
	{
		CultureInfo provider = new CultureInfo(I2.Loc.ScriptLocalization.Calendar.LOCALE);
		DateTimeFormatInfo dateTimeFormat = CultureInfo.GetCultureInfo(I2.Loc.ScriptLocalization.Calendar.LOCALE).DateTimeFormat;
		DateTime date = this.GetDate(day);
		return date.ToString((!(I2.Loc.ScriptLocalization.Calendar.LOCALE == "en-US")) ? dateTimeFormat.LongDatePattern : "dddd, dd MMMM", provider);
	}

	public bool IsWorkingDay(int day)
	{
		DayOfWeek dayOfWeek = this.GetDate(day).DayOfWeek;
		return dayOfWeek != DayOfWeek.Saturday && dayOfWeek != DayOfWeek.Sunday;
	}

	/// <summary>
	/// Runs as a Unity coroutine. Each day's event list is copied with ToArray before its handlers
	/// run, so a handler that adds or removes events cannot change a list that is still being
	/// enumerated. The yield after each morning handler spreads morning work over separate frames.
	/// </summary>
	public IEnumerator FinishDay()
	{
		CalendarEvent[] evs = this.GetEventsOnDay(this.m_today).ToArray<CalendarEvent>();
		foreach (CalendarEvent cev in evs)
		{
			cev.OnEvening();
		}
		// A delivery that fails in OnMorning moves its own day forward by one, so the next call
		// offers it again.
		this.m_today++;
		evs = this.GetEventsOnDay(this.m_today).ToArray<CalendarEvent>();
		foreach (CalendarEvent cev2 in evs)
		{
			cev2.OnMorning();
			yield return new WaitForEndOfFrame();
		}
		this.m_dirty = true;
		yield break;
	}

	/// <summary>
	/// Passes the calendar itself so that each event can compare its day with the restored today.
	/// </summary>
	public void FixForVersion(int version)
	{
		foreach (CalendarEvent calendarEvent in this.m_events)
		{
			calendarEvent.FixForVersion(version, this);
		}
	}

	private int m_today;

	/// <summary>
	/// Not saved, so a loaded calendar reports clean until something is scheduled or SetDirty is
	/// called.
	/// </summary>
	[NonSerialized]
	private bool m_dirty;

	private List<CalendarEvent> m_events = new List<CalendarEvent>();
}
