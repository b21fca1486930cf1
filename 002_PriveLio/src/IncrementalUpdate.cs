/*
 * Decides whether a feature id is unlocked. The first call for an id stores an unlock date in
 * PlayerPrefs, either now or a per-device number of days later. Every call returns true once that
 * date is today or earlier by the UTC calendar.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class IncrementalUpdate
{	
	public static bool IsActive (string id, int days) {

		// 최초 실행시 아이디와 최초 실행 시간을 저장해둔다
		bool contions = PlayerPrefs.HasKey(id);
		if (contions == false) {

			// 최초 실행이거나 오늘 설치했으면 바로 오픈
			bool con_0 = !PlayerPrefs.HasKey("installed") || (DateTime.Parse(PlayerPrefs.GetString("installed")).Date - DateTime.UtcNow.Date).TotalDays == 0;	
            
			DateTime dateTime = DateTime.UtcNow;
			if (con_0) {
				PlayerPrefs.SetString(id, dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
			} 
			else {
				// __________ 처음 시작후부터 특정일수부터 오픈
				int dateIdx = GetSeedIdx(days);
				
                dateTime = dateTime.AddDays(dateIdx);
				PlayerPrefs.SetString (id, dateTime.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));								
			}
		}

		// 데이트 타임 체크
		TimeSpan date = (DateTime.Parse(PlayerPrefs.GetString(id), CultureInfo.InvariantCulture).Date - DateTime.UtcNow.Date);
		bool result = false;
		if ((int)date.TotalDays <= 0) {			
			result = true;
		}
		else {
			result = false;
		}

		return result;
	}

    /**
	 * Returns an index derived from the advertising id of the device
	 */

    private static int GetSeedIdx(int index){
		string adid = PriveLio.Profile.ADID;

		byte[] bytes = Encoding.ASCII.GetBytes(adid);
		int sum = 0;
		foreach (byte b in bytes) {
			sum += b;
		}

		// The byte sum of the advertising id modulo days gives 0 to days-1, so days must be
		// nonzero; a sum of 500 with days 7 gives 500 % 7 = 3, unlocking three days later.
		int indexResult =  sum % index;
		return indexResult;
	}
}
