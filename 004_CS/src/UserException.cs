using System;

namespace CommonCS
{
    /// <summary>An error whose message is meant for the user.</summary>
    public class UserException : Exception
    {
        public UserException(string message) : base(message)
        {
        }
    }

    /// <summary>A failed test of the machine, reported to the user as such.</summary>
    public class TestException : Exception
    {
    }
}
