/*
 * Plain exception type that only passes its message to Exception.
 */
using System;

namespace Game.Util
{
    class EquationException : Exception
    {
        public EquationException(string message) : base(message)
        {

        }
    }
}
