/*
 * Moves an arrow onto a target's position and shifts its sprite away from that point. It then
 * rotates the whole arrow to face the requested direction while a PingPongMover animates it.
 */
using UnityEngine;

public class TutorialArrow : MonoBehaviour
{
    public SpriteRenderer arrowRenderer;
    public PingPongMover mover;

    public void Init(Transform target, ArrowDirection dir, float arrowDistance, bool uiArrow=true, float leftRightOffset=0.0f)
    {
        transform.position = target.transform.position;
        mover.enabled = false;
        // A negative Y puts the sprite arrowDistance units below the pivot. The rotation set later
        // turns this offset, so the arrow is displaced along the chosen direction.
        arrowRenderer.transform.SetLocalPositionY(-arrowDistance);
        arrowRenderer.transform.SetLocalPositionX(leftRightOffset);
        mover.enabled = true;
        
        if(!uiArrow)
        {
            // Layer 0 is Unity's Default layer.
            arrowRenderer.gameObject.layer = 0;
        }
        switch (dir)
        {
            case ArrowDirection.Left:
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                break;
            case ArrowDirection.Right:
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
                break;
            case ArrowDirection.Down:
                transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
                break;
            // Any direction not listed here keeps the existing local rotation.
            default:
                break;
        }
    }
}
