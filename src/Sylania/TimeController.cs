/*
 * Static control of Time.timeScale. Each change lerps from the current scale to a target over
 * LerpDuration through one shared timer, which is created on first use and restarted by later
 * calls. Every intermediate scale is broadcast on OnTimeScaleChangeSignal. Boost, normalize,
 * freeze and unboost also set BoostActive and broadcast it.
 */
using System;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Sylania
{
	public static class TimeController 
	{
		public static Signal<bool> OnTimeBoostChangeSignal = new Signal<bool>();
		public static Signal<float> OnTimeScaleChangeSignal = new Signal<float>();
		private static DummyTimer _timer;
		public static bool BoostActive {get; private set;}

		public static float LerpDuration = 0.75f;
		private static float _timeFrom;
		private static float _timeTo;

		public static void UnboostTime()
		{
			// A frozen game (scale 0) stays frozen on unboost, but the boost flag is still
			// cleared.
			if(Time.timeScale > 0) NormalizeTime();
			SetBoostState(false);
		}

		public static void BoostTime()
		{
			if (BoostActive)
			{
				return;
			}

			// For example, scale 1 and TimeBoost 3 give min(3, 2) = 2, so a boost never goes above
			// double speed.
			ChangeTime(Mathf.Min(Time.timeScale * GameSettings.TimeBoost, 2.0f));
			SetBoostState(true);
		}

		public static void ChangeTime(float to)
		{
			// Starting from the current scale lets a call made mid-lerp continue smoothly from the
			// intermediate value.
			_timeFrom = Time.timeScale;
			_timeTo = to;
			if (_timer == null)
			{
				_timer = TimerManager.Create(OnFinish, LerpDuration, false, true);
				_timer.OnTick = OnTick;
			}
			_timer.Restart();
		}

		private static void OnFinish()
		{
			_timer.Stop();
		}

		public static void OnTick()
		{
			// Progress runs from 0 to 1 over the timer, so the scale moves linearly from _timeFrom
			// to _timeTo.
			Time.timeScale = Mathf.Lerp(_timeFrom, _timeTo, _timer.Progress);
			OnTimeScaleChangeSignal.Dispatch(Time.timeScale);
		}

		public static void NormalizeTime()
		{
			ChangeTime(1);
			SetBoostState(false);
		}

		public static void FreezeTime()
		{
			ChangeTime(0);
			SetBoostState(false);
		}

		private static void SetBoostState(bool isActive)
		{
			BoostActive = isActive;
			DispatchState();
		}

		private static void DispatchState()
		{
			OnTimeBoostChangeSignal.Dispatch(BoostActive);
		}
	}
}
