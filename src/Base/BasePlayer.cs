/*
 * Drives a player's life cycle in a Unity scene. The player waits hidden and frozen until wake
 * input starts play, then moves between alive and dead, reviving at its captured start position
 * after a cooldown while lives remain. Update runs the state machine and input on the frame clock.
 * FixedUpdate refreshes six directional contact flags from thin box probes around the collider and
 * then calls the velocity hook, so that hook sees fresh flags. ManageInput and UpdateVelocity are
 * virtual hooks that do nothing here.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace Base
{
    /// <summary>
    /// Subclasses supply movement by overriding ManageInput and UpdateVelocity, and they may
    /// replace the wake check in ListenToWakeInput.
    /// </summary>
    public class BasePlayer : BaseMonoBehaviour
    {
        // Public variables
        public int playerNum;

        /// <summary>
        /// Die takes one life per accepted death. Revive does nothing once this reaches 0, so the
        /// player then stays dead.
        /// </summary>
        [HideInInspector]
        public int lives = 1000;
        /// <summary>
        /// Starts true, so the player counts as dead before play begins. StartPlaying revives
        /// directly rather than waiting on the dead cooldown.
        /// </summary>
        [HideInInspector]
        public bool dead = true;
        /// <summary>
        /// False until StartPlaying. While false, Update only polls for wake input and FixedUpdate
        /// skips all physics work.
        /// </summary>
        [HideInInspector]
        public bool playing = false;
        /// <summary>
        /// While true, Die refuses to act. Update clears it when currentInvulnerableCooldown runs
        /// out.
        /// </summary>
        [HideInInspector]
        public bool invulnerable = false;
        /// <summary>
        /// Awake overwrites this with the object's scene position, and every Revive teleports the
        /// player back here.
        /// </summary>
        [HideInInspector]
        public Vector3 startPos = Vector3.zero;
        [HideInInspector]
        public float health = 100;
        [HideInInspector]
        public float maxHealth = 100;
        [HideInInspector]
        public float energy = 100;
        [HideInInspector]
        public float maxEnergy = 100;
        [HideInInspector]
        public int score = 0;

        // Protected variables
        protected float deadCooldown = 1f;
        /// <summary>
        /// Seconds left before Update calls Revive. Die sets it from deadCooldown, so by default a
        /// death keeps the player out for about 1 second.
        /// </summary>
        protected float currentDeadCooldown = 0f;
        /// <summary>
        /// Each Revive copies this into currentInvulnerableCooldown. At 0, the first Update after a
        /// revive finds the timer already at or below 0 and clears invulnerable, so spawn
        /// protection lasts about one frame unless a subclass raises this value.
        /// </summary>
        protected float invulnerableCooldown = 0f;
        protected float currentInvulnerableCooldown = 0f;
        protected MeshRenderer meshRenderer;
        protected CapsuleCollider capsuleCollider;
        protected BoxCollider boxCollider;
        protected SphereCollider sphereCollider;
        protected Rigidbody rigidBody;
        /// <summary>
        /// Half thickness of each probe, because Physics.CheckBox takes half extents. Each probe is
        /// therefore 0.002 units thick.
        /// </summary>
        protected float collideBoxHalfSize = 0.001f;
        /// <summary>
        /// Distance from a collider face to the probe centre. Combined with the half size, each
        /// probe spans from exactly the face to 0.002 units outside it.
        /// </summary>
        protected float collideBoxOffset = 0.001f;
        /// <summary>
        /// Layer bitmask for the probes. The value 1 sets only bit 0, so only objects on layer 0
        /// count as contacts.
        /// </summary>
        protected int collideLayerMask = 1;
        /// <summary>
        /// UpdateCollisions writes these in FixedUpdate for UpdateVelocity to read. They keep their
        /// last values while the player is dead or not playing.
        /// </summary>
        protected bool collidingUp = false, collidingDown = false, collidingRight = false, collidingLeft = false, collidingFront = false, collidingBack = false;
        /// <summary>
        /// All input handling is gated through ShouldReactToInput. Awake adds a listener if none
        /// exists, so Update calls it without a null check.
        /// </summary>
        protected BaseInputListener inputListener;

        /// <summary>
        /// Caches components and puts the player into the hidden, frozen state it holds before
        /// play.
        /// </summary>
        protected virtual void Awake()
        {
            inputListener = GetComponent<BaseInputListener>();
            if (inputListener == null)
            {
                inputListener = gameObject.AddComponent<BaseInputListener>();
            }

            // The start position is captured before anything moves, so respawns return to where
            // the object was placed in the scene.
            meshRenderer = GetComponentInChildren<MeshRenderer>();
            startPos = transform.position;
            if (meshRenderer != null)
            {
                meshRenderer.enabled = false;
            }

            // Any of these may be null, and every later use checks for that. UpdateCollisions uses
            // the first one present, in box, capsule, sphere order.
            rigidBody = gameObject.GetComponent<Rigidbody>();
            capsuleCollider = gameObject.GetComponent<CapsuleCollider>();
            boxCollider = gameObject.GetComponent<BoxCollider>();
            sphereCollider = gameObject.GetComponent<SphereCollider>();

            // Turns off the colliders and makes the body kinematic, so the unspawned player
            // neither collides nor falls.
            EnableController(false);
        }

        /// <summary>
        /// Runs the per-frame state machine. When not playing, it waits for wake input. When dead,
        /// it counts down to a revive. When alive, it ticks invulnerability and then hands control
        /// to ManageInput.
        /// </summary>
        protected virtual void Update()
        {
            if (playing)
            {
                if (dead)
                {
                    // Once the timer is spent, Revive is retried every frame. With no lives left,
                    // Revive does nothing, so the player stays in this branch indefinitely.
                    if (currentDeadCooldown <= 0f)
                    {
                        Revive();
                    }
                    else
                    {
                        currentDeadCooldown -= Time.deltaTime;
                    }
                }
                else
                {
                    // Invulnerability is updated before input, so ManageInput in the same frame
                    // sees the current flag.
                    if (invulnerable)
                    {
                        if (currentInvulnerableCooldown <= 0f)
                        {
                            invulnerable = false;
                            SetColorAlpha(1f, false);
                        }
                        else
                        {
                            currentInvulnerableCooldown -= Time.deltaTime;
                            SetColorAlpha(0.5f, false);
                        }
                    }

                    // Input is processed only while alive. Any input while dead is ignored until
                    // Revive.
                    if (inputListener.ShouldReactToInput())
                    {
                        ManageInput();
                    }
                }
            }
            else
            {
                // The wake check goes through the same listener gate as input during play.
                if (inputListener.ShouldReactToInput())
                {
                    ListenToWakeInput();
                }
            }
        }

        /// <summary>
        /// Runs on the physics step. The probes run first so that UpdateVelocity works from this
        /// step's contacts rather than the previous step's.
        /// </summary>
        protected virtual void FixedUpdate()
        {
            if (playing && !dead)
            {
                UpdateCollisions();
                UpdateVelocity();
            }
        }

        /// <summary>
        /// The guard means that holding Space across several frames does not revive a player who is
        /// already playing.
        /// </summary>
        public virtual void StartPlaying()
        {
            if (!playing)
            {
                playing = true;
                Revive();
            }
        }

        /// <summary>
        /// Restores a full-health, invulnerable player at startPos and turns physics back on. With
        /// no lives left, it changes nothing, and dead stays true.
        /// </summary>
        public virtual void Revive()
        {
            if (lives > 0)
            {
                EnableController(true);
                dead = false;
                invulnerable = true;
                energy = maxEnergy;
                health = maxHealth;
                // Starts the spawn-protection timer that Update counts down.
                currentInvulnerableCooldown = invulnerableCooldown;
                if (meshRenderer != null)
                {
                    meshRenderer.enabled = true;
                }
                SetPos(startPos.x, startPos.y, startPos.z, false);
            }
        }

        /// <summary>
        /// Health drops by the damage amount, and the check below is the only floor. A negative
        /// damage raises health, with no cap at maxHealth.
        /// </summary>
        public virtual void TakeDamage(float damage)
        {
            health -= damage;
            // Health is clamped to 0 before Die is called. If Die refuses because the player is
            // invulnerable or not playing, the player stays alive at 0 health, and the next hit
            // calls Die again.
            if (health <= 0)
            {
                health = 0;
                Die();
            }
        }

        /// <summary>
        /// Takes effect only for a live, playing, non-invulnerable player. Repeated calls during
        /// one death therefore change nothing and cost only one life.
        /// </summary>
        public virtual void Die()
        {
            if (playing && !dead && !invulnerable)
            {
                EnableController(false);
                dead = true;
                health = 0;
                energy = 0;
                // Starting from 1000 lives, the 1000th death leaves 0, and every later Revive is
                // skipped.
                lives -= 1;
                invulnerable = false;
                if (meshRenderer != null)
                {
                    meshRenderer.enabled = false;
                }
                // Update counts this down before calling Revive.
                currentDeadCooldown = deadCooldown;
            }
        }

        /// <summary>
        /// Switches every collider present together with the rigidbody's kinematic mode. Any
        /// missing component is skipped.
        /// </summary>
        protected virtual void EnableController(bool enable)
        {
            if (enable)
            {
                if (capsuleCollider != null)
                {
                    capsuleCollider.enabled = true;
                }
                if (boxCollider != null)
                {
                    boxCollider.enabled = true;
                }
                if (sphereCollider != null)
                {
                    sphereCollider.enabled = true;
                }

                if (rigidBody != null)
                {
                    // Turning off kinematic mode lets the physics engine move the body again.
                    rigidBody.isKinematic = false;
                }
            }
            else
            {
                if (capsuleCollider != null)
                {
                    capsuleCollider.enabled = false;
                }
                if (boxCollider != null)
                {
                    boxCollider.enabled = false;
                }
                if (sphereCollider != null)
                {
                    sphereCollider.enabled = false;
                }

                if (rigidBody != null)
                {
                    // Kinematic mode stops gravity and forces from moving the body while dead or
                    // before play.
                    rigidBody.isKinematic = true;
                }
            }
        }

        /// <summary>
        /// Fills the six contact flags using Physics.CheckBox probes placed just outside each face
        /// of the collider's world bounds. Only the first collider present is used, in box,
        /// capsule, sphere order.
        /// </summary>
        protected virtual void UpdateCollisions()
        {
            if (boxCollider != null)
            {
                float pX = boxCollider.bounds.center.x;
                float pY = boxCollider.bounds.center.y;
                float pZ = boxCollider.bounds.center.z;

                float top = boxCollider.bounds.max.y;
                float bottom = boxCollider.bounds.min.y;
                float left = boxCollider.bounds.min.x;
                float right = boxCollider.bounds.max.x;
                float front = boxCollider.bounds.min.z;
                float back = boxCollider.bounds.max.z;

                // Probe half extents along each face are 40% of the bounds size, so each probe
                // covers 80% of the face. For a 1 x 2 x 1 box, the half extents are 0.4, 0.8 and
                // 0.4, so the side probes cover y from centre minus 0.8 to centre plus 0.8. That
                // stops 0.2 short of the top and bottom edges. The arithmetic is floating point,
                // so nothing truncates.
                float width = boxCollider.bounds.size.x * 4 / 10;
                float height = boxCollider.bounds.size.y * 4 / 10;
                float depth = boxCollider.bounds.size.z * 4 / 10;

                // The up and down probes are flat slabs over the top and bottom faces. Left and
                // right use the x extremes, while front and back use the minimum and maximum z.
                collidingUp = Physics.CheckBox(new Vector3(pX, top + collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize, depth), Quaternion.identity, collideLayerMask);
                collidingDown = Physics.CheckBox(new Vector3(pX, bottom - collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize, depth), Quaternion.identity, collideLayerMask);
                collidingLeft = Physics.CheckBox(new Vector3(left - collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize, height, depth), Quaternion.identity, collideLayerMask);
                collidingRight = Physics.CheckBox(new Vector3(right + collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize, height, depth), Quaternion.identity, collideLayerMask);
                collidingFront = Physics.CheckBox(new Vector3(pX, pY, front - collideBoxOffset), new Vector3(width, height, collideBoxHalfSize), Quaternion.identity, collideLayerMask);
                collidingBack = Physics.CheckBox(new Vector3(pX, pY, back + collideBoxOffset), new Vector3(width, height, collideBoxHalfSize), Quaternion.identity, collideLayerMask);
            }
            else if (capsuleCollider != null)
            {
                float pX = capsuleCollider.bounds.center.x;
                float pY = capsuleCollider.bounds.center.y;
                float pZ = capsuleCollider.bounds.center.z;

                float top = capsuleCollider.bounds.max.y;
                float bottom = capsuleCollider.bounds.min.y;
                float left = capsuleCollider.bounds.min.x;
                float right = capsuleCollider.bounds.max.x;
                float front = capsuleCollider.bounds.min.z;
                float back = capsuleCollider.bounds.max.z;

                float width = capsuleCollider.bounds.size.x * 4 / 10;
                float height = capsuleCollider.bounds.size.y * 4 / 10;
                float depth = capsuleCollider.bounds.size.z * 4 / 10;

                collidingUp = Physics.CheckBox(new Vector3(pX, top + collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize, depth), Quaternion.identity, collideLayerMask);
                collidingDown = Physics.CheckBox(new Vector3(pX, bottom - collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize, depth), Quaternion.identity, collideLayerMask);
                collidingLeft = Physics.CheckBox(new Vector3(left - collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize, height, depth), Quaternion.identity, collideLayerMask);
                collidingRight = Physics.CheckBox(new Vector3(right + collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize, height, depth), Quaternion.identity, collideLayerMask);
                collidingFront = Physics.CheckBox(new Vector3(pX, pY, front - collideBoxOffset), new Vector3(width, height, collideBoxHalfSize), Quaternion.identity, collideLayerMask);
                collidingBack = Physics.CheckBox(new Vector3(pX, pY, back + collideBoxOffset), new Vector3(width, height, collideBoxHalfSize), Quaternion.identity, collideLayerMask);
            }
            else if (sphereCollider != null)
            {
                float pX = sphereCollider.bounds.center.x;
                float pY = sphereCollider.bounds.center.y;
                float pZ = sphereCollider.bounds.center.z;

                float top = sphereCollider.bounds.max.y;
                float bottom = sphereCollider.bounds.min.y;
                float left = sphereCollider.bounds.min.x;
                float right = sphereCollider.bounds.max.x;
                float front = sphereCollider.bounds.min.z;
                float back = sphereCollider.bounds.max.z;

                float width = sphereCollider.bounds.size.x * 4 / 10;
                float height = sphereCollider.bounds.size.y * 4 / 10;
                float depth = sphereCollider.bounds.size.z * 4 / 10;

                collidingUp = Physics.CheckBox(new Vector3(pX, top + collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize, depth), Quaternion.identity, collideLayerMask);
                collidingDown = Physics.CheckBox(new Vector3(pX, bottom - collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize, depth), Quaternion.identity, collideLayerMask);
                collidingLeft = Physics.CheckBox(new Vector3(left - collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize, width, depth), Quaternion.identity, collideLayerMask);
                collidingRight = Physics.CheckBox(new Vector3(right + collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize, width, depth), Quaternion.identity, collideLayerMask);
                collidingFront = Physics.CheckBox(new Vector3(pX, pY, front - collideBoxOffset), new Vector3(width, height, collideBoxHalfSize), Quaternion.identity, collideLayerMask);
                collidingBack = Physics.CheckBox(new Vector3(pX, pY, back + collideBoxOffset), new Vector3(width, height, collideBoxHalfSize), Quaternion.identity, collideLayerMask);
            }
            else
            {
                // With no collider at all, every flag is forced to false rather than left stale.
                collidingLeft = false;
                collidingRight = false;
                collidingUp = false;
                collidingDown = false;
                collidingFront = false;
                collidingBack = false;
            }
        }

        /// <summary>
        /// Update calls this each frame while the player is alive and the listener allows input. It
        /// is empty here.
        /// </summary>
        protected virtual void ManageInput()
        {

        }

        /// <summary>
        /// FixedUpdate calls this right after UpdateCollisions. It is empty here.
        /// </summary>
        protected virtual void UpdateVelocity()
        {

        }

        /// <summary>
        /// The default wake check: holding Space starts play through StartPlaying.
        /// </summary>
        protected virtual void ListenToWakeInput()
        {
            if (Input.GetKey(KeyCode.Space))
            {
                StartPlaying();
            }
        }

        /// <summary>
        /// Draws the probes in the editor, with a red cube for the collider's bounds and green
        /// boxes for the six probe volumes.
        /// </summary>
        protected virtual void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.red;
            // Looks up the colliders directly rather than using the cached fields, because gizmos
            // are also drawn in edit mode when Awake has not run.
            BoxCollider boxCollider = GetComponent<BoxCollider>();

            if (boxCollider != null)
            {
                float pX = boxCollider.bounds.center.x;
                float pY = boxCollider.bounds.center.y;
                float pZ = boxCollider.bounds.center.z;

                float top = boxCollider.bounds.max.y;
                float bottom = boxCollider.bounds.min.y;
                float right = boxCollider.bounds.max.x;
                float left = boxCollider.bounds.min.x;
                float front = boxCollider.bounds.min.z;
                float back = boxCollider.bounds.max.z;

                // DrawWireCube takes a full size while CheckBox takes half extents. Using 4/5 and
                // collideBoxHalfSize * 2 here therefore draws the same 80% face coverage and 0.002
                // thickness as the probes.
                float width = boxCollider.bounds.size.x * 4 / 5;
                float height = boxCollider.bounds.size.y * 4 / 5;
                float depth = boxCollider.bounds.size.z * 4 / 5;

                Gizmos.DrawWireCube(transform.position, boxCollider.bounds.size);
                Gizmos.color = Color.green;
                Gizmos.DrawWireCube(new Vector3(pX, top + collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize * 2, depth));
                Gizmos.DrawWireCube(new Vector3(pX, bottom - collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize * 2, depth));
                Gizmos.DrawWireCube(new Vector3(right + collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize * 2, height, depth));
                Gizmos.DrawWireCube(new Vector3(left - collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize * 2, height, depth));
                Gizmos.DrawWireCube(new Vector3(pX, pY, front - collideBoxOffset), new Vector3(width, height, collideBoxHalfSize * 2));
                Gizmos.DrawWireCube(new Vector3(pX, pY, back + collideBoxOffset), new Vector3(width, height, collideBoxHalfSize * 2));
            }

            // Unlike UpdateCollisions, this draws both the box and the capsule when both exist. A
            // sphere collider gets no gizmo.
            CapsuleCollider capsuleCollider = GetComponent<CapsuleCollider>();

            if (capsuleCollider != null)
            {
                float pX = capsuleCollider.bounds.center.x;
                float pY = capsuleCollider.bounds.center.y;
                float pZ = capsuleCollider.bounds.center.z;

                float top = capsuleCollider.bounds.max.y;
                float bottom = capsuleCollider.bounds.min.y;
                float right = capsuleCollider.bounds.max.x;
                float left = capsuleCollider.bounds.min.x;
                float front = capsuleCollider.bounds.min.z;
                float back = capsuleCollider.bounds.max.z;

                float width = capsuleCollider.bounds.size.x * 4 / 5;
                float height = capsuleCollider.bounds.size.y * 4 / 5;
                float depth = capsuleCollider.bounds.size.z * 4 / 5;

                Gizmos.DrawWireCube(transform.position, capsuleCollider.bounds.size);
                Gizmos.color = Color.green;
                Gizmos.DrawWireCube(new Vector3(pX, top + collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize * 2, depth));
                Gizmos.DrawWireCube(new Vector3(pX, bottom - collideBoxOffset, pZ), new Vector3(width, collideBoxHalfSize * 2, depth));
                Gizmos.DrawWireCube(new Vector3(right + collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize * 2, height, depth));
                Gizmos.DrawWireCube(new Vector3(left - collideBoxOffset, pY, pZ), new Vector3(collideBoxHalfSize * 2, height, depth));
                Gizmos.DrawWireCube(new Vector3(pX, pY, front - collideBoxOffset), new Vector3(width, height, collideBoxHalfSize * 2));
                Gizmos.DrawWireCube(new Vector3(pX, pY, back + collideBoxOffset), new Vector3(width, height, collideBoxHalfSize * 2));
            }
        }
    }
}
