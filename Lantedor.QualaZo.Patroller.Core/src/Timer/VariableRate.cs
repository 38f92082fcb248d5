/*
 * Keeps a rate between a minimum and maximum and moves it by a fixed increment according to the
 * delays passed to Verify. A delay above the decrease threshold lowers the rate. Delays that stay
 * below the increase threshold for longer than the consecutive duration raise it. Construction and
 * each change open a grace period in which the rate cannot move, though high delays still restart
 * the quiet window. RateChanged fires only when the clamped rate actually changes.
 */
using System;
using Lantedor.QualaZo.Common.Infrastructure.Interfaces;
using Lantedor.QualaZo.Common.Infrastructure.Providers;

namespace Lantedor.QualaZo.Patroller.Core.Timers
{
	public class VariableRate
	{
		private readonly IDateTimeProvider m_dateTimeProvider;
		private readonly TimeSpan m_delayToDecrease;
		private readonly TimeSpan m_delayToIncrease;
		private readonly TimeSpan m_durationConsecutiveIncrease;
		private readonly TimeSpan m_gracePeriod;
		private readonly double m_incrementRate;
		private readonly double m_maxRate;
		private readonly double m_minRate;

		private DateTime m_lastDelayOver;
		private DateTime m_nextAvailableRateChange;

		public double CurrentRate { get; private set; }

		public event EventHandler RateChanged;

		public VariableRate(
			double startingRate,
			double minRate,
			double maxRate,
			double incrementRate,
			TimeSpan gracePeriod,
			TimeSpan delayToDecrease,
			TimeSpan delayToIncrease,
			TimeSpan durationConsecutiveIncrease,
			IDateTimeProvider datetimeProvider = null)
		{
			// Clamped into range: a start of 20 with max 15 and min 5 gives 15.
			CurrentRate = Math.Max(Math.Min(startingRate, maxRate), minRate);
			m_minRate = minRate;
			m_maxRate = maxRate;
			m_incrementRate = incrementRate;
			m_dateTimeProvider = datetimeProvider ?? new DateTimeProvider();

			m_gracePeriod = gracePeriod;
			m_delayToDecrease = delayToDecrease;
			m_delayToIncrease = delayToIncrease;
			m_durationConsecutiveIncrease = durationConsecutiveIncrease;
			// The grace period starts at construction, so the first change can come only after it
			// ends.
			SetNextAvailableRateChange();
			m_lastDelayOver = m_dateTimeProvider.GetUtcNowDateTime();
		}

		public void Verify(TimeSpan delay)
		{
			var now = m_dateTimeProvider.GetUtcNowDateTime();
			// Inside the grace period only the time of the last high delay is recorded.
			if (m_nextAvailableRateChange > now)
			{
				if (delay >= m_delayToIncrease)
				{
					m_lastDelayOver = now;
				}
				return;
			}

			if (delay < m_delayToIncrease)
			{
				// With a 10 s duration and the last high delay 12 s ago, the rate rises by one
				// increment.
				if (now - m_lastDelayOver > m_durationConsecutiveIncrease)
				{
					UpdateRate(CurrentRate + m_incrementRate);
				}
			}
			else
			{
				m_lastDelayOver = now;
			}

			if (delay > m_delayToDecrease)
			{
				UpdateRate(CurrentRate - m_incrementRate);
			}
		}

		private void SetNextAvailableRateChange()
		{
			m_nextAvailableRateChange = m_dateTimeProvider.GetUtcNowDateTime() + m_gracePeriod;
		}

		private void UpdateRate(double newRate)
		{
			newRate = Math.Min(Math.Max(m_minRate, newRate), m_maxRate);
			// At a bound the clamped value equals the current rate, as when the rate is 15 and max
			// is 15. Then no event fires and the grace period is not restarted.
			if (Math.Abs(newRate - CurrentRate) < 0.001)
			{
				return;
			}

			CurrentRate = newRate;
			SetNextAvailableRateChange();

			RateChanged?.Invoke(this, new EventArgs());
		}
	}
}
