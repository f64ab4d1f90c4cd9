/*
 * Starts the GameAnalytics, AppsFlyer and Flurry SDKs once in Awake and publishes itself through a
 * static singleton. Its three level methods report the same level number to two services: a
 * GameAnalytics progression event named "Level N", and a Flurry event carrying a single "Level"
 * parameter. Callers reach it through instance, so they must run after this Awake.
 */
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
using FlurrySDK;
using UnityEngine;
namespace DeepJump
{
	public class Analytics : MonoBehaviour 
	{

		#region Variables
		/// <summary>
		/// Assigned in Awake; if more than one Analytics wakes, the last one becomes the instance.
		/// </summary>
		public static Analytics instance;

		string FLURRY_API_KEY;
		private string AppsFlyerDevKey = "YOUR_APPSFLYER_DEV_KEY";
		#endregion
		#region BasicMonobehavior
		void Awake()
		{
			instance = this;
			GameAnalytics.Initialize();

			AppsFlyer.setAppsFlyerKey(AppsFlyerDevKey);
			AppsFlyer.setIsDebug(true);
			AppsFlyer.setAppID ("YOUR_APPSFLYER_APP_ID");
			AppsFlyer.init (AppsFlyerDevKey);

			FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";

			// The Flurry session is built last, with crash reporting and verbose logging turned
			// on.
			new Flurry.Builder().WithCrashReporting(true).WithLogEnabled(true).WithLogLevel(Flurry.LogLevel.VERBOSE).Build(FLURRY_API_KEY);
		}
		#endregion
		#region EventHandlers

		#endregion
		#region PublicMethods
		public void LevelStart(int _level)
		{
			// For example, LevelStart(3) sends progression Start with "Level 3" and a Flurry event
			// Level_Start with Level = "3".
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level " + _level);
			IDictionary<string, string> _params = new Dictionary<string, string>();
			_params.Add("Level", _level.ToString());
			Flurry.EventRecordStatus _status = Flurry.LogEvent("Level_Start", _params);
		}
		public void LevelComplete(int _level)
		{
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level " + _level);
			IDictionary<string, string> _params = new Dictionary<string, string>();
			_params.Add("Level", _level.ToString());
			Flurry.EventRecordStatus _status = Flurry.LogEvent("Level_Complete", _params);
		}
		public void LevelFail(int _level)
		{
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level " + _level);
			IDictionary<string, string> _params = new Dictionary<string, string>();
			_params.Add("Level", _level.ToString());
			Flurry.EventRecordStatus _status = Flurry.LogEvent("Level_Fail", _params);
		}
		#endregion
		#region PrivateMethods

		#endregion
		
	}
}
