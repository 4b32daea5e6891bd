/*
 * Callback interface that receives a completed result of type R, which must implement Result.
 */
using UnityEngine;

namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R: Result {
		void onResult(R arg_Result_1);//Return type: void 
	}
}
