/*
 * Declares SocialEventHandler, an event delegate that takes a sender and SocialEventArgs.
 */
using UnityEngine;

public delegate void SocialEventHandler(object sender, SocialEventArgs e);
