using System;

namespace MELDERIX.Utility
{
    /// <summary>
    /// Wraps an exception so it can be sent to App Center as a handled error.
    /// </summary>
    public class AppCenterExceptionHandler
    {
        Exception AppException;

        public AppCenterExceptionHandler(Exception exception)
        {
            AppException = exception;
        }

        public void Save()
        {
           Microsoft.AppCenter.Crashes.Crashes.TrackError(AppException);
        }
    }
}
