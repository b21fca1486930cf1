using System;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.OurUtils;

namespace GooglePlayGames.Native
{
    /// <summary>
    /// Utilities for translating callbacks provided by the C# caller into thread-safe
    /// callbacks that can be called within the C++ SDK.
    /// </summary>
    internal static class CallbackUtils
    {
        /// <summary>
        /// Translates a callback function into a callback which is
        /// thread-safe to call within the C++ SDK.
        /// </summary>
        /// <param name="toConvert">Callback function to convert.</param>
        internal static Action<T> ToOnGameThread<T>(Action<T> toConvert)
        {
            if (toConvert == null)
            {
                return delegate
                {
                };
            }
            return delegate(T val)
            {
                PlayGamesHelperObject.RunOnGameThread(delegate
                {
                    toConvert(val);
                });
            };
        }

        /// <summary>
        /// Translates a callback function into a callback which is
        /// thread-safe to call within the C++ SDK. (2-arg version)
        /// </summary>
        /// <param name="toConvert">Callback function to convert.</param>
        internal static Action<T1, T2> ToOnGameThread<T1, T2>(Action<T1, T2> toConvert)
        {
            if (toConvert == null)
            {
                return delegate
                {
                };
            }
            return delegate(T1 val1, T2 val2)
            {
                PlayGamesHelperObject.RunOnGameThread(delegate
                {
                    toConvert(val1, val2);
                });
            };
        }

        /// <summary>
        /// Translates a callback function into a callback which is
        /// thread-safe to call within the C++ SDK. (3-arg version)
        /// </summary>
        /// <param name="toConvert">Callback function to convert.</param>
        internal static Action<T1, T2, T3> ToOnGameThread<T1, T2, T3>(Action<T1, T2, T3> toConvert)
        {
            if (toConvert == null)
            {
                return delegate
                {
                };
            }
            return delegate(T1 val1, T2 val2, T3 val3)
            {
                PlayGamesHelperObject.RunOnGameThread(delegate
                {
                    toConvert(val1, val2, val3);
                });
            };
        }
    }
}
