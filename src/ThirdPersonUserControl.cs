/*
 * Feeds input to the controller every physics step: constant full forward, no turning, and a jump
 * request while the primary mouse button is held.
 */
using UnityEngine;

[RequireComponent(typeof (ThirdPersonController))]
public class ThirdPersonUserControl : MonoBehaviour
{
	private ThirdPersonController m_Character; // A reference to the ThirdPersonController on the object

	private void Start()
    {
		m_Character = GetComponent<ThirdPersonController>();
	}

    private void FixedUpdate()
    {
		float h = 0f;

		bool jump = false;


		if (Input.GetMouseButton(0)) {
			jump = true;			
		}
		
		m_Character.Move(1.0f, h, jump);

    }

}
