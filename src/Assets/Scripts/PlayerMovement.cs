/*
 * Drives a first-person character each frame: a pause toggle gates everything, then crouch,
 * walking, jumping, dashing and gravity are combined into one CharacterController move, followed
 * by countdowns for the dash, upgrade, ultimate and portal that recolour icons held by the shared
 * practice component. Reload, shoot, upgrade, portal, ult and melee are started from Update only
 * while no other action flag is set. The timed ones run as coroutines that animate the hand and
 * clear their own flag when they finish. ShootRay runs before movement each frame: it aims the
 * line renderer from the hand along the camera and, while an ult or portal is armed, previews a
 * circle on a wall face and commits it on left click. Ammo, ult charge and the bullet and enemy
 * lists live on practice, which this class reads and writes.
 */
using UnityEngine;

/// <summary>
/// Awake fetches this component without a null check, so the attribute guarantees it is present on
/// the same GameObject.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    [Header("Cache")]
    public practice pr;

    [Header("Keys")]
    public KeyCode crouchkey;
    public KeyCode jumpkey;
    public KeyCode meleekey;
    /// <summary>
    /// Either melee key starts the same Melee coroutine.
    /// </summary>
    public KeyCode meleekey2;
    public KeyCode Skill1key;
    public KeyCode Skill2key;
    public KeyCode Ultkey;
    public KeyCode Reloadkey;

    [Header("Movement")]
    public float moveSpeed = 6f;
    /// <summary>
    /// Scales the normalized input direction, not the vertical velocity, while airborne, so air
    /// movement runs at 35% of the ground speed and jumps and falls are unaffected.
    /// </summary>
    public float airControlMultiplier = 0.35f;

    [Header("Jump")]
    public float jumpForce = 8f;

    [Header("Gravity")]
    public float gravity = -20f;
    /// <summary>
    /// Downward velocity kept while grounded in place of the accumulated fall speed, so the
    /// controller stays pressed onto the ground without gravity building up across frames.
    /// </summary>
    public float groundSnapForce = -2f;

    [Header("Crouch")]
    public float crouchHeight = 1f;
    public float crouchSpeedMultiplier = 0.5f;

    [Header("Camera")]
    public Transform cameraRoot;

    [Header("Dash")]
    public float dashForce = 2F;
    public float dashDuration = 4F;
    public float dashDelay = 8F;
    /// <summary>
    /// One timer serves both dash phases: it is reset to 0 at each phase change, so it measures the
    /// dash first and then its cooldown.
    /// </summary>
    private float dashTimer;
    /// <summary>
    /// The upgrade cooldown starts when the Upgrade coroutine finishes. portalDuration is how long
    /// a placed portal stays open and portalDelay its cooldown, both measured on portalTimer from
    /// placement. ultDuration is how long Ulting stays true after placement.
    /// </summary>
    public float upgradeDelay = 10F;
    public float portalDelay = 8f;
    public float portalDuration = 8f;
    public float ultDuration = 8f;

    //Private variables
    CharacterController controller;
    /// <summary>
    /// Only the y component is ever changed, so this carries just jump and gravity; horizontal
    /// motion is rebuilt from input every frame and added on top in Update.
    /// </summary>
    Vector3 velocity;
    float originalHeight;
    float originalCameraY;
    bool isCrouching;
    /// <summary>
    /// Set on the jump frame so the ground snap cannot overwrite the jump velocity and a dash
    /// cannot start that frame; cleared on the first frame the controller reports airborne.
    /// </summary>
    bool justJumped;
    bool isDashing;
    /// <summary>
    /// True during the dash cooldown; a new dash cannot start until it clears.
    /// </summary>
    bool Dashed;
    /// <summary>
    /// Each busy flag is set when its coroutine starts and cleared at its end; while any is set,
    /// Update starts no other action.
    /// </summary>
    bool isReloading;
    bool isShooting;
    bool isUpgrading;
    /// <summary>
    /// True while the upgrade cooldown runs; Upgrade cannot start again until it clears.
    /// </summary>
    bool Upgraded;

    [Header("LayForAttack")]
    public float maxDistance = 0.3f;
    /// <summary>
    /// hitLayer filters the aim ray; wallLayer filters the longer placement rays, 30 units for the
    /// ult and 20 for the portal.
    /// </summary>
    public LayerMask hitLayer;
    public LayerMask wallLayer;
    public LineRenderer lineRenderer;
    public Camera fpsCamera;
    public GameObject hand;
    //------------------------Esc------------------------
    public bool PAUSE = false;
    public GameObject ESCwindow;
    //------------------------Melee------------------------
    [Header("MELEE")]
    private bool Ismeleeing = false;
    public GameObject bulletPrefab2;
    //------------------------Shoot------------------------
    [Header("Attack")]
    public GameObject bulletPrefab;
    //------------------------Upgrade------------------------

    private float upgradeTimer;
    /// <summary>
    /// Shot cooldown, counted down every frame, and shooting needs it below zero. Committing an ult
    /// or portal sets it to 0.1, so the click that commits it does not also fire later in the same
    /// Update.
    /// </summary>
    private float delay = 0;
    //------------------------Porting------------------------
    [Header("Portal")]
    public LineRenderer portal_lineRenderer;
    private float portalTimer;
    /// <summary>
    /// preparingPortal is set by Skill2key and keeps the portal preview running until a click
    /// commits it. Portaling is true while the portal is open, up to portalDuration, and Portaled
    /// stays true from placement until portalDelay ends.
    /// </summary>
    private bool preparingPortal = false;
    private bool Portaling = false;
    private bool Portaled = false;
    public CapsuleCollider portal_Capsule;
    /// <summary>
    /// Renderer of the wall that last received a portal; Update restores its layer and material
    /// when the portal expires.
    /// </summary>
    public MeshRenderer nowportalmesh;
    public Material wall_basic;
    public Material wall_portal;
    //------------------------Ulting------------------------
    [Header("Ulti")]
    public LineRenderer ult_lineRenderer;
    private float ultTimer;
    /// <summary>
    /// Set when the ult is armed; ShootRay previews the ult circle while it is true and clears it
    /// on commit.
    /// </summary>
    private bool preparingUlt = false;
    public bool Ulting = false;
    /// <summary>
    /// Centre and wall normal of the committed ult circle, stored when the click commits it.
    /// </summary>
    public Vector3 ult_center;
    public Vector3 ult_normal;
    //------------------------soundset------------------------
    [Header("o")]
    public AudioSource kill;
    /// <summary>
    /// Caches the standing controller height and camera Y, so HandleCrouch can restore them exactly
    /// after a crouch.
    /// </summary>
    void Awake()
    {
        controller = GetComponent<CharacterController>();
        originalHeight = controller.height;

        if (cameraRoot != null)
            originalCameraY = cameraRoot.localPosition.y;
    }

    void Update()
    {
        // Paused: the cursor is freed and the early return skips movement, countdowns and action
        // starts for this frame.
        if (PAUSE == true)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PAUSE = false;
                ESCwindow.SetActive(false);
            }
            return;
        }
        // Unpaused: the cursor is locked every frame. Pressing Escape here pauses only from the
        // next frame, because the rest of this frame still runs.
        if (PAUSE == false)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                PAUSE = true;
                ESCwindow.SetActive(true);
            }
        }
        delay -= Time.deltaTime;
        // Runs before the action checks, so the aim end point that Shoot uses and any ult or
        // portal commit from this frame's click are settled first.
        ShootRay();
        ///-------------------------Movement---------------------------
        HandleCrouch();

        float x = Input.GetAxisRaw("Horizontal");
        float z = Input.GetAxisRaw("Vertical");

        // Normalized so diagonal input is no faster than straight input; with no input the zero
        // vector stays zero.
        Vector3 move =
            (transform.right * x + transform.forward * z).normalized;

        float speed = moveSpeed;

        if (isDashing)
            speed = moveSpeed * dashForce;

        if (isCrouching)
            speed *= crouchSpeedMultiplier;

        // Air control reduces the direction vector rather than the speed, so the dash and crouch
        // multipliers above still apply in the air.
        if (!controller.isGrounded)
            move *= airControlMultiplier;

        if (controller.isGrounded)
        {
            // Replaces the fall speed on landing but skips the jump frame, where velocity.y is
            // already positive.
            if (!justJumped && velocity.y < 0)
                velocity.y = groundSnapForce;

            if (!isCrouching && Input.GetKeyDown(jumpkey))
            {
                velocity.y = jumpForce;
                justJumped = true;
                // Jumping during a dash ends it early and starts its cooldown straight away.
                if (isDashing)
                {
                    isDashing = false;
                    Dashed = true;
                    dashTimer = 0f;
                }
            }
            // A dash starts only on the ground, while standing, not on the jump frame, and only
            // when neither dashing nor cooling down.
            if (!isCrouching && Input.GetKeyDown(Skill1key) && !justJumped && !isDashing && !Dashed)
            {
                isDashing = true;
                dashTimer = 0f;
            }
        }
        else
            justJumped = false;

        // Gravity is added every frame, grounded ones included; e.g. grounded at -2, one 0.016 s
        // frame gives -2 + -20 * 0.016 = -2.32 before Move, and the snap resets it next frame.
        velocity.y += gravity * Time.deltaTime;

        Vector3 finalVelocity =
            (move * speed) + velocity;

        // Velocities are per second, so they are scaled by frame time here; Move applies
        // collisions and updates isGrounded for the next frame.
        controller.Move(finalVelocity * Time.deltaTime);
        // The dash time advances after the move. Once it passes dashDuration, the timer is reset
        // and reused by the cooldown block below, which starts counting in the same frame.
        if (isDashing)
        {
            pr.shift_icon.color = Color.yellow;
            dashTimer += Time.deltaTime;
            if (dashTimer > dashDuration)
            {
                isDashing = false;
                Dashed = true;
                dashTimer = 0f;
            }
        }
        if (Dashed)
        {
            pr.shift_delay.gameObject.SetActive(true);
            dashTimer += Time.deltaTime;
            // Remaining cooldown is rounded up, e.g. 8 - 5.3 = 2.7 shows 3.
            pr.shift_delay.text = Mathf.CeilToInt(dashDelay - dashTimer).ToString();
            if (dashTimer > dashDelay)
            {
                Dashed = false;
                dashTimer = 0f;
                pr.shift_delay.gameObject.SetActive(false);
                pr.shift_icon.color = Color.white;
            }
        }
        ///-------------------------Upgrade Timer---------------------------
        if (Upgraded)
        {
            // While the upgrade cooldown runs, the icon stays yellow and counts down the same way
            // as the dash.
            pr.rightclick_icon.color = Color.yellow;
            pr.rightclick_delay.gameObject.SetActive(true);
            upgradeTimer += Time.deltaTime;
            pr.rightclick_delay.text = Mathf.CeilToInt(upgradeDelay - upgradeTimer).ToString();
            if (upgradeTimer > upgradeDelay)
            {
                Upgraded = false;
                upgradeTimer = 0f;
                pr.rightclick_delay.gameObject.SetActive(false);
                pr.rightclick_icon.color = Color.white;
            }
        }
        else
        {
            // Off cooldown, the right-click icon is white only if at least one tracked bullet
            // exists to redirect, matching the condition for starting Upgrade, and gray otherwise.
            if (pr.bullet.Count >= 1)
            {
                pr.rightclick_icon.color = Color.white;
            }
            else
            {
                pr.rightclick_icon.color = Color.gray;
            }
        }
        ///-------------------------Ulti Timer---------------------------
        if (Ulting)
        {
            // The ult expires after ultDuration seconds, hiding its circle; ultTimer is reset so
            // the next ult starts from zero.
            ultTimer += Time.deltaTime;
            if (ultDuration <= ultTimer)
            {
                ultTimer = 0;
                ult_lineRenderer.gameObject.SetActive(false);
                Ulting = false;
            }
        }
        ///-------------------------Portal Timer---------------------------
        if (Portaled)
        {
            // One timer covers both the open portal, until portalDuration, and the cooldown, until
            // portalDelay; with both at 8 s the portal closes and the cooldown ends within a frame
            // of each other.
            portalTimer += Time.deltaTime;
            pr.e_delay.text = Mathf.CeilToInt(portalDelay - portalTimer).ToString();
            if (Portaling && portalDuration <= portalTimer)
            {
                Portaling = false;
                portal_lineRenderer.gameObject.SetActive(false);
                portal_Capsule.gameObject.SetActive(false);
                // Undoes the layer and material swap made on the wall when the portal was placed.
                nowportalmesh.gameObject.layer = 6;
                nowportalmesh.material = wall_basic;
            }
            if (portalTimer > portalDelay)
            {
                portalTimer = 0f;
                Portaled = false;
                pr.e_delay.gameObject.SetActive(false);
                pr.e_icon.color = Color.white;
            }
        }
        //-------------------------Shoot---------------------------------
        if (!isReloading && !isShooting && !isUpgrading && !preparingUlt && !preparingPortal && !Ismeleeing)
        {
            //-------------------------Reload---------------------------------
            if (pr.AMMO == 0 || (Input.GetKeyDown(Reloadkey) && pr.AMMO != 20))
            {
                // The else-if chain starts at most one action per frame, with reload first. Reload
                // starts by itself at 0 ammo, or on Reloadkey unless the magazine already holds
                // the 20 that Reload refills.
                isReloading = true;
                StartCoroutine(Reload());
            }
            //-------------------------Shoot---------------------------------
            else if (Input.GetMouseButtonDown(0) && pr.AMMO >= 1 && delay < 0)
            {
                // Ammo is taken inside the coroutine, after the hand animation, not here.
                isShooting = true;
                StartCoroutine(Shoot());
            }
            //-------------------------Upgrade---------------------------------
            else if (Input.GetMouseButtonDown(1) && pr.bullet.Count >= 1 && !Upgraded)
            {
                // Needs at least one tracked bullet and no running cooldown; the cooldown begins
                // only when the coroutine ends.
                isUpgrading = true;
                StartCoroutine(Upgrade());
            }
            //-------------------------Porting---------------------------------
            else if (Input.GetKeyDown(Skill2key) && !Portaling && !Portaled)
            {
                // Only arms placement; the portal timers and cooldown start when ShootRay commits
                // on a click.
                pr.e_icon.color = Color.yellow;
                preparingPortal = true;
            }
            //-------------------------Ulting---------------------------------
            else if (Input.GetKeyDown(Ultkey) && pr.ULT >= 99.99f && !Ulting)
            {
                // The full charge is spent when the ult is armed, before it is placed.
                pr.ULT = 0;
                preparingUlt = true;
            }
            //-------------------------Melee-----------------------------
            else if (Input.GetKeyDown(meleekey) || Input.GetKeyDown(meleekey2))
            {
                Ismeleeing = true;
                StartCoroutine(Melee());
            }
        }

    }
    /// <summary>
    /// Applies crouch state only on transitions, so height and camera are written once per press
    /// and once per release. Both branches also force the camera root's local x and z to 0.
    /// </summary>
    private void HandleCrouch()
    {
        if(Input.GetKey(crouchkey))
        {
            if (!isCrouching)
            {
                isCrouching = true;

                controller.height = crouchHeight;

                if (cameraRoot != null)
                {
                    cameraRoot.localPosition =
                        new Vector3(0f, originalCameraY * 0.5f, 0f);
                }
            }
        }
        else
        {
            if (isCrouching)
            {
                isCrouching = false;

                controller.height = originalHeight;

                if (cameraRoot != null)
                {
                    cameraRoot.localPosition =
                        new Vector3(0f,
                        originalCameraY,
                        0f);
                }
            }
        }
    }
    /// <summary>
    /// Every frame, draws the aim line from the hand to the first hitLayer hit within maxDistance,
    /// or to the point maxDistance along the camera forward. Then previews whichever of ult or
    /// portal is armed, with the ult taking precedence.
    /// </summary>
    void ShootRay()
    {

        // 화면 중앙 발사
        Vector3 origin = fpsCamera.transform.position;
        Vector3 direction = fpsCamera.transform.forward;
        Vector3 handPosition = hand.transform.position;


        Ray ray = new Ray(origin, direction);

        // Raycast 처리
        if (Physics.Raycast(ray, out RaycastHit hit, maxDistance, hitLayer))
        {

            lineRenderer.SetPosition(0, handPosition);
            lineRenderer.SetPosition(1, hit.point);
        }
        else
        {
            // 안 맞으면 최대거리 지점
            lineRenderer.SetPosition(0, handPosition);
            lineRenderer.SetPosition(1, origin + direction * maxDistance);

        }
        //-------------------------Ult---------------------------------
        if (preparingUlt)
        {
            // Only near-vertical wall faces qualify: the normal must be between 80 and 100 degrees
            // from up, so floors and ceilings hide the preview. If the wall ray hits nothing, the
            // preview is left as it was.
            if (Physics.Raycast(ray, out RaycastHit hit1, 30, wallLayer))
            {
                float angle = Vector3.Angle(hit1.normal, Vector3.up);
                if (angle > 80 && angle < 100)
                {
                    ult_lineRenderer.gameObject.SetActive(true);

                    BoxCollider box = hit1.collider as BoxCollider;
                    int segments = 64; // 원 정점 수
                    float radius = 2f;

                    Vector3 centerWorld = hit1.point;
                    Vector3 normal = hit1.normal;

                    // Tangent and bitangent form a perpendicular unit pair lying in the wall
                    // plane, so cos and sin along them trace a circle flat on the wall.
                    Vector3 tangent = Vector3.Cross(normal, Vector3.up);
                    if (tangent.sqrMagnitude < 0.001f) // 혹시 normal이 Vector3.up일 경우
                        tangent = Vector3.Cross(normal, Vector3.right);
                    tangent.Normalize();

                    Vector3 bitangent = Vector3.Cross(normal, tangent);

                    // The last of the segments + 1 points, at angle 2π, lands on the first, which
                    // closes the loop.
                    ult_lineRenderer.positionCount = segments + 1; // 닫힌 원

                    bool fullyOnFace = true;

                    // Each of the 65 points is tested against the hit face, and a single point
                    // outside makes the placement invalid; e.g. a radius-2 circle centred 1 unit
                    // from a wall edge fails.
                    for (int i = 0; i <= segments; i++)
                    {
                        float angle2 = (float)i / segments * Mathf.PI * 2f;
                        Vector3 offset = (Mathf.Cos(angle2) * tangent + Mathf.Sin(angle2) * bitangent) * radius;

                        Vector3 pos = centerWorld + offset;
                        ult_lineRenderer.SetPosition(i, pos);

                        // 박스 로컬 좌표 체크
                        Vector3 localPos = box.transform.InverseTransformPoint(pos);

                        // Half extents come from the unscaled box size, which matches the local
                        // point because InverseTransformPoint removes the box's scale.
                        Vector3 halfSize = box.size * 0.5f;

                        if (!IsPointOnFace(localPos, halfSize, normal, box.transform))
                            fullyOnFace = false;
                    }

                    // Green means valid and a click commits it; red means part of the circle
                    // leaves the face.
                    if (fullyOnFace)
                    {
                        ult_lineRenderer.startColor = Color.green;
                        ult_lineRenderer.endColor = Color.green;
                        if (Input.GetMouseButtonDown(0)) // 좌클릭
                        {
                            delay = 0.1f;
                            ult_lineRenderer.startColor = Color.black;
                            ult_lineRenderer.endColor = Color.black;
                            preparingUlt = false;
                            ult_normal = normal;
                            ult_center = centerWorld;
                            Ulting = true;
                        }
                    }
                    else
                    {
                        ult_lineRenderer.startColor = Color.red;
                        ult_lineRenderer.endColor = Color.red;
                    }
                }
                else
                    ult_lineRenderer.gameObject.SetActive(false);
            }
        }
        //-------------------------Porting---------------------------------
        else if (preparingPortal)
        {
            // Same placement test as the ult, with a 1-unit radius and a 20-unit range. Committing
            // also fits the capsule into the wall, swaps the wall's layer and material, and
            // restarts portalTimer.
            if (Physics.Raycast(ray, out RaycastHit hit1, 20, wallLayer))
            {
                float angle = Vector3.Angle(hit1.normal, Vector3.up);
                if (angle > 80 && angle < 100)
                {
                    portal_lineRenderer.gameObject.SetActive(true);

                    BoxCollider box = hit1.collider as BoxCollider;
                    int segments = 64; // 원 정점 수
                    float radius = 1f;

                    Vector3 centerWorld = hit1.point;
                    Vector3 normal = hit1.normal;

                    /// -------------------------------
                    // 원의 norm 벡터 설정 (접선 벡터)
                    // -------------------------------
                    Vector3 tangent = Vector3.Cross(normal, Vector3.up);
                    if (tangent.sqrMagnitude < 0.001f) // 혹시 normal이 Vector3.up일 경우
                        tangent = Vector3.Cross(normal, Vector3.right);
                    tangent.Normalize();

                    Vector3 bitangent = Vector3.Cross(normal, tangent);

                    portal_lineRenderer.positionCount = segments + 1; // 닫힌 원

                    bool fullyOnFace = true;

                    for (int i = 0; i <= segments; i++)
                    {
                        float angle2 = (float)i / segments * Mathf.PI * 2f;
                        Vector3 offset = (Mathf.Cos(angle2) * tangent + Mathf.Sin(angle2) * bitangent) * radius;

                        Vector3 pos = centerWorld + offset;
                        portal_lineRenderer.SetPosition(i, pos);

                        // 박스 로컬 좌표 체크
                        Vector3 localPos = box.transform.InverseTransformPoint(pos);

                        Vector3 halfSize = box.size * 0.5f;

                        if (!IsPointOnFace(localPos, halfSize, normal, box.transform))
                            fullyOnFace = false;
                    }

                    if (fullyOnFace)
                    {
                        portal_lineRenderer.startColor = Color.green;
                        portal_lineRenderer.endColor = Color.green;
                        if (Input.GetMouseButtonDown(0)) // 좌클릭
                        {
                            delay = 0.1f;
                            portal_lineRenderer.startColor = Color.blue;
                            portal_lineRenderer.endColor = Color.blue;
                            preparingPortal = false;
                            Portaling = true;
                            Portaled = true;
                            // Radius 1 here matches the previewed circle, so the capsule's width
                            // equals the drawn ring.
                            FitCylinderToFaceCircle(portal_Capsule.transform, centerWorld, normal, radius, box);
                            box.gameObject.layer = 11;
                            // Stored so that Update can restore this wall's material and layer
                            // when the portal expires.
                            nowportalmesh = box.GetComponent<MeshRenderer>();
                            nowportalmesh.material = wall_portal;

                            portalTimer = 0f;
                            portal_Capsule.gameObject.SetActive(true);
                            pr.e_delay.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        portal_lineRenderer.startColor = Color.red;
                        portal_lineRenderer.endColor = Color.red;
                    }
                }
                else
                    portal_lineRenderer.gameObject.SetActive(false);
            }
        }
    }

    // 로컬 좌표의 점이 박스의 해당 면 위에 있는지 확인
    private bool IsPointOnFace(Vector3 localPos, Vector3 halfSize, Vector3 worldNormal, Transform cubeTransform)
    {
        // Turns the world normal into box space to find the hit face: a component above 0.9 picks
        // the x or y face, and anything else counts as a z face. The point only has to fall within
        // the other two half extents, with 0.01 of slack; depth along the normal is not checked.
        // Example: halfSize (0.5, 1.5, 2) on an x face with local point (0.5, 1.2, 2.005) passes,
        // since 2.005 ≤ 2.01.
        Vector3 localNormal = cubeTransform.InverseTransformDirection(worldNormal).normalized;

        if (Mathf.Abs(localNormal.x) > 0.9f)
            return Mathf.Abs(localPos.y) <= halfSize.y + 0.01f &&
                   Mathf.Abs(localPos.z) <= halfSize.z + 0.01f;

        if (Mathf.Abs(localNormal.y) > 0.9f)
            return Mathf.Abs(localPos.x) <= halfSize.x + 0.01f &&
                   Mathf.Abs(localPos.z) <= halfSize.z + 0.01f;

        return Mathf.Abs(localPos.x) <= halfSize.x + 0.01f &&
               Mathf.Abs(localPos.y) <= halfSize.y + 0.01f;
    }

    public static void FitCylinderToFaceCircle(Transform cylinder, Vector3 center, Vector3 normal, float radius, BoxCollider box)
    {
        // Sinks a cylinder-shaped transform through the wall at the circle. Its up axis turns to
        // the normal, and its centre moves inward by half the wall thickness, which is the box
        // size along the face axis times lossyScale. For a shape 2 units tall at scale 1, a y
        // scale of thickness/2 spans the wall exactly. Example: size z 1 and lossyScale z 0.5 give
        // thickness 0.5, a 0.25 inward shift, y scale 0.25 and xz scale 2 for radius 1.
        Transform boxTransform = box.transform;

        // 1) 벽 법선을 박스 로컬 좌표로 변환
        Vector3 localNormal = boxTransform.InverseTransformDirection(normal).normalized;

        // 2) 박스 로컬에서 법선 방향이 어떤 축인지 판별
        float thickness; // 해당 축의 두께 (박스 스케일 포함)
        if (Mathf.Abs(localNormal.x) > 0.9f)
            thickness = box.size.x * boxTransform.lossyScale.x; // x축 방향
        else if (Mathf.Abs(localNormal.y) > 0.9f)
            thickness = box.size.y * boxTransform.lossyScale.y; // y축 방향
        else
            thickness = box.size.z * boxTransform.lossyScale.z; // z축 방향

        // 3) cylinder를 벽 속으로 이동
        Vector3 offsetPos = center - normal * (thickness * 0.5f);
        Quaternion rot = Quaternion.FromToRotation(Vector3.up, normal);
        Vector3 scale = new Vector3(radius * 2, thickness / 2, radius * 2);

        // 4) cylinder 적용
        cylinder.position = offsetPos;
        cylinder.rotation = rot;
        cylinder.localScale = scale;
    }

    ///-------------------------코루틴(함수)-----Start-----

    public System.Collections.IEnumerator Reload()
    {
        
        // Lowers the hand from y -0.4 to -1 in about 0.5 s, since t grows at 2 per second. It
        // refills ammo to 20 at the bottom and raises the hand back. The fixed assignments after
        // each loop snap exact endpoints because t overshoots 1. Other actions stay blocked for
        // about a second, until isReloading clears.
        float t = 0f;
        while (t <= 1f)
        {
            float y = -0.4f * (1f - t) + -1f * t;
            hand.transform.localPosition = new Vector3(0.52f, y, 0.73f);
            yield return null;
            t += Time.deltaTime * 2;
        }
        pr.AMMO = 20;
        hand.transform.localPosition = new Vector3(0.52f, -1, 0.73f);
        t = 0f;
        while (t <= 1f)
        {
            float y = -1 * (1f - t) + -0.4f * t;
            hand.transform.localPosition = new Vector3(0.52f, y, 0.73f);
            yield return null;
            t += Time.deltaTime * 2;
        }
        hand.transform.localPosition = new Vector3(0.52f, -0.4f, 0.73f);
        isReloading = false;
    }

    public System.Collections.IEnumerator Shoot()
    {
        // Pulls the hand back from z 0.73 to 0.5, thrusts it to 1, then returns it, each leg
        // taking about 1/6 s. Ammo is spent and the bullet spawned only at the end of the thrust.
        float t = 0f;
        while (t <= 1f)
        {
            float z = 0.73f * (1f - t) + (0.5f) * t;
            hand.transform.localPosition = new Vector3(0.52f, -0.4f, z);
            yield return null;
            t += Time.deltaTime * 6;
        }
        hand.transform.localPosition = new Vector3(0.52f, -0.4f, 0.5f);
        t = 0f;
        while (t <= 1f)
        {
            float z = 0.5f * (1f - t) + (1) * t;
            hand.transform.localPosition = new Vector3(0.52f, -0.4f, z);
            yield return null;
            t += Time.deltaTime * 6;
        }
        hand.transform.localPosition = new Vector3(0.52f, -0.4f, 1);
        pr.AMMO -= 1;

        // The copy starts at the prefab's own position and is aimed at the aim line's end point as
        // it stands at spawn time, with a speed vector of length 12 and damage 25.
        GameObject bullet = Instantiate(bulletPrefab);
        bullet.transform.position = bulletPrefab.transform.position;
        Vector3 dirs = (lineRenderer.GetPosition(1) - bullet.transform.position).normalized;
        bullet.GetComponent<bullet>().speed = dirs*12;
        bullet.GetComponent<bullet>().dam = 25f;
        bullet.SetActive(true);
        t = 0f;
        while (t <= 1f)
        {
            float z = 1 * (1f - t) + (0.73f) * t;
            hand.transform.localPosition = new Vector3(0.52f, -0.4f, z);
            yield return null;
            t += Time.deltaTime * 6;
        }
        hand.transform.localPosition = new Vector3(0.52f, -0.4f, 0.73f);
        isShooting = false;
    }

    public System.Collections.IEnumerator Upgrade()
    {
        // Swings the hand's roll from 51 to -115 degrees in about 0.5 s, retargets every tracked
        // bullet at its nearest enemy, then swings back. The cooldown starts only after the return
        // swing.
        float t = 0f;
        while (t <= 1f)
        {
            float z = ((51f) * (1f - t) + (-115f) * t);
            hand.transform.localRotation = Quaternion.Euler(-65, 22.3f, z);
            yield return null;
            t += Time.deltaTime * 2;
        }
        hand.transform.localRotation = Quaternion.Euler(-65, 22.3f, -115);
        if (pr.bullet.Count>0&&pr.enemy.Count>0)
        {
            // Starts with enemy 0 and switches to enemy j whenever its distance is strictly
            // smaller, which Min(dist, d) != dist detects, so ties keep the earlier enemy; e.g.
            // distances 5, 3, 4 pick index 1.
            for(int i=0;i<pr.bullet.Count;i++)
            {
                int l=0;
                float dist = Vector3.Distance(pr.bullet[i].transform.position, pr.enemy[0].transform.position);
                for (int j=0;j<pr.enemy.Count;j++)
                {
                    if (Mathf.Min(dist, Vector3.Distance(pr.bullet[i].transform.position, pr.enemy[j].transform.position)) != dist)
                    {
                        dist = Vector3.Distance(pr.bullet[i].transform.position, pr.enemy[j].transform.position);
                        l = j;
                    }
                }
                Vector3 dirs = (pr.enemy[l].transform.position - pr.bullet[i].transform.position).normalized;
                // The direction is fixed at this moment and is not updated as the enemy moves;
                // speed length 25, scale reset to 1, damage 50.
                pr.bullet[i].GetComponent<bullet>().speed = dirs * 25;
                pr.bullet[i].transform.localScale = new Vector3(1, 1, 1);
                pr.bullet[i].GetComponent<bullet>().dam = 50f;
            }
        }
        t = 0f;
        while (t <= 1f)
        {
            float z = ((-115f) * (1f - t) + (51f) * t);
            hand.transform.localRotation = Quaternion.Euler(-65, 22.3f, z);
            yield return null;
            t += Time.deltaTime * 2;
        }
        hand.transform.localRotation = Quaternion.Euler(-65, 22.3f, 51f);
        pr.rightclick_icon.color = Color.yellow;
        Upgraded = true;
        isUpgrading = false;
    }

    public System.Collections.IEnumerator Melee()
    {
        // Rotates the hand in x and y from -65 to -8.1 over about 1/6 s, spawns a hitting copy of
        // bulletPrefab2 with damage 40, pushes the hand forward, and then returns it.
        float t = 0f;
        while (t <= 1f)
        {
            float x = ((-65f) * (1f - t) + (-8.1f) * t);
            float y = ((-65f) * (1f - t) + (-8.1f) * t);
            hand.transform.localRotation = Quaternion.Euler(x, y, 51);
            yield return null;
            t += Time.deltaTime * 6;
        }
        hand.transform.localRotation = Quaternion.Euler(-8.1f, -1.38f,51f);
        GameObject obj = Instantiate(bulletPrefab2);
        obj.transform.position = bulletPrefab2.transform.position;
        obj.GetComponent<bullet>().dam = 40f;
        // The tiny forward speed barely moves the copy, so it acts at the spot where it was
        // spawned.
        obj.GetComponent<bullet>().speed = this.transform.forward * 0.01f;
        obj.SetActive(true);
        t = 0f;
        while (t <= 1f)
        {
            float z = ((0.73f) * (1f - t) + (1.5f) * t);
            hand.transform.localPosition = new Vector3(0.52f, -0.4f, z);
            yield return null;
            t += Time.deltaTime * 6;
        }
        hand.transform.localPosition = new Vector3(0.52f, -0.4f, 1.5f);
        // The hitting copy exists only during the forward push, roughly 1/6 s.
        Destroy(obj);
        t = 0f;
        while (t <= 1f)
        {
            float x = -8.1f * (1f - t) + (-65) * t;
            float y = -8.1f * (1f - t) + (-65) * t;
            float z = 1.5f * (1f - t) + (0.73f) * t;
            hand.transform.localRotation = Quaternion.Euler(x, y, 51);
            hand.transform.localPosition = new Vector3(0.52f, -0.4f, z);
            yield return null;
            t += Time.deltaTime * 6;
        }
        hand.transform.localRotation = Quaternion.Euler(-65, 22.3f, 51);
        hand.transform.localPosition = new Vector3(0.52f, -0.4f, 0.73f);
        Ismeleeing = false;
    }
    private void OnTriggerEnter(Collider other)
    {
        // Entering a layer-9 trigger moves the player through it along its up axis, to the far
        // side from whichever end is nearer. Height is localScale.y * 2, matching a 2-unit-tall
        // shape; e.g. y scale 0.25 gives height 0.5 and a 1.25-unit jump. The controller is
        // disabled around the move because an enabled CharacterController can override direct
        // position changes.
        if (other.gameObject.layer == 9)
        {
            Vector3 portalPos = other.transform.position;
            Vector3 normal = other.transform.up;

            float portalHeight = other.transform.localScale.y * 2f;

            Vector3 upPos = portalPos + normal * (portalHeight * 0.5f);
            Vector3 downPos = portalPos - normal * (portalHeight * 0.5f);
            GetComponent<CharacterController>().enabled = false;
            if (Vector3.Distance(transform.position, downPos) < Vector3.Distance(transform.position, upPos))
            {
                transform.position += normal * portalHeight * 2.5f;
            }
            else
            {
                transform.position -= normal * portalHeight * 2.5f;
            }
            GetComponent<CharacterController>().enabled = true;
        }
    }
    ///-------------------------코루틴(함수)--Finish--------
}
