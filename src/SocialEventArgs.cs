/*
 * Event data carrying either a profile or a login flag; each constructor sets only one of them.
 */
using System;

public class SocialEventArgs : EventArgs
{
    public SocialEventArgs(SocialProfileM profile)
    {
        Profile = profile;
    }

    public SocialEventArgs(Boolean login)
    {
        Login = login;
    }

    public Boolean Login { get; private set; }
    public SocialProfileM Profile { get; private set; }
}
