using UnityEngine;

/// <summary>
/// Invokes close action of doors on FastCloseEnabled mode.
/// </summary>
public class CloseDoorActionTrigger : AbstractActionTrigger
{    
    #region Public properties
    public SingleDoor DoorToClose; 
    #endregion

    #region Variables
    #endregion

    #region UnityMethods
    #endregion

    #region PublicMethods
    #endregion

    #region PrivateMethods
    /// <summary>
    /// DoorToClose must be assigned. The base class runs this at most once.
    /// </summary>
    protected override void InvokeAction(Collider other)
    {
        DoorToClose.FastClose();
    }
    #endregion
}
