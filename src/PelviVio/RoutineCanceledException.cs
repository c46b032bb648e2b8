/*
 * Exception that keeps the RoutineCancellationToken it was created with, so a catch can compare it
 * with a routine's own token.
 */
using System;
using UnityEngine;

namespace PelviVio
{
    public class RoutineCanceledException : OperationCanceledException
    {
        private RoutineCancellationToken _token;

        public RoutineCanceledException(RoutineCancellationToken token)
        {
            this._token = token;
        }

        public RoutineCancellationToken Token
        {
            get
            {
                return this._token;
            }
        }
    }
}
