/*
 * Base dialog that activates itself and plays a scale-in on Open. On Close it plays a scale-out
 * and then destroys its object. Open and Close share one routine slot, so starting a new
 * transition stops the one still running.
 */
using UnityEngine;
using System.Collections;

public class DADialog : MonoBehaviour
{
    public DADialogManager.DADialogType DialogType;

    private IEnumerator _routine;

    public virtual void Open ()
    {
        gameObject.SetActive( true );
        if ( _routine != null )
        {
            StopCoroutine( _routine );
        }

        _routine = OpenRoutine();
        StartCoroutine( _routine );
    }
    
    public virtual void Close()
    {
        if ( _routine != null )
        {
            StopCoroutine( _routine );
        }

        _routine = CloseRoutine();
        StartCoroutine( _routine );


        // The next dialog is requested as soon as the close starts, not after the scale-out
        // finishes.
        if ( DADialogManager.Instance != null )
        {
            DADialogManager.Instance.NextDialog();
        }
    }

    protected virtual IEnumerator OpenRoutine ()
    {
        ScaleAnimationEffect animationComponent = GetComponent<ScaleAnimationEffect>();

        if ( animationComponent != null )
        {
            yield return StartCoroutine( animationComponent.GetScaleInAnimation() );
        }
        else
        {
            Debug.LogError( "DADialog.OpenRoutine did not have an animation component!" );
            yield return null;
        }

    }

    protected virtual IEnumerator CloseRoutine ()
    {
        ScaleAnimationEffect animationComponent = GetComponent<ScaleAnimationEffect>();

        if ( animationComponent != null )
        {
            yield return StartCoroutine( animationComponent.GetScaleOutAnimation( false ) );
        }
        else
        {
            Debug.LogError( "DADialog.CloseRoutine did not have an animation component!" );
            yield return null;
        }
        // Runs even when no animation component was found, after a one-frame wait, so the dialog
        // is always removed.
        Destroy( transform.gameObject );
    }
}
