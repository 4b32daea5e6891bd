/*
 * Delegate type taking an id, a progress value and a bool completion callback.
 */
namespace GooglePlayGames
{
    using System;
    using UnityEngine;

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
