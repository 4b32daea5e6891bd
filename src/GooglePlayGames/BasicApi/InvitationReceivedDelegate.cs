namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Used when showing a dialog indicating an invitation has been
    /// received.  When the player presses Accept, this method will be
    /// invoked with <c>shouldAutoAccept</c> set to true.  Otherwise, when
    /// the player presses Cancel, this method will be invoked with
    /// <c>shouldAutoaccept</c> set to false. In the case that an auto-accept
    /// came through, the notification will not show, and the value will be
    /// true. <c>shouldAutoAccept</c>
    /// will be true.
    /// </summary>
    /// <param name="invitation">The Invitation associated with this
    /// notification.</param>
    /// <param name="shouldAutoAccept">If set to <c>true</c>, this method
    /// was called because an automatic accept has been received.</param>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
