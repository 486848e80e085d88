/*
 * Formats durations as zero-padded clock strings. The millisecond formatter splits off whole
 * seconds, passes them to the seconds formatter, and appends the fraction after a colon.
 */
using System;

namespace NorvaDex.Utils {
	public sealed class TimeUtil {

		#region properties

		private TimeUtil() {
		}

		private const string ZERO = "0";
		private const string DOUBLE_ZERO = "00";

		#endregion

		#region Time Funcs

		public static string FormatMilliSecondsToString( int time, int milliSecondsDigitNum = 2, bool isShowHour = false ) {

			int secondDigit = time / 1000;
			int millSecondDigit = time % 1000;
			if( 1 == milliSecondsDigitNum ) {
				// One digit keeps tenths: 1234 ms gives 1 s and 234 ms, so the result is
				// "00:01:2". Any digit count other than 1 or 2 falls to the three-digit branch.
				millSecondDigit = millSecondDigit / 100;
				return String.Format( "{0}:{1}", FormatSecondToString( secondDigit, isShowHour ), millSecondDigit );
			} else if( 2 == milliSecondsDigitNum ) {
				millSecondDigit = millSecondDigit / 10;
				return String.Format( "{0}:{1}", FormatSecondToString( secondDigit, isShowHour ), millSecondDigit < 10 ? ZERO + millSecondDigit : millSecondDigit.ToString( ) );
			} else {
				return String.Format( "{0}:{1}", FormatSecondToString( secondDigit, isShowHour ), millSecondDigit < 10 ? DOUBLE_ZERO + millSecondDigit : millSecondDigit < 100 ? ZERO + millSecondDigit : millSecondDigit.ToString( ) );
			}
		}

		public static string FormatSecondToString( int seconds, bool isShowHour = true ) {

			int minute = seconds / 60;
			int sec = seconds - ( minute * 60 );

			string resultStr = string.Empty;
			// Under 60 minutes, or with hours off, the result is MM:SS. For example, 3725 s gives
			// minute 62 and sec 5, so "62:05" without hours and "1:02:05" with them, with the hour
			// left unpadded.
			if( 60 > minute || !isShowHour ) {
				resultStr = String.Format( "{0}:{1}", minute < 10 ? ZERO + minute : minute.ToString(), sec < 10 ? ZERO + sec : sec.ToString() );
			} else {
				if( isShowHour ) {
					int hour = seconds / 3600;
					minute = minute - ( hour * 60 );
					resultStr = String.Format( "{0}:{1}:{2}", hour, minute < 10 ? ZERO + minute : minute.ToString(), sec < 10 ? ZERO + sec : sec.ToString() );
				}
			}
			return resultStr;
		}

		#endregion
	}
}
