using UnityEngine;

/// <summary>
/// The different login types
/// </summary>
public enum LoginType
{
    /// <summary>
    /// Token is 0, so an unset login type reads as Token.
    /// </summary>
    Token,
    Facebook,
    Email
}
