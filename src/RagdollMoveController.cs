/*
 * Sets one body part's Rigidbody2D velocity to moveVector on each physics step, clamped to the
 * parent ragdoll's maxSpeed parameter. It acts only while isControl is set and the parent
 * RagdollController reports isActive; moveVector is written by other code. Start must run first,
 * because it fetches the parent controller and the rigidbody.
 */
using UnityEngine;

public class RagdollMoveController : MonoBehaviour {

    public Vector2 moveVector;

    public bool isControl;

    private RagdollController ragdollController;
    private Rigidbody2D currentRigidbody;

    private int savedParameterSpeed = -1;
    private float savedSpeed = -1;

    void Start () {
        moveVector = new Vector2();
        ragdollController = transform.parent.GetComponent<RagdollController>();
        currentRigidbody = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        if (isControl && ragdollController.isActive)
        {
            float moveVectorMagnitude = moveVector.magnitude;
            float maxSpeed = GetMaxSpeed();
            if (moveVectorMagnitude > maxSpeed)
            {
                float coefficient = maxSpeed / moveVectorMagnitude;
                // Scales moveVector itself, so the clamped value carries into later steps. For
                // example, (6, 8) has magnitude 10; with maxSpeed 5 the coefficient is 0.5, giving
                // (3, 4).
                moveVector *= coefficient;
            }

            currentRigidbody.velocity = moveVector;
        }
    }

    private float GetMaxSpeed()
    {
        int parameterSpeed = ragdollController.totalParameters.maxSpeed;
        // Returns the stored float while the parameter is unchanged; the initial -1 makes the
        // first call store it.
        if (parameterSpeed == savedParameterSpeed)
        {
            return savedSpeed;
        }
        savedParameterSpeed = parameterSpeed;
        savedSpeed = parameterSpeed;
        return savedSpeed;
}
}
