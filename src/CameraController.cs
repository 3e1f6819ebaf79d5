/*
 * Moves and turns the object each frame from input. While the Fire1 axis is nonzero, the mouse's
 * offset from the screen centre sets the turn rate: the heading around world up turns on every
 * such frame, and the optional elevation pivot tilts only when it is assigned. The horizontal and
 * vertical axes then move the object along its own right and forward axes. Start reads both angles
 * from the current rotations so the first turn continues from the current pose.
 */
using UnityEngine;


    public class CameraController : MonoBehaviour
    {
        public Transform _PivotElevation;
        /// <summary>
        /// Pivot pitch in degrees, clamped to -85..85 while turning.
        /// </summary>
        private float _AngleElevation;
        /// <summary>
        /// Yaw in degrees, wrapped into 0..360 after each turn.
        /// </summary>
        private float _AngleHeading;
		
        public float _WalkSpeed = 10.0f;
        public float _JumpSpeed = 8.0f;
        public float _TurnSpeed = 90.0f;
   
   
        private Vector3 moveDirection = Vector3.zero;
   
        void Start()
        {
            _AngleHeading = transform.rotation.eulerAngles.y;
           
            if (_PivotElevation != null)
            {
                _AngleElevation = _PivotElevation.transform.localRotation.eulerAngles.x;
                // Euler angles read 0 to 360, so a pivot tilted up (350) becomes -10 for the ±85 clamp.
                if (_AngleElevation > 180.0f)
                {
                    _AngleElevation -= 360.0f;
                }
            }
        }
       
        void Update()
        {
            float moveXAxis = Input.GetAxis("Horizontal");
            float moveYAxis = Input.GetAxis("Vertical");
           
           
            float turnAxis  = Input.GetAxis("Fire1");
            if (turnAxis != 0.0f)
            {
                Vector3 middle = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);
                Vector3 deltaTurnAngles = Input.mousePosition - middle;
                Vector3 deltaTurnNormalised = deltaTurnAngles;
                deltaTurnNormalised.Normalize();
       
                // Turn strength ramps to full at 100 pixels: a mouse 50 pixels right gives x 0.5,
                // or 45 degrees per second at a turn speed of 90.
                deltaTurnNormalised *= Mathf.Clamp(deltaTurnAngles.magnitude, 0.0f, 100.0f) * 0.01f;
               
                if (_PivotElevation != null)
                {
                    // Mouse above centre lowers the angle, which tilts the pivot up about its
                    // right axis.
                    _AngleElevation = Mathf.Clamp(_AngleElevation + _TurnSpeed * Time.deltaTime * -deltaTurnNormalised.y, -85.0f, 85.0f);
                    Quaternion updatedElevation = Quaternion.AngleAxis(_AngleElevation, Vector3.right);
                    _PivotElevation.localRotation = updatedElevation;
                 }
               
               
                _AngleHeading  = _AngleHeading + _TurnSpeed * Time.deltaTime * deltaTurnNormalised.x;
                // C# % keeps the sign of the dividend, so adding 360 first turns -5 into 355.
                _AngleHeading = (360.0f + _AngleHeading) % 360.0f;
                transform.rotation = Quaternion.AngleAxis(_AngleHeading, Vector3.up);
            }
           
           
           		moveDirection =  (transform.right * moveXAxis) + (transform.forward * moveYAxis);
                // Any nonzero input, including diagonals, moves at full walk speed, and zero input
                // stays zero.
                moveDirection.Normalize();
                moveDirection *= _WalkSpeed * Time.deltaTime;
				
				transform.position = transform.position + moveDirection;
        }
    }
