/*
 * Drives the player character: input callbacks store values in fields, and each Update applies bow
 * animation flags, running, facing, ladder climbing and the spike check, then tests for death.
 * Health, poison and slow live both here and on GameManager. Every change is written back and
 * saved, and Start reads them back, so a new scene resumes the same state. Enemy and potion
 * contacts arrive through OnTriggerEnter2D and lead to damage, slowing, poisoning or healing,
 * while Condition displays the values. Menu and pause toggle UI images, and pausing sets timeScale
 * to zero and disables every input action except Pause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    [Header("Moving Settings")]
    [SerializeField] private float MoveSpeed = 5f;
    [SerializeField] private float ClimbSpeed = 5f;
    [SerializeField] private float jumpForce = 5f;
    /// <summary>
    /// Gravity scale that Climb restores whenever the player is off a ladder, replacing the
    /// Rigidbody2D's own setting from the first frame.
    /// </summary>
    [SerializeField] private float gravity = 8f;

    /// <summary>
    /// Last value from OnMove: x drives Run and Turn, and y drives Climb. It keeps its value until
    /// the next callback, so motion continues between input events.
    /// </summary>
    Vector2 movementInput;
    Rigidbody2D rigidBody;
    BoxCollider2D boxCollider;
    /// <summary>
    /// Once false, Update and every input handler return at once, so Die runs only one time.
    /// </summary>
    bool isAlive = true;

    [SerializeField] AudioSource climbAudioSource;

    [Header("Config Settings")]
    [SerializeField] private Image Menu;
    [SerializeField] private Image Pause;
    [SerializeField] private Image Darken;
    [SerializeField] private Button mainMenuButton;
    [SerializeField] private Button quitButton;
    [SerializeField] private Button soundButton;

    bool isOpeningMenu = false;
    bool isPausing = false;

    PlayerInput playerInput;
    InputAction pauseAction;

    [Header("Shooting Settings")]
    [SerializeField] GameObject arrow;
    [SerializeField] Transform arrowSpawnPos;
    [SerializeField] float arrowSpeed = 7f;

    Animator animator;
    bool isClimbing = false;
    bool isHoldingBow = false;
    bool isAiming = false;

    [Header("Health Settings")]
    float currentHealth;
    /// <summary>
    /// Found by type in Start; that Condition receives the health, slowed and poisoned updates.
    /// </summary>
    Condition effect;

    [Header("Status")]
    bool isSlowed = false;
    bool isPoisoned = false;
    /// <summary>
    /// Handle kept so UsePoisonPotion can stop this exact coroutine.
    /// </summary>
    Coroutine poisonRoutine;
    [SerializeField] float slowedSpeed = 1f;
    /// <summary>
    /// MoveSpeed as set in the inspector, captured in Start before any slow applies, so
    /// ResetSlowEffect can put it back.
    /// </summary>
    float normalSpeed;
    [SerializeField] float poisonInterval = 2f;
    [SerializeField] float poisonDamage = 2f;

    void Awake()
    {
        playerInput = GetComponent<PlayerInput>();
        pauseAction = playerInput.actions["Pause"];
    }

    void Start()
    {
        Vector3 savedPosition = GameManager.Instance.LoadPlayerPosition();
        // Only the saved y is applied; x and z keep the player's placement in the scene.
        transform.position = new Vector3(transform.position.x, savedPosition.y, transform.position.z);

        if (GameManager.Instance.soundEffect)
        {
            AudioSource.PlayClipAtPoint(GameManager.Instance.levelStartSFX, Camera.main.transform.position);
        }

        if (Menu != null)
        {
            Menu.gameObject.SetActive(false);
        }

        if (Pause != null)
        {
            Pause.gameObject.SetActive(false);
        }

        if (Darken != null)
        {
            Darken.gameObject.SetActive(false);
        }

        // Health and both status flags come from GameManager, so they carry across scene loads,
        // and they reach the Condition display before any timer starts.
        currentHealth = GameManager.Instance.currentHealth;
        isPoisoned = GameManager.Instance.isPoisoned;
        isSlowed = GameManager.Instance.isSlowed;

        rigidBody = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
        boxCollider = GetComponent<BoxCollider2D>();
        effect = FindObjectOfType<Condition>();

        effect.UpdateHealth(currentHealth);
        effect.SetSlowed(isSlowed);
        effect.SetPoisoned(isPoisoned);

        // Must run before the slowed branch below, otherwise normalSpeed would hold slowedSpeed
        // and the slow could never be undone.
        normalSpeed = MoveSpeed;

        if (isPoisoned)
        {
            // A resumed poison ticks at once, because PoisonDamage deals damage before its first
            // wait.
            poisonRoutine = StartCoroutine(PoisonDamage());
        }

        if (isSlowed)
        {
            // A resumed slow lowers the speed as SlowEffect does, then runs the timer anew.
            MoveSpeed = slowedSpeed;
            animator.speed = 0.5f;
            StartCoroutine(ResetSlowEffect());
        }

        if (climbAudioSource != null)
        {
            // Looping lets the clip run for as long as Climb keeps the player moving on a ladder.
            climbAudioSource.loop = true;
            climbAudioSource.Stop();
        }
    }

    void Update()
    {
        if (!isAlive) { return; }

        // Climb runs after Run, so on a ladder it can overwrite the vertical velocity and gravity
        // that Run left alone.
        updateBowState();
        Run();
        Turn();
        Climb();
        touchedSpikes();

        // Health reaching 0 from spikes, enemy hits or poison ticks ends here; isAlive is cleared
        // first so the early return above blocks later frames.
        if (currentHealth <= 0f)
        {
            isAlive = false;
            Die();
        }

        if (GameManager.Instance.soundEffect && IsOnMushroom())
        {
            AudioSource.PlayClipAtPoint(GameManager.Instance.bounceMushroomsSFX, Camera.main.transform.position);
        }
    }

    void OnMove(InputValue value)
    {
        if (!isAlive) { return; }

        movementInput = value.Get<Vector2>();
    }

    void OnJump(InputValue value)
    {
        if (!isAlive) { return; }

        // Jumping is allowed only while the box collider touches the Ground layer.
        if (IsOnGround() && value.isPressed)
        {
            Jump();
        }
    }

    void OnHoldingBow(InputValue value)
    {
        if (!isAlive) { return; }

        // True on press and false on release; OnAim reads it to decide whether aiming counts.
        isHoldingBow = value.isPressed;

        if (GameManager.Instance.soundEffect && isHoldingBow)
        {
            AudioSource.PlayClipAtPoint(GameManager.Instance.loadBowSFX, Camera.main.transform.position, 20);
        }
    }

    void OnMenu(InputValue value)
    {
        if (!isAlive) { return; }

        // Each press flips the menu between shown and hidden; a release matches neither branch and
        // changes nothing.
        if (value.isPressed && !isOpeningMenu)
        {
            Menu.gameObject.SetActive(true);
            mainMenuButton.gameObject.SetActive(true);
            quitButton.gameObject.SetActive(true);
            soundButton.gameObject.SetActive(true);
            isOpeningMenu = true;
        }
        else if (value.isPressed && isOpeningMenu)
        {
            Menu.gameObject.SetActive(false);
            mainMenuButton.gameObject.SetActive(false);
            quitButton.gameObject.SetActive(false);
            soundButton.gameObject.SetActive(false);
            isOpeningMenu = false;
        }
    }

    void OnPause(InputValue value)
    {
        if (!isAlive) { return; }

        if (value.isPressed && !isPausing)
        {
            Pause.gameObject.SetActive(true);
            Darken.gameObject.SetActive(true);

            // A time scale of 0 halts physics and the WaitForSeconds timers here, so slow and
            // poison timers wait with the game.
            Time.timeScale = 0f;
            DisableInteractables(true);
            // Pause stays enabled so the same key can resume.
            DisableGameplayInput(true);

            isPausing = true;
        }
        else if (value.isPressed && isPausing)
        {
            Pause.gameObject.SetActive(false);
            Darken.gameObject.SetActive(false);

            Time.timeScale = 1f;
            DisableInteractables(false);
            DisableGameplayInput(false);

            isPausing = false;
        }
    }

    /// <summary>
    /// With disable false every action is enabled; with disable true every action but the one named
    /// Pause is disabled, and Pause is kept enabled.
    /// </summary>
    void DisableGameplayInput(bool disable)
    {
        foreach (var action in playerInput.actions)
        {
            if (!disable)
            {
                action.Enable();
            }
            else if (action.name != "Pause" && disable)
            {
                action.Disable();
            }
            else if (action.name == "Pause" && disable)
            {
                action.Enable();
            }
        }
    }

    void DisableInteractables(bool disable)
    {
        // Covers the Buttons that FindObjectsOfType returns, so none of them can be clicked while
        // paused.
        foreach (Button button in FindObjectsOfType<Button>())
        {
            button.interactable = !disable;
        }
    }

    void OnAim(InputValue value)
    {
        // Aiming is ignored unless the bow is held.
        if (!isAlive || !isHoldingBow) { return; }

        isAiming = value.isPressed;

        if (GameManager.Instance.soundEffect && isAiming)
        {
            AudioSource.PlayClipAtPoint(GameManager.Instance.shootBowSFX, Camera.main.transform.position);
        }

        // Releasing the aim button fires; the press only starts aiming and plays the sound.
        if (!isAiming)
        {
            StartCoroutine(Shoot());
        }
    }

    void Run()
    {
        // Example: input x of -1 at MoveSpeed 5 gives an x velocity of -5, or -1 while slowed with
        // slowedSpeed 1; y is kept so gravity and jumps are untouched.
        Vector2 playerVelocity = new Vector2(movementInput.x * MoveSpeed, rigidBody.velocity.y);
        rigidBody.velocity = playerVelocity;

        if (IsOnGround() && movementInput.x != 0f)
        {
            animator.SetBool("isRunning", true);
        }
        else
        {
            animator.SetBool("isRunning", false);
        }
    }

    void Turn()
    {
        // Facing is the sign of localScale.x; zero input keeps the last facing, which Shoot also
        // uses for the arrow's direction.
        if (movementInput.x < 0f)
        {
            transform.localScale = new Vector2(-1f, 1f);
        }
        else if (movementInput.x > 0f)
        {
            transform.localScale = new Vector2(1f, 1f);
        }
    }

    void Jump()
    {
        // Adds to the current vertical velocity rather than setting it, so the result depends on
        // how fast the body was already moving.
        rigidBody.velocity += new Vector2(0f, jumpForce);
        animator.SetBool("isRunning", true);
    }

    bool IsOnGround()
    {
        return boxCollider.IsTouchingLayers(LayerMask.GetMask("Ground"));
    }

    bool IsOnMushroom()
    {
        return boxCollider.IsTouchingLayers(LayerMask.GetMask("Mushroom"));
    }

    bool IsOnLadder()
    {
        return boxCollider.IsTouchingLayers(LayerMask.GetMask("Ladder"));
    }

    void touchedSpikes()
    {
        if (boxCollider.IsTouchingLayers(LayerMask.GetMask("Spikes")))
        {
            // Health is zeroed so the one check in Update calls Die.
            currentHealth = 0f;
        }
    }

    void Climb()
    {
        // Climbing starts only with vertical input on a ladder; the flag then holds the player in
        // place when that input stops.
        if (IsOnLadder() && movementInput.y != 0f)
        {
            isClimbing = true;
        }

        if (IsOnLadder() && movementInput.y != 0f && isClimbing)
        {
            // Gravity is off so the set vertical velocity is not pulled down while climbing.
            rigidBody.gravityScale = 0;
            animator.SetBool("isClimbing", true);

            Vector2 climbVelocity = new Vector2(rigidBody.velocity.x, movementInput.y * ClimbSpeed);
            rigidBody.velocity = climbVelocity;

            if (GameManager.Instance.soundEffect && !climbAudioSource.isPlaying)
            {
                climbAudioSource.Play();
            }

            animator.speed = 1f;
        }
        else if (IsOnLadder() && isClimbing)
        {
            // Reached on a ladder with no vertical input after climbing began: vertical velocity
            // is zeroed, gravity stays at 0 from the climbing branch, and the animation freezes at
            // speed 0.
            animator.SetBool("isClimbing", true);
            Vector2 idleVelocity = new Vector2(rigidBody.velocity.x, 0f);
            rigidBody.velocity = idleVelocity;

            if (climbAudioSource.isPlaying)
            {
                climbAudioSource.Stop();
            }

            animator.speed = 0f;
        }
        else
        {
            // Off the ladder or not yet climbing: gravity is restored, and animator speed follows
            // the slow state, so a slow that began mid-climb still shows at half speed.
            isClimbing = false;
            rigidBody.gravityScale = gravity;
            animator.SetBool("isClimbing", false);

            if (climbAudioSource.isPlaying)
            {
                climbAudioSource.Stop();
            }

            animator.speed = isSlowed ? 0.5f : 1f;
        }
    }

    void TakeDamage(float damage)
    {
        if (!isAlive) { return; }

        currentHealth -= damage;
        // Clamped to 0..100; example: 3 health minus a poison tick of 2 leaves 1, and the next
        // tick clamps -1 to 0. Every hit is written to GameManager and saved.
        currentHealth = Mathf.Clamp(currentHealth, 0f, 100f);

        effect.UpdateHealth(currentHealth);
        GameManager.Instance.currentHealth = currentHealth;
        GameManager.Instance.SavePlayerData();
    }

    void SlowEffect()
    {
        // Returns while already slowed, so repeated hits neither stack nor extend the 5-second
        // timer.
        if (!isAlive || isSlowed) { return; }

        isSlowed = true;
        effect.SetSlowed(true);
        GameManager.Instance.isSlowed = true;
        GameManager.Instance.SavePlayerData();

        MoveSpeed = slowedSpeed;
        animator.speed = 0.5f;
        StartCoroutine(ResetSlowEffect());
    }

    IEnumerator ResetSlowEffect()
    {
        // Scaled time, so a pause does not count toward the five seconds.
        yield return new WaitForSeconds(5f);

        MoveSpeed = normalSpeed;
        animator.speed = 1f;
        effect.SetSlowed(false);
        isSlowed = false;
        GameManager.Instance.isSlowed = false;
        GameManager.Instance.SavePlayerData();
    }

    void Poisoned()
    {
        // Repeated contact while poisoned does nothing, so only one PoisonDamage loop runs at a
        // time.
        if (!isAlive || isPoisoned) { return; }

        isPoisoned = true;
        effect.SetPoisoned(true);
        GameManager.Instance.isPoisoned = true;
        GameManager.Instance.SavePlayerData();

        poisonRoutine = StartCoroutine(PoisonDamage());
    }

    IEnumerator PoisonDamage()
    {
        // Ends at 0 health; the poison potion stops it at once, so a new poison starts it afresh.
        while (isPoisoned && currentHealth > 0f)
        {
            // With 100 health and the defaults of 2 damage every 2 seconds, the first tick lands
            // at once and the fiftieth, at 98 seconds, brings health to 0.
            TakeDamage(poisonDamage);
            yield return new WaitForSeconds(poisonInterval);
        }
    }

    void UsePoisonPotion()
    {
        if (isPoisoned)
        {
            isPoisoned = false;
            // Stops the loop at once, without waiting for its next check of isPoisoned.
            StopCoroutine(poisonRoutine);
            effect.SetPoisoned(false);
            GameManager.Instance.isPoisoned = false;
            GameManager.Instance.SavePlayerData();
        }
    }

    void UseHealthPotion()
    {
        // Example: 80 plus 50 clamps to 100; poison, if active, keeps ticking afterwards.
        currentHealth += 50;
        currentHealth = Mathf.Clamp(currentHealth, 0f, 100f);
        effect.UpdateHealth(currentHealth);
        GameManager.Instance.currentHealth = currentHealth;
        GameManager.Instance.SavePlayerData();
    }

    void Die()
    {
        // Velocity is cleared and then set straight up to 20, an upward launch with no sideways
        // drift.
        rigidBody.velocity = Vector2.zero;
        animator.SetTrigger("Dead");
        rigidBody.velocity = new Vector2(0f, 20f);

        if (GameManager.Instance.soundEffect)
        {
            AudioSource.PlayClipAtPoint(GameManager.Instance.gameOverSFX, Camera.main.transform.position);
        }

        StartCoroutine(GobackToIntro());
    }

    IEnumerator GobackToIntro()
    {
        yield return new WaitForSeconds(2f);

        // After 2 seconds the saved data is reset and the scene at build index 1 loads.
        GameManager.Instance.ResetPlayerData();
        SceneManager.LoadScene(1);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // The tag decides the effect: red enemies deal 5 damage, blue ones slow, green ones
        // poison, and potions are destroyed and then applied.
        if (other.gameObject.CompareTag("Red Enemy"))
        {
            this.TakeDamage(5f);
        }
        else if (other.gameObject.CompareTag("Blue Enemy"))
        {
            SlowEffect();
        }
        else if (other.gameObject.CompareTag("Green Enemy"))
        {
            Poisoned();
        }
        else if (other.gameObject.CompareTag("PoisonPotion"))
        {
            if (GameManager.Instance.soundEffect)
            {
                AudioSource.PlayClipAtPoint(GameManager.Instance.drinkPotionSFX, Camera.main.transform.position);
            }

            Destroy(other.gameObject);
            UsePoisonPotion();
        }
        else if (other.gameObject.CompareTag("HealthPotion"))
        {
            if (GameManager.Instance.soundEffect)
            {
                AudioSource.PlayClipAtPoint(GameManager.Instance.drinkPotionSFX, Camera.main.transform.position);
            }

            Destroy(other.gameObject);
            UseHealthPotion();
        }
    }

    IEnumerator Shoot()
    {
        animator.SetBool("Shooting", true);
        // Waits half the length of the animator state on layer 0 that is current when Shoot
        // starts, then spawns the arrow.
        yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length / 2);

        GameObject newArrow = Instantiate(arrow, arrowSpawnPos.position, Quaternion.identity);
        Rigidbody2D arrowRigidbody = newArrow.GetComponent<Rigidbody2D>();
        // localScale.x is ±1 from Turn, so facing left gives an x velocity of -7 with the default
        // arrowSpeed.
        arrowRigidbody.velocity = new Vector2(transform.localScale.x * arrowSpeed, 0f);

        animator.SetBool("Shooting", false);
    }

    void updateBowState()
    {
        if (isHoldingBow)
        {
            animator.SetBool("holdingBow", true);

            // Aiming is set only while the bow is held; dropping the bow clears both flags.
            if (isAiming)
            {
                animator.SetBool("Aiming", true);
            }
            else if (!isAiming)
            {
                animator.SetBool("Aiming", false);
            }
        }
        else
        {
            animator.SetBool("holdingBow", false);
            animator.SetBool("Aiming", false);
        }
    }
}
