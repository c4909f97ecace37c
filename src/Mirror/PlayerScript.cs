/*
 * Drives a networked player through a CharacterController. Only the local instance reads keys and
 * moves, while FixedUpdate runs on every instance to decay knockback and advance the fall timer.
 * Double-tapping a or d starts the dash coroutine, which takes over movement through the interupt
 * flag and ends by asking the server to spawn the bz hitbox. Vertical motion is gravity times
 * fallTime, so a jump makes fallTime negative and landing resets it along with the jump and dash
 * counts.
 */
using UnityEngine;

namespace Mirror
{
    public class PlayerScript : NetworkBehaviour
    {
        CharacterController cc;
        Vector3 movement;

        float gravity = -4;
        float fallTime;
        float speed = 2;
        float dashes = 1;
        float jumps;
        float maxJumps = 2;

        /// <summary>
        /// Knockback set by Bounce and added to every Move; FixedUpdate shrinks it back to zero.
        /// </summary>
        public Vector3 outsideForce = Vector3.zero;

        bool doubleTapA;
        bool doubleTapD;
        float doubleTapTimeA;
        float doubleTapTimeD;

        [Header("Effects: ")]
        public ParticleSystem dashEffect;

        [Header("Hitbox ")]
        public GameObject bz;

        bool interupt = false;
        bool isThrown = false;

        // Start is called before the first frame update
        void Start()
        {
            cc = gameObject.GetComponent<CharacterController>();
        }

        /// <summary>
        /// Update skips input while interupt is set, so the player holds still with no gravity for
        /// 0.2 s, slides one unit per frame toward direction for 0.2 s, then gets gravity and
        /// control back.
        /// </summary>
        System.Collections.IEnumerator dash(float direction)
        {
            if (!interupt && direction != 0)
            {
                float gravSave = gravity;
                float speedSave = speed;
                interupt = true;
                gravity = 0;
                movement = new Vector3(0, 0, 0);
                dashEffect.Emit(15);
                yield return new WaitForSeconds(0.2f);
                movement = new Vector3(1 * direction, 0, 0);
                yield return new WaitForSeconds(0.2f);
                CmdBounce();
                fallTime = 0;
                gravity = gravSave;
                interupt = false;
                speed = speedSave;
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!isLocalPlayer)
            {
                return;
            }    
            
            if(!interupt)
            {
                movement = new Vector3(0, 0, 0);

                //dash input
                if (Input.GetKeyDown("a"))
                {
                    //start double tap timer
                    if (!doubleTapA)
                    {
                        doubleTapA = true;
                        doubleTapTimeA = Time.time;
                    }
                    //check to see if double tapped in correct time
                    else if (Time.time - doubleTapTimeA > 2 || dashes <= 0)
                    {
                        doubleTapA = false;
                    }
                    //dash
                    else
                    {
                        dashes--;
                        doubleTapA = false;
                        StartCoroutine(dash(-1));
                    }
                }
                if (Input.GetKeyDown("d"))
                {
                    if (!doubleTapD)
                    {
                        doubleTapD = true;
                        doubleTapTimeD = Time.time;
                    }
                    else if (Time.time - doubleTapTimeD > 2 || dashes <= 0)
                    {
                        doubleTapD = false;
                    }
                    else
                    {
                        dashes--;
                        doubleTapD = false;
                        StartCoroutine(dash(1));
                    }
                }

                //left right movement, none once a dash has begun
                if (!interupt && Mathf.Abs(Input.GetAxis("Horizontal")) > 0)
                {
                    movement.x = Input.GetAxis("Horizontal") * speed * 0.1f;
                }

                //jump
                if (Input.GetKey("space") && jumps > 0 && fallTime > 0)
                {
                    jumps--;
                    fallTime = -0.1f;
                }
            }



            movement.y = gravity * fallTime;
            cc.Move(movement + outsideForce);
        }

        void FixedUpdate()
        {
            //calculate force from attacks
            float outsideFactor = 0.2f;
            if (outsideForce.magnitude > 0)
            {
                // Each step divides the force by 1.2 and zeroes components under 0.2. An x push of
                // 2 goes 1.67, 1.39 and so on, and reaches zero on the 13th step.
                outsideForce.x = outsideForce.x / (1 + outsideFactor);
                outsideForce.y = outsideForce.y / (1 + outsideFactor);
                outsideForce.z = outsideForce.z / (1 + outsideFactor);

                if (Mathf.Abs(outsideForce.x) < outsideFactor)
                {
                    outsideForce.x = 0;
                }
                if (Mathf.Abs(outsideForce.y) < outsideFactor)
                {
                    outsideForce.y = 0;
                }
                if (Mathf.Abs(outsideForce.z) < outsideFactor)
                {
                    outsideForce.z = 0;
                }
            }

            //gravity
            if (!cc.isGrounded)
            {
                // Stopping near 1 limits the fall to about 4 units per frame.
                if (fallTime < 1)
                {
                    fallTime += (Time.fixedDeltaTime / 4);
                }
            }
            else
            {
                // Landing refills two jumps and one dash and ends the fall.
                jumps = maxJumps;
                dashes = 1;
                fallTime = 0;
            }
        }

        /// <summary>
        /// Runs on the server: creates the bz hitbox at the player and spawns it on all clients.
        /// </summary>
        [Command]
        void CmdBounce()
        {
            GameObject b = Instantiate(bz, transform.position, transform.rotation);
            NetworkServer.Spawn(b.gameObject);
        }

        private void OnControllerColliderHit(ControllerColliderHit hit)
        {
            if (hit.transform.tag == "Boundry")
            {
                // The controller is turned off around the teleport so that it does not overwrite
                // the new position.
                cc.enabled = false;
                transform.position = new Vector3(0, 0, 2.033f);
                cc.enabled = true;
            }
        }
    }
}
