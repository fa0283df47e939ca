/*
 * Runs one golf ball through a turn cycle. Aiming (TurnSelf) leads to a power meter that swings
 * between PoweringUp and PoweringDown, then a Fire coroutine applies an impulse, and the ball
 * stays Moving until the rigidbody sleeps or leaves the bounds box. Update branches on the state,
 * and Stop records a respawn spot and may aim along a Seeker flow field, leaving the state at
 * TurnOpp until StartTurn is called. Trigger callbacks let lifts carry the ball. Collision sounds
 * come from matching the hit material against three material lists. SetReferences must supply a
 * player before any aiming state, since Update calls it without a null check.
 */
using EZCameraShake;
using FlowPathfinding;
using Lean;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider), typeof(MeshRenderer))]
[RequireComponent(typeof(Rigidbody), typeof(AudioSource))]
public class BallController : MonoBehaviour
{
    // Components
    private AudioSource audioSource;
    private MeshRenderer rend;
    private Rigidbody body;
    private Seeker seeker;
    private Camera mainCam;
    private OutlineSystem outline;
    private PlayerController player;
    private TrailController trail;
    private TrackController track;
    private ShadowProjector shadow;

    // Variables
    private BallState state;
    /// <summary>
    /// Precomputed triangle data for one mesh; CheckCollision reuses it only when the hit
    /// collider's sharedMesh is that same mesh.
    /// </summary>
    private CachedMesh cachedMesh;
    private SmartPool poolFXFire;
    private SmartPool poolFXHole;
    private SmartPool poolFXConfetti;
    /// <summary>
    /// Filled by Physics.Raycast in CheckCollision and read right after it.
    /// </summary>
    private RaycastHit hit;
    private Color color;
    /// <summary>
    /// Aim direction. Fire scales it by power and maxPower, so its length as well as its heading
    /// sets the shot.
    /// </summary>
    private Vector3 direction;
    /// <summary>
    /// Respawn point used after a fall. While wasOnLift is set, this is in lastLift's local space,
    /// not world space.
    /// </summary>
    private Vector3 lastPos;
    private Vector3 startingPos;
    private Vector3 startingDir;
    private Quaternion lastRot;
    private Plane groundPlane;
    private Ray mouseRay;
    private PlatformMover lift;
    /// <summary>
    /// The lift that lastPos belongs to while wasOnLift is set. Touching another lift changes only
    /// lift.
    /// </summary>
    private PlatformMover lastLift;
    /// <summary>
    /// Time.time before which CheckCollision skips the raycast, so hit sounds are throttled.
    /// </summary>
    private float nextCollisionTime;
    /// <summary>
    /// Meter fraction, nominally 0 to 1. ChangePower adds before the bound is checked, so it can
    /// step slightly past either end for one frame.
    /// </summary>
    private float power;
    private float powerLast;
    /// <summary>
    /// Turn value from SetHorizontal, used only on frames when the input axis reads zero.
    /// </summary>
    private float horizontal;
    /// <summary>
    /// One-shot fire request from SetFire; Update clears it once it has been used.
    /// </summary>
    private bool fire;
    private bool isOnLift;
    private bool wasOnLift;
    /// <summary>
    /// Set by IsOutOfBounds and read by the Stop that Reposition triggers through Reset, then
    /// cleared at the end of Stop.
    /// </summary>
    private bool wasOutOfBounds;
    private int id;
    private int strokes;
    private int layerMaskCollision;
    private int layerMoving;

    // Editor
    [Header("Input")] public string inputHorizontal = "Horizontal";
    public string inputFire = "Jump";
    [Header("Control")] public float powerTime = 2;
    public float rotSpeed = 90;
    public float maxPower = 20;
    public float maxAngularVelocity = 32;
    public Vector3 bounds = new Vector3(100, 5, 100);
    [Header("Audio")] public AudioClip[] sfxHitGrass;
    public AudioClip[] sfxHitConcrete;
    public AudioClip[] sfxHitWood;
    public AudioClip[] sfxClubPutt;
    public AudioClip[] sfxClubSwing;
    public AudioClip[] sfxHole;
    public AudioClip sfxPowerUp;
    public AudioClip sfxPowerDown;
    public AudioClip sfxFall;
    [Header("Collision")] public float collisionPowerLimit = 2;
    public float rayDistance = 0.5f;
    public float minTimeBetweenCollisions = 0.25f;
    [Header("Surfaces")] public List<Material> matGrass;
    public List<Material> matConcrete;
    public List<Material> matWood;
    [Header("Effects")] public string poolNameFXFire = "FXFire";
    public string poolNameFXHole = "FXHole";
    public string poolNameFXConfetti = "FXConfetti";

    #region Monobehaviour
    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        rend = GetComponent<MeshRenderer>();
        body = GetComponent<Rigidbody>();
        seeker = GetComponent<Seeker>();
        mainCam = Camera.main;
        // Bitmask used by the collision raycast. layerMoving is a single layer index, used to
        // compare against a collider's layer in the trigger callbacks.
        layerMaskCollision = LayerMask.GetMask("Level", "Moving");
        layerMoving = LayerMask.NameToLayer("Moving");
    }
    private void Start()
    {
        poolFXFire = SmartPool.GetPoolByName(poolNameFXFire);
        poolFXHole = SmartPool.GetPoolByName(poolNameFXHole);
        poolFXConfetti = SmartPool.GetPoolByName(poolNameFXConfetti);
    }
    private void Update()
    {
        // Check game state
        if (state == BallState.Moving)
        {
            // Falling out takes priority, so a ball that is out of bounds and asleep is respawned
            // rather than stopped in place.
            if (IsOutOfBounds())
            {
                Reposition();
            }
            else if (IsStopped())
            {
                Stop();
            }
            else
            {
                CheckCollision();
                // While the ball rolls, the player model tracks the respawn spot's current world
                // position on a moving lift.
                if (wasOnLift && lastLift.IsMoving() && player.IsActive())
                {
                    player.UpdateOrientation(-direction, lastLift.GetWorldPosition(lastPos));
                }
            }
            return;
        }
        if (state == BallState.TurnSelf || state == BallState.PoweringUp || state == BallState.PoweringDown)
        {
            // Update turn inputs
            float horizontal = Input.GetAxis(inputHorizontal);
            // Keyboard or stick input wins; the on-screen value is a fallback, so the two are
            // never summed.
            if (Mathf.Approximately(horizontal, 0)) { horizontal = this.horizontal; }
            float angle = horizontal * rotSpeed * Time.deltaTime;
            // Rotates about world Y. For example, horizontal 1, rotSpeed 90 and deltaTime 0.02
            // give a turn of 1.8 degrees this frame.
            direction = Quaternion.Euler(0, angle, 0) * direction;
            if (Input.mousePresent)
            {
                bool mouseRight = Input.GetMouseButton(1);
                Cursor.visible = !mouseRight;
                if (mouseRight)
                {
                    Vector3 pos = GetPosition();
                    // Holding the right mouse button aims at the point where the cursor ray meets
                    // a horizontal plane at the ball's height. That point has the ball's y, so the
                    // normalized difference lies flat.
                    groundPlane.SetNormalAndPosition(Vector3.up, pos);
                    mouseRay = mainCam.ScreenPointToRay(Input.mousePosition);
                    if (groundPlane.Raycast(mouseRay, out var distance))
                    {
                        direction = (mouseRay.GetPoint(distance) - pos).normalized;
                    }
                }
            }
            // Ping-pong meter: rising to 1 calls PowerDown, which snaps power to 1 and reverses;
            // falling to 0 calls PowerUp. With powerTime 2, each sweep lasts about 2 seconds.
            if (state == BallState.PoweringUp)
            {
                if (power < 1) { ChangePower(1); }
                else { PowerDown(); }
            }
            else if (state == BallState.PoweringDown)
            {
                if (power > 0) { ChangePower(-1); }
                else { PowerUp(); }
            }
            // The first press starts the meter from TurnSelf, and the second fires at the current
            // power. A mouse click is ignored while LeanTouch reports the GUI in use.
            if (Input.GetButtonDown(inputFire) || fire ||
                Input.mousePresent && Input.GetMouseButtonDown(0) && !LeanTouch.GuiInUse)
            {
                if (state == BallState.TurnSelf) { PowerUp(); }
                else { StartCoroutine(Fire()); }
                // Clearing the flag makes one SetFire(true) count as a single press.
                if (fire) { fire = false; }
            }
            if (player.IsActive())
            {
                player.UpdateOrientation(-direction, transform.position, horizontal);
            }
        }
        else if (state == BallState.Firing)
        {
            if (player.IsActive())
            {
                player.UpdateOrientation(-direction, body.position);
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == layerMoving)
        {
            // Remembers the lift from the last Moving-layer trigger entered; lastLift is only
            // updated from this in Stop.
            lift = other.GetComponent<PlatformMover>();
            isOnLift = true;
        }
    }
    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.layer == layerMoving && isOnLift && lift.IsMoving())
        {
            // Carries the ball by the lift's per-frame displacement while the lift moves.
            body.MovePosition(body.position + lift.GetVelocity() * Time.deltaTime);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == layerMoving && isOnLift)
        {
            isOnLift = false;
        }
    }
    #endregion

    #region Public
    /// <summary>
    /// The flags are cleared before Reset because Reset ends in Stop, which then takes its plain
    /// branch and stores the world position as the first respawn spot. Awake must already have run
    /// so that body exists.
    /// </summary>
    public void Initialize(int id, int layer, Color color, CachedMesh cachedMesh,
        Vector3 forward, Vector3 position, Quaternion rotation)
    {
        // Assign attributes
        if (seeker != null)
        {
            seeker.Initialize(position);
        }
        body.maxAngularVelocity = maxAngularVelocity;
        this.id = id;
        this.color = color;
        this.cachedMesh = cachedMesh;
        gameObject.layer = layer;
        startingPos = position;
        startingDir = forward;
        strokes = 0;
        isOnLift = false;
        wasOnLift = false;
        Reset(position, rotation);
    }
    public void SetReferences(OutlineSystem outlineSystem, TrailController trailController,
        TrackController trackController, ShadowProjector shadowProjector, PlayerController playerController)
    {
        outline = outlineSystem;
        trail = trailController;
        track = trackController;
        shadow = shadowProjector;
        player = playerController;
    }

    public void Pause()
    {
        if (outline != null) { outline.gameObject.SetActive(false); }
        audioSource.Pause();
        // Disabling the component stops Update, so state and power freeze until Resume.
        enabled = false;
    }
    public void Resume()
    {
        if (outline != null) { outline.gameObject.SetActive(true); }
        audioSource.UnPause();
        enabled = true;
    }

    public void Disable()
    {
        // Hides and freezes the ball after it is holed. IsActive reports false afterwards because
        // it reads the renderer flag cleared here.
        PlaySfx(sfxHole[Random.Range(0, sfxHole.Length)], 1, false);
        if (poolFXHole != null)
        {
            GameObject particleObj = poolFXHole.SpawnItem(GetPosition(), Quaternion.Euler(-90, 0, 0));
            ParticleController particleController = particleObj.GetComponent<ParticleController>();
            particleController.Reset(poolFXHole);
        }
        if (poolFXConfetti != null)
        {
            GameObject particleObj = poolFXConfetti.SpawnItem(GetPosition() + Vector3.up, Quaternion.Euler(-90, 0, 0));
            ParticleController particleController = particleObj.GetComponent<ParticleController>();
            particleController.Reset(poolFXConfetti);
        }
        CameraShaker.Instance.Shake(CameraShakePresets.Bump);
        enabled = false;
        rend.enabled = false;
        body.isKinematic = true;
        if (trail != null) { trail.gameObject.SetActive(false); }
        if (track != null) { track.gameObject.SetActive(false); }
        if (shadow != null) { shadow.gameObject.SetActive(false); }
        if (outline != null) { outline.gameObject.SetActive(false); }
    }
    public void Finish()
    {
        SetState(BallState.Finished);
    }

    public bool IsActive()
    {
        return rend.enabled;
    }

    public Seeker GetSeeker()
    {
        return seeker;
    }
    public Color GetColor()
    {
        return color;
    }
    public BallState GetState()
    {
        return state;
    }
    public Vector3 GetPosition()
    {
        return transform.position;
    }
    public Vector3 GetVelocity()
    {
        return body.velocity;
    }
    public Vector3 GetDirection()
    {
        return direction;
    }
    public float GetSize()
    {
        return transform.localScale.x;
    }
    public float GetPower()
    {
        return power;
    }
    public float GetLastPower()
    {
        // Returns the last shot's power only while IAPManager reports the last-shot indicator
        // product as not purchasable; otherwise it returns 0.
        return !IAPManager.IsProductPurchasable(IAPManager.productIdLastShotIndicator) ? powerLast : 0;
    }
    public int GetId()
    {
        return id;
    }
    public int GetStrokes()
    {
        return strokes;
    }

    public void SetFire(bool value)
    {
        fire = value;
    }
    public void SetHorizontal(float value)
    {
        horizontal = value;
    }

    public void StartTurn()
    {
        // The player model is activated only if it agrees to. The state becomes TurnSelf either
        // way, so input resumes.
        if (player.ShouldActivate(transform.position))
        {
            player.Activate(-direction, transform.position);
        }
        SetState(BallState.TurnSelf);
    }
    #endregion

    #region Private
    private void Reset(Vector3 position, Quaternion rotation)
    {
        // Both the body and the transform are set so the move takes effect this frame, before the
        // physics step syncs them.
        body.position = position;
        body.rotation = rotation;
        transform.position = position;
        transform.rotation = rotation;
        Stop();
    }
    private void SetState(BallState value)
    {
        state = value;
    }
    private bool IsOutOfBounds()
    {
        // Symmetric box around the origin with no upper y limit. For example, with bounds.y 5,
        // only dropping below y -5 counts as a fall.
        wasOutOfBounds = body.position.x < -bounds.x || body.position.x > bounds.x ||
            body.position.y < -bounds.y ||
            body.position.z < -bounds.z || body.position.z > bounds.z;
        return wasOutOfBounds;
    }
    private bool IsStopped()
    {
        return body.IsSleeping();
    }
    private bool IsAtStartingPos()
    {
        Vector3 pos = GetPosition();
        // Per-axis approximate comparison, so only a ball left exactly on its spawn point gets
        // startingDir back.
        return Mathf.Approximately(pos.x, startingPos.x) &&
            Mathf.Approximately(pos.y, startingPos.y) &&
            Mathf.Approximately(pos.z, startingPos.z);
    }
    private void Stop()
    {
        // Reset direction if at starting position
        if (IsAtStartingPos())
        {
            direction = startingDir;
        }
        // Set direction to ideal
        else if (seeker != null)
        {
            Vector3 pos = GetPosition();
            Vector2 value;
            int loop = 0;
            // Samples the flow field up to 10 times. The first sample is at the exact position,
            // and later ones are jittered by up to 1 unit in x and z. A zero vector means no flow
            // there.
            do
            {
                value = seeker.GetFlowValueFromPosition(pos);
                pos = GetPosition();
                pos.x += Random.Range(-1f, 1f);
                pos.z += Random.Range(-1f, 1f);
                loop++;
            } while (Mathf.Approximately(value.x, 0) && Mathf.Approximately(value.y, 0) && loop < 10);
            // If every sample was zero, the ball falls back to the course's starting direction.
            if (Mathf.Approximately(value.x, 0) && Mathf.Approximately(value.y, 0))
            {
                direction = startingDir;
            }
            else
            {
                // Flow x and y map to world x and z; direction.y keeps its previous value.
                direction.x = value.x;
                direction.z = value.y;
            }
        }
        // Update reposition transform if on or leaving a lift
        if (isOnLift || wasOnLift)
        {
            // The ball has left the lift and came to rest without falling, so the new spot is
            // plain world space and the lift link is dropped.
            if (!isOnLift && !wasOutOfBounds)
            {
                lastPos = body.position;
                wasOnLift = false;
                lift = null;
            }
            else
            {
                // A ball that fell was put back on lastLift, so the spot stays on that lift.
                if (isOnLift) { lastLift = lift; }
                // Stored relative to the lift so that a later fall respawns on the platform
                // wherever it has moved.
                lastPos = lastLift.GetLocalPosition(body.position);
                wasOnLift = true;
            }
        }
        else
        {
            lastPos = body.position;
            wasOnLift = false;
            lift = null;
        }

        lastRot = body.rotation;
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
        // A kinematic body stays put until Fire releases it.
        body.isKinematic = true;
        wasOutOfBounds = false;
        // TurnOpp hands control away; nothing in Update acts on it until StartTurn.
        SetState(BallState.TurnOpp);
    }
    private void Reposition()
    {
        PlaySfx(sfxFall, 0.5f, false);
        // Counts the fall in the per-player level statistics indexed by id.
        GameManager.levelStatistics.players[GetId()].falls++;
        // Reset runs Stop while wasOutOfBounds is still set, so a ball that fell from a lift keeps
        // its lift-local respawn spot.
        Reset(wasOnLift ? lastLift.GetWorldPosition(lastPos) : lastPos, lastRot);
    }
    private void ChangePower(float dir)
    {
        // Linear ramp. With powerTime 2 and deltaTime 0.016, power changes by 0.008 per frame.
        power += dir * Time.deltaTime / powerTime;
    }
    private void PowerUp()
    {
        PlaySfx(sfxPowerUp, 0.25f, true);
        power = 0;
        SetState(BallState.PoweringUp);
    }
    private void PowerDown()
    {
        PlaySfx(sfxPowerDown, 0.25f, true);
        power = 1;
        SetState(BallState.PoweringDown);
    }
    private IEnumerator Fire()
    {
        // Entering Firing at once keeps Update from re-triggering during the swing wait, and
        // StopSfx ends the looping meter sound.
        SetState(BallState.Firing);
        StopSfx();
        if (track != null) { track.Clear(); }
        if (player.IsActive())
        {
            player.Fire(power);
            yield return new WaitForSeconds(player.GetWaitTime(power));
        }
        // A shot below half power plays a putt clip; anything else plays a swing clip.
        PlaySfx(power < 0.5f ?
            sfxClubPutt[Random.Range(0, sfxClubPutt.Length)] :
            sfxClubSwing[Random.Range(0, sfxClubSwing.Length)],
            1, false);
        if (poolFXFire != null)
        {
            GameObject particleObj = poolFXFire.SpawnItem(GetPosition(), Quaternion.Euler(-90, 0, 0));
            ParticleController particleController = particleObj.GetComponent<ParticleController>();
            particleController.Reset(poolFXFire);
        }
        body.isKinematic = false;
        // Impulse size is power times maxPower times the length of direction. For example, power
        // 0.5 with maxPower 20 gives an impulse of 10 on a unit direction.
        body.AddForce(direction * power * maxPower, ForceMode.Impulse);
        powerLast = power;
        power = 0;
        strokes++;
        GameManager.levelStatistics.players[GetId()].strokes++;
        SetState(BallState.Moving);
    }
    private void CheckCollision()
    {
        float velocity = body.velocity.magnitude;
        float time = Time.time;
        // Slow rolls and hits within the cooldown make no sound.
        if (velocity < collisionPowerLimit || time < nextCollisionTime) { return; }
        // Casts a short ray along the current velocity to find what the ball is about to strike.
        if (Physics.Raycast(GetPosition(), body.velocity.normalized,
            out hit, rayDistance, layerMaskCollision))
        {
            // Find collided surface material
            Material hitMat = null;
            MeshCollider meshCollider = hit.collider as MeshCollider;
            if (meshCollider != null)
            {
                Mesh mesh = meshCollider.sharedMesh;
                if (mesh == null) { return; }

                // Get mesh data (either from cache or newly generated)
                int[] triangles;
                int[][] subMeshTris;

                if (cachedMesh != null && cachedMesh.mesh == mesh)
                {
                    triangles = cachedMesh.triangles;
                    subMeshTris = cachedMesh.subMeshTris;
                }
                else
                {
                    triangles = mesh.triangles;
                    // When there is no cache for this mesh, the triangle lists are read from the
                    // mesh on every such hit.
                    subMeshTris = new int[mesh.subMeshCount][];
                    for (int i = 0; i < subMeshTris.Length; i++)
                    {
                        subMeshTris[i] = mesh.GetTriangles(i);
                    }
                }

                // Material slots line up with submeshes, so the submesh holding the hit triangle
                // selects the material.
                int hitSubMesh = MathUtils.FindSubmeshForTriangleIndex(triangles, subMeshTris, hit.triangleIndex);
                if (hitSubMesh < 0) { return; }

                MeshRenderer meshRenderer = meshCollider.GetComponent<MeshRenderer>();
                if (meshRenderer != null && hitSubMesh >= 0 && hitSubMesh < meshRenderer.sharedMaterials.Length)
                {
                    hitMat = meshRenderer.sharedMaterials[hitSubMesh];
                }
            }
            else
            {
                // For a non-mesh collider, the first material of a renderer on the object, its
                // parents or its children is used.
                Renderer renderer = hit.transform.GetComponent<Renderer>();
                if (renderer == null && hit.transform.parent != null)
                {
                    renderer = hit.transform.GetComponentInParent<Renderer>();
                }
                if (renderer == null && hit.transform.childCount > 0)
                {
                    renderer = hit.transform.GetComponentInChildren<Renderer>();
                }
                if (renderer != null)
                {
                    hitMat = renderer.sharedMaterials[0];
                }
            }
            if (hitMat != null)
            {
                AudioClip[] sfx = null;
                if (matGrass.Contains(hitMat))
                {
                    sfx = sfxHitGrass;
                }
                else if (matConcrete.Contains(hitMat))
                {
                    sfx = sfxHitConcrete;
                }
                else if (matWood.Contains(hitMat))
                {
                    sfx = sfxHitWood;
                }
                if (sfx != null)
                {
                    // Volume scales with speed. For example, speed 10 with maxPower 20 plays at
                    // 0.5.
                    PlaySfx(sfx[Random.Range(0, sfx.Length)], velocity / maxPower, false);
                }
            }
            // The cooldown starts on any ray hit, even one that finds no matching material.
            nextCollisionTime = time + minTimeBetweenCollisions;
        }
    }
    private void PlaySfx(AudioClip clip, float volume, bool loop)
    {
        // There is one AudioSource, so each call replaces whatever clip is playing, including the
        // looping meter sound.
        audioSource.clip = clip;
        audioSource.loop = loop;
        audioSource.volume = volume;
        audioSource.Play();
    }
    private void StopSfx()
    {
        audioSource.Stop();
    }
    #endregion
}
