using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Allows preform action, when player is enter into trigger
/// </summary>
public class SimpleActionTrigger : AbstractActionTrigger
{
    #region Events

    public UnityEvent Action;
    #endregion

    #region UnityFunctions

    #endregion

    #region Functions
    /// <summary>
    /// Runs the inspector listeners on the first qualifying player entry.
    /// </summary>
    protected override void InvokeAction(Collider other)
    {
        Action.Invoke();
    }

    #endregion
}
