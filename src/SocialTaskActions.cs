/// Social actions a user can/should do
public enum SocialTaskActions
{
    /// <summary>
    /// Login is 0, so an unset action reads as Login.
    /// </summary>
    Login,
    Like,
    Post,
    Invite
}
