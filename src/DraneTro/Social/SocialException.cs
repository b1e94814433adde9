/*
 * Exception the social managers fail their futures with, such as a failed sign-in or missing
 * token.
 */
using System;

namespace DraneTro.Social
{
    public class SocialException : Exception
    {
        public SocialException(string message)
            : base(message)
        {
        }

        public SocialException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
