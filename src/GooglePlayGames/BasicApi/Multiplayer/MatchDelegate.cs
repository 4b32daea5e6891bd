namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Delegate that is called when an invitation is selected in the
    /// communications UI that the Google Play games service provides.
    /// When the user makes a selection, this method will be invoked with
    /// <c>shouldAutoAccept</c> set to true.  Otherwise, this method will be
    /// invoked with <c>shouldAutoLaunch</c> set to false. In the case that an auto-accept
    /// came through, this will also be invoked, but the SDK automatically starts
    /// the match and the method will not be invoked..
    /// </summary>
    /// <param name="match">The match associated with the user's selection. In
    /// the case of an Auto-launch, this match will be one of the already launched</param>
    /// <param name="shouldAutoLaunch">If set to
    /// <c>true</c>, this method is being invoked because the user made a
    /// selection to start a new match in the invitation/turn based match UI.
    /// </param>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
