using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result {
		/// <summary>
		/// Lower-case method names mirror the Android API this binding wraps.
		/// </summary>
		Status getStatus();//Return type: Status 
	}
}
