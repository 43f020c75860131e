using UnityEngine;

/// <summary>
/// This class should be inherited. Handles some checks before performing Action.
/// To perform an action, override InvokeAction().
/// </summary>
[RequireComponent(typeof(Collider))]
public abstract class AbstractActionTrigger : MonoBehaviour
{
    #region Public properties
    
    #endregion

    #region Variables
    private bool isActive = true;
    #endregion

    #region UnityMethods
    private void OnTriggerEnter(Collider other)
    {
        // Unity still sends trigger callbacks to a disabled component, so this check is needed.
        if (!enabled)
        {
            return;
        }
        // A failed IsWorks() leaves the trigger armed for a later entry. A pass disarms it for
        // good before the action runs.
        if (other.gameObject.layer == LayerMask.NameToLayer("Player") && isActive && IsWorks())
        {
            isActive = false;            
            InvokeAction(other);
        }
    }
    #endregion


    #region PublicMethods
    #endregion

    #region PrivateMethods
    protected abstract void InvokeAction(Collider other);

    /// <summary>
    /// If you want some additional checks, override this method. 
    /// </summary>
    protected virtual bool IsWorks()
    {
        return true;
    }
    #endregion
}
