using System;
using PlayFab.Internal;
using UnityEngine;

/// <summary>
/// Continuous Unit Testing and Integration for Unity
/// </summary>
namespace PlayFab.UUnit
{
    /// <summary>
    /// Limits this marker attribute to methods; it carries no data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UUnitTestAttribute : Attribute { }
}
