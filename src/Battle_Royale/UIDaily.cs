/*
 * Daily reward popup: it compares the current Unix time in seconds with the profile's daily.time
 * to decide whether today's reward can be collected. It then styles each day view as past, current
 * or future relative to the profile's day index. Collect grants dailyRewards at that index and
 * closes the popup; Escape or a background tap also closes it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

namespace Battle_Royale {

	public class UIDaily : BaseUI {
		[SerializeField]
		private Text _title;

		[SerializeField]
		private Text _description;

		[SerializeField]
		private List<UIDailyDay> _days;

		[SerializeField]
		private ButtonAdvanced _btnCollect;

		[SerializeField]
		private Text _btnCollectTxt;

		[SerializeField]
		private ButtonAdvanced _bgClose;

		private Localization _localization;

		private void Update()
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				SetEnabled(false);
			}

			// Keys I, O and P apply the after, now or before look to every day view at once,
			// without changing any profile data.
			if(Input.GetKeyDown(KeyCode.I))
			{
				foreach (var day in _days)
				{
					day.SetAfter();
				}
			}
			if(Input.GetKeyDown(KeyCode.O))
			{
				foreach (var day in _days)
				{
					day.SetNow();
				}
			}
			if(Input.GetKeyDown(KeyCode.P))
			{
				foreach (var day in _days)
				{
					day.SetBefore();
				}
			}
		}

        protected override void OnSpawn ()
		{
			base.OnSpawn ();
			_localization = Boot.Localization;
			_localization.OnLanguageChanged += OnUpdateLocalization;

			_btnCollect.OnClick += (b) => 
			{
				GetDailyBonus(Boot.Data.Profile.daily.day);
			};

			_bgClose.OnClick += (b) => 
			{
				SetEnabled(false);
			};

			
		}

		protected override void OnShow ()
		{
			base.OnShow ();
			Init();
		}

		/// <summary>
		/// Opens the popup only when the current time is strictly past daily.time, and returns
		/// whether it did. If both are 1000, it returns false, while SetDay would still show the
		/// collect button.
		/// </summary>
		public bool ShowOnStart()
		{
			double tstamp = (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
			double time = System.Convert.ToDouble( Boot.Data.Profile.daily.time);

			if(tstamp > time){
				SetEnabled(true);
				return true;
			}else{
				return false;
			}
		}

		private void Init()
		{
			var currentDay = Boot.Data.Profile.daily.day;
			SetDay(currentDay); 
		}

		/// <summary>
		/// Example with day 2 before daily.time: views 0 and 1 are before with a check, view 2 is
		/// before without a check, views 3 and up are after, and Collect is hidden. dailyRewards
		/// needs at least as many entries as _days.
		/// </summary>
		private void SetDay(int day)
		{
			double tstamp;
			tstamp=(System.DateTime.UtcNow- new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds;
			double time=System.Convert.ToDouble( Boot.Data.Profile.daily.time);
		 
			if(tstamp < time){
				_btnCollect.gameObject.SetActive(false);
			}else{
				  _btnCollect.gameObject.SetActive(true);
			}

			var dailyDays = Boot.Data.Game.dailyRewards; 

            for (var i = 0; i < _days.Count; i++)
            {               
                _days[i].SetDescription((int)dailyDays[i].value);

                if (i < day)
                {
                    _days[i].SetBefore();
                }
                else if (i == day)
                {
                    if (tstamp < time)
                    {
                        _days[i].SetBefore(false);
                    }
                    else
                    {
                        _days[i].SetNow();
                    }
                }
                else if (i > day)
                {
                    _days[i].SetAfter();
                }
            }
       }

		/// <summary>
		/// Uses the profile's day at click time.
		/// </summary>
		private void GetDailyBonus(int day)
		{
			Boot.Data.Game.dailyRewards[day].Get();
			SetEnabled(false);
		}

		private void OnUpdateLocalization()
		{
			_title.text = _localization.Get("daily_title");
			_description.text = _localization.Get("daile_description");
			_btnCollectTxt.text = _localization.Get ("collect"); 
		}
	}

}
