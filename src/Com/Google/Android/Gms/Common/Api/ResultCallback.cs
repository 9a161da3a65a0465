/*
 * Declares a callback interface that receives one result of a Result subtype.
 */
#pragma warning disable 1591

namespace Com.Google.Android.Gms.Common.Api
{
    public interface ResultCallback<R> where R : Result
    {
        void onResult(R arg_Result_1);
    }
}

#pragma warning restore 1591
