/*
 * The exception the lift call state throws when its camera is missing or its input handling fails;
 * the constructors pass the message and inner exception to Exception.
 */
using System;
using UnityEngine;

namespace ElraTor
{
    public class LiftCriticalException : Exception
    {
        public LiftCriticalException()
        {
        }

        public LiftCriticalException(string message) : base(message)
        {
        }

        public LiftCriticalException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
