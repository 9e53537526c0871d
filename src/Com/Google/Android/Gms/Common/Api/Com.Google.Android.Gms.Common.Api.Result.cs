/*
 * Declares Result, which exposes a Status, and a typed callback that receives one.
 */
namespace Com.Google.Android.Gms.Common.Api
{
	public interface Result
	{
		Status getStatus();
	}

	public interface ResultCallback<R>  where R : Com.Google.Android.Gms.Common.Api.Result
	{
		void onResult(R result);
	}
}
