/*
 * Runs an action and, on any exception, asks the user through a dialog whether to try again. It
 * loops until the action succeeds or the user declines. Declining returns nothing, null or
 * default, depending on the overload.
 */
using System;
using System.Threading.Tasks;

namespace AlroDor.Extensions
{
    internal static class Retry
    {
        public static void Do(Action action)
        {
            var retry = false;
            do
            {
                try
                {
                    action();
                    retry = false;
                }
                catch (Exception ex)
                {
                    retry = Outlook.Dialogs.DialogManager.ShowRetryAfterError(ex);
                }
            }
            while (retry);
        }

        /// <summary>
        /// Only exceptions thrown while action() creates the task are caught; the returned task is
        /// passed back as it is.
        /// </summary>
        public static Task<T> Do<T>(Func<Task<T>> action)
        {
            do
            {
                try
                {
                    return action();
                }
                catch (Exception ex)
                {
                    var retry = Outlook.Dialogs.DialogManager.ShowRetryAfterError(ex);
                    if (!retry)
                    {
                        // When the user declines, a null task is returned, so an awaiting caller
                        // must check for null first.
                        return null;
                    }
                }
            }
            while (true);
        }

        public static T Do<T>(Func<T> action)
        {
            do
            {
                try
                {
                    return action();
                }
                catch (Exception ex)
                {
                    var retry = Outlook.Dialogs.DialogManager.ShowRetryAfterError(ex);
                    if (!retry)
                    {
                        // On decline the result is default(T): null, zero or false. This looks the
                        // same as a real result with that value.
                        return default;
                    }
                }
            }
            while (true);
        }
    }
}
